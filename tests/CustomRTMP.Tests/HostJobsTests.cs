using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using Xunit;
using static CustomRTMP.Tests.DialogDriver;

namespace CustomRTMP.Tests
{
    public class HostJobsTests
    {
        /// <summary>A server on this machine that accepts and reads until stopped.</summary>
        private static TcpListener Server()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        new Thread(() =>
                        {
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
                        }) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void FillRtmp(CustomRtmpProps d, int port)
        {
            Type(d, "txtName", "Live");
            Type(d, "txtRtmpUrl", "rtmp://127.0.0.1:" + port + "/live");
            Type(d, "txtStreamName", "abc");
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        [Fact]
        public void StreamDelay_NeedsTheSubscription_ThenIsSavedInMilliseconds()
        {
            var server = Server();
            try
            {
                var driver = new DialogDriver();
                var uncheckedAgain = false;
                driver.Run(null, d =>
                {
                    var box = Find<CheckBox>(d, "chkStreamDelay");
                    box.Checked = true;
                    uncheckedAgain = !box.Checked;
                });
                Assert.True(uncheckedAgain);
                Assert.Contains("\"DelayServer\" needs a licence", driver.Messages[0]);

                driver.Host.SetSubscription("DelayServer", true);
                var dialog = driver.Run(null, d =>
                {
                    FillRtmp(d, ((IPEndPoint)server.LocalEndpoint).Port);
                    Find<CheckBox>(d, "chkStreamDelay").Checked = true;
                    Find<NumericUpDown>(d, "numStreamDelay").Value = 15;
                    Click(d, "btnOK");
                });
                Assert.Equal(1, dialog.Channel.Delay);
                Assert.Equal("15000", dialog.Channel.GetRtmpConfig("rtmp_delay"));

                var shown = "";
                driver.Run(dialog.Channel, d => shown = Find<CheckBox>(d, "chkStreamDelay").Checked + " " + Find<NumericUpDown>(d, "numStreamDelay").Value);
                Assert.Equal("True 15", shown);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TestBandwidth_ShowsTheMeasuredRateOrTheFailure()
        {
            var server = Server();
            try
            {
                var driver = new DialogDriver();
                var imageOnPress = false;
                var dialog = driver.Run(null, d =>
                {
                    FillRtmp(d, ((IPEndPoint)server.LocalEndpoint).Port);
                    var button = Find<Label>(d, "lblTestBW");
                    Raise(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                    imageOnPress = button.BackgroundImage != null;
                    Raise(button, "OnClick", EventArgs.Empty);
                });
                Assert.True(imageOnPress);
                Assert.Matches(@"^Measured upload bandwidth: \d+ kbps\.$", driver.Messages[0]);
                Assert.Equal("Live", dialog.Channel.Name);
            }
            finally
            {
                server.Stop();
            }

            StreamStartTests.WithConfig("false", null, () =>
            {
                var refused = new DialogDriver();
                refused.Run(null, d =>
                {
                    FillRtmp(d, StreamStartTests.ClosedPort());
                    Raise(Find<Label>(d, "lblTestBW"), "OnClick", EventArgs.Empty);
                });
                Assert.StartsWith("The bandwidth test failed: ", refused.Messages[0]);
            });
        }

        [Fact]
        public void RemoveOutput_AsksWithTheNameAndTheHostDeletesIt()
        {
            var driver = new DialogDriver();
            var dialog = driver.Run(null, d =>
            {
                Type(d, "txtName", "Studio A");
                Find<ComboBox>(d, "cboServiceType").SelectedValue = "rtsp";
                Type(d, "txtRtmpUrl", "rtsp://127.0.0.1:8554/live");
                Type(d, "txtStreamName", "key1");
                Click(d, "btnOK");
            });
            var channel = dialog.Channel;
            driver.Host.Channels.Add(channel);

            var enabled = false;
            dialog = driver.Run(channel, d =>
            {
                enabled = Find<Button>(d, "btnDeleteChannel").Enabled;
                Click(d, "btnDeleteChannel");
            });
            Assert.True(enabled);
            Assert.Equal("Remove the output \"Studio A\"? This cannot be undone.", driver.Messages[0]);
            Assert.Empty(driver.Host.Channels);
            Assert.Equal(DialogResult.Cancel, driver.Result);
            Assert.Null(dialog.Channel);
        }
    }
}
