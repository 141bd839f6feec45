/*
 * Exercises the dialog's use of host services and the network: a subscription check on the stream
 * delay option, the bandwidth test, and removing an output from the host's channel list. Tests
 * that reach the connection check on OK or the bandwidth test start a loopback Server and stop it
 * in finally, so its accept thread ends even when an assertion fails.
 */
using System;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using Xunit;
using static CustomRTMP.Tests.DialogDriver;

namespace CustomRTMP.Tests
{
    public class HostServicesTests
    {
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
                    // Without the subscription, checking the box shows a licence message and
                    // leaves it unchecked.
                    uncheckedAgain = !box.Checked;
                });
                Assert.True(uncheckedAgain);
                Assert.Contains("\"DelayServer\" needs a licence", driver.Messages[0]);

                // Granting the subscription on the shared Host lets the next run keep the box
                // checked.
                driver.Host.SetSubscription("DelayServer", true);
                var dialog = driver.Run(null, d =>
                {
                    FillRtmp(d, Port(server));
                    Find<CheckBox>(d, "chkStreamDelay").Checked = true;
                    Find<NumericUpDown>(d, "numStreamDelay").Value = 15;
                    Click(d, "btnOK");
                });
                // Delay is saved as 1, and the 15 seconds entered go into the rtmp_delay setting
                // as 15000 milliseconds.
                Assert.Equal(1, dialog.Channel.Delay);
                Assert.Equal("15000", dialog.Channel.GetRtmpConfig("rtmp_delay"));

                var shown = "";
                // Reopening with the saved channel must show the box checked and 15 again.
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
                    FillRtmp(d, Port(server));
                    var button = Find<Label>(d, "lblTestBW");
                    // The label acts as a button: pressing it sets a background image, which is
                    // checked before the click.
                    Raise(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                    imageOnPress = button.BackgroundImage != null;
                    Raise(button, "OnClick", EventArgs.Empty);
                });
                Assert.True(imageOnPress);
                // The message is expected to hold a whole number of kbps, measured against the
                // draining server.
                Assert.Matches(@"^Measured upload bandwidth: \d+ kbps\.$", driver.Messages[0]);
                // Channel holds the typed name even though this run ended with Abort.
                Assert.Equal("Live", dialog.Channel.Name);
            }
            finally
            {
                server.Stop();
            }

            // With the connection check switched off, the only message expected is the bandwidth
            // test's own failure against a closed port.
            StreamStartTests.WithConfig("false", null, () =>
            {
                var refused = new DialogDriver();
                refused.Run(null, d =>
                {
                    FillRtmp(d, ClosedPort());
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
                FillRtsp(d, "Studio A");
                Click(d, "btnOK");
            });
            var channel = dialog.Channel;
            // Added to the host's list so that the delete has something to remove.
            driver.Host.Channels.Add(channel);

            var enabled = false;
            dialog = driver.Run(channel, d =>
            {
                // In edit mode the delete button is expected to be enabled.
                enabled = Find<Button>(d, "btnDeleteChannel").Enabled;
                Click(d, "btnDeleteChannel");
            });
            Assert.True(enabled);
            Assert.Equal("Remove the output \"Studio A\"? This cannot be undone.", driver.Messages[0]);
            Assert.Empty(driver.Host.Channels);
            // After the delete the dialog ends with Cancel and no Channel, so the caller has
            // nothing to save back.
            Assert.Equal(DialogResult.Cancel, driver.Result);
            Assert.Null(dialog.Channel);
        }
    }
}
