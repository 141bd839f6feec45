/*
 * Drives the CustomRtmpProps dialog through its real modal loop: Run shows it with ShowDialog, and
 * two 30 ms timers tick inside that loop. One timer calls the script once the dialog is visible,
 * and the other answers each other visible form a single time. Message boxes get the Answer result
 * and have their text appended to Messages, while other forms go to OnPopup. Scripts reach
 * controls by name with the static helpers. Server and ClosedPort give loopback ports with and
 * without a reader, so connection checks can succeed or fail. Tests run one at a time because they
 * share the open-forms list and process-wide settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Thread = System.Threading.Thread;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using SplitMediaLabs.Xsplit.AddinFramework;
using StandInHost;
using XSplit.ControlLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomRTMP.Tests
{
    /// <summary>
    /// Opens CustomRtmpProps modally as the host does and runs a script inside it; message boxes
    /// are answered and their texts kept, other popups are handed to OnPopup.
    /// </summary>
    internal sealed class DialogDriver
    {
        /// <summary>
        /// Host given to every dialog this driver runs; tests set subscriptions and add channels on
        /// it between runs.
        /// </summary>
        public readonly AddinHost Host = new AddinHost();
        /// <summary>
        /// Texts of every answered message box, in order, kept across all runs of this driver until
        /// a test clears it.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Result given to every message box; a test sets Yes to accept a save prompt.
        /// </summary>
        public DialogResult Answer = DialogResult.OK;
        /// <summary>
        /// By default a popup is closed without being filled in.
        /// </summary>
        public Action<Form> OnPopup = popup => popup.Close();

        /// <summary>
        /// ShowDialog result of the latest Run.
        /// </summary>
        public DialogResult Result { get; private set; }

        public CustomRtmpProps Run(Channel channel, Action<CustomRtmpProps> script)
        {
            // A null channel means adding a new output; otherwise the dialog edits the given
            // channel.
            var dialog = new CustomRtmpProps { Host = Host, Channel = channel, isAdding = channel == null };
            var started = false;
            // HashSet.Add returns false for a form seen before, so a popup that stays open is
            // answered once although the timer keeps ticking.
            var handled = new HashSet<Form>();
            // Mono fires no tick of a timer while that timer's handler runs, so popups opened by
            // the script are answered by a second timer.
            using (var answerer = new Timer { Interval = 30 })
            using (var starter = new Timer { Interval = 30 })
            {
                answerer.Tick += (s, e) =>
                {
                    // ToList takes a copy first, because answering can open or close forms while
                    // the list is walked.
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Visible && handled.Add(f)).ToList())
                    {
                        var box = form as frmMessageBox;
                        if (box != null)
                        {
                            Messages.Add(box.MessageText);
                            // Setting DialogResult on a modal form closes it and returns the
                            // answer to the code that showed it.
                            box.DialogResult = Answer;
                        }
                        else
                        {
                            // Posted, so that a message box the popup opens is answered too.
                            var popup = form;
                            popup.BeginInvoke(new Action(() => OnPopup(popup)));
                        }
                    }
                };
                starter.Tick += (s, e) =>
                {
                    // The script runs only once, on the first tick after the dialog is shown.
                    if (!started && dialog.Visible)
                    {
                        started = true;
                        script(dialog);
                        // If the script neither closed nor answered the dialog, Abort ends
                        // ShowDialog so Run can return; tests expect Abort when validation kept
                        // the dialog open.
                        if (dialog.Visible && dialog.DialogResult == DialogResult.None)
                        {
                            dialog.DialogResult = DialogResult.Abort;
                        }
                    }
                };
                answerer.Start();
                starter.Start();
                // Blocks in the modal loop until the dialog closes, and both timers tick inside
                // that loop.
                Result = dialog.ShowDialog();
            }

            // Returned after it closes, so tests can read the Channel it saved, or a null Channel
            // after Cancel.
            return dialog;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single throws unless exactly one control has the name, so
            // a misspelt name fails the test.
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Type(Control parent, string name, string text)
        {
            var control = Find<Control>(parent, name);
            // Focus moves first, as it would for a user, before the text changes.
            control.Focus();
            control.Text = text;
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        /// <summary>Types an RTSP output into the dialog.</summary>
        public static void FillRtsp(CustomRtmpProps d, string name = "Studio")
        {
            Type(d, "txtName", name);
            Find<ComboBox>(d, "cboServiceType").SelectedValue = "rtsp";
            Type(d, "txtRtmpUrl", "rtsp://127.0.0.1:8554/live");
            Type(d, "txtStreamName", "key1");
            // Empties the share link so that a value left from an earlier attempt does not affect
            // validation.
            Type(d, "txtLink", "");
        }

        /// <summary>Types an RTMP output on this machine's port into the dialog.</summary>
        public static void FillRtmp(CustomRtmpProps d, int port)
        {
            Type(d, "txtName", "Live");
            Type(d, "txtRtmpUrl", "rtmp://127.0.0.1:" + port + "/live");
            Type(d, "txtStreamName", "abc");
        }

        /// <summary>Raises a control's event as Windows Forms does, e.g. "OnClick".</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            // The On... methods are protected on Control, so reflection is needed to raise them on
            // a control such as a Label that has no PerformClick.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>A server on this machine that accepts and reads until stopped.</summary>
        public static TcpListener Server()
        {
            // Port 0 lets the system choose a free port, which Port reads back.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // A background thread lets the test process exit even though the accept loop never
            // ends by itself.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Throws SocketException once the listener is stopped, which ends the loop
                        // quietly.
                        var client = listener.AcceptTcpClient();
                        // Each connection is read on its own thread, so one sending client never
                        // holds up accepting the next.
                        new Thread(() => Drain(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        public static int Port(TcpListener listener)
        {
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>A port on this machine where nothing listens.</summary>
        public static int ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = Port(listener);
            // Stopping frees the port, so connections to it are refused.
            listener.Stop();
            return port;
        }

        private static void Drain(TcpClient client)
        {
            // Read returns 0 at end of stream; the data is discarded, and any error from a closed
            // socket just ends the thread.
            var buffer = new byte[65536];
            try
            {
                using (var stream = client.GetStream())
                {
                    while (stream.Read(buffer, 0, buffer.Length) > 0)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
