using System;
using System.Collections.Generic;
using System.Linq;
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
        public readonly AddinHost Host = new AddinHost();
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.OK;
        public Action<Form> OnPopup = popup => popup.Close();

        public DialogResult Result { get; private set; }

        public CustomRtmpProps Run(Channel channel, Action<CustomRtmpProps> script)
        {
            var dialog = new CustomRtmpProps { Host = Host, Channel = channel, isAdding = channel == null };
            var started = false;
            var handled = new HashSet<Form>();
            // Mono fires no tick of a timer while that timer's handler runs, so popups opened by
            // the script are answered by a second timer.
            using (var answerer = new Timer { Interval = 30 })
            using (var starter = new Timer { Interval = 30 })
            {
                answerer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Visible && handled.Add(f)).ToList())
                    {
                        var box = form as frmMessageBox;
                        if (box != null)
                        {
                            Messages.Add(box.MessageText);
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
                    if (!started && dialog.Visible)
                    {
                        started = true;
                        script(dialog);
                        if (dialog.Visible && dialog.DialogResult == DialogResult.None)
                        {
                            dialog.DialogResult = DialogResult.Abort;
                        }
                    }
                };
                answerer.Start();
                starter.Start();
                Result = dialog.ShowDialog();
            }

            return dialog;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Type(Control parent, string name, string text)
        {
            var control = Find<Control>(parent, name);
            control.Focus();
            control.Text = text;
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }
    }
}
