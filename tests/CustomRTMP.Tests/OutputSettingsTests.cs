/*
 * Tests the dialog's validation on OK, how each service type enables, disables and fills options,
 * and how audio, recording and adapter choices survive a save and a reopen. Each script changes
 * controls in the live dialog and records their states in local lists or dictionaries. These are
 * compared as whole collections after Run returns, so one assertion shows every mismatch.
 * FocusedName walks the chain of active controls to find which field validation focused.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using SplitMediaLabs.Xsplit.AddinFramework;
using XSplit.ControlLibrary;
using Xunit;
using static CustomRTMP.Tests.DialogDriver;

namespace CustomRTMP.Tests
{
    public class OutputSettingsTests
    {
        [Fact]
        public void ValidationOnOk_ShowsTheMessageFocusesTheFieldAndSavesNothing()
        {
            var driver = new DialogDriver();
            var focused = new List<string>();
            var dialog = driver.Run(null, d =>
            {
                // Each rejection starts again from a valid RTSP fill and breaks one field, so only
                // that field's rule can fail.
                System.Action<string, string> reject = (field, value) =>
                {
                    FillRtsp(d);
                    Type(d, field, value);
                    Click(d, "btnOK");
                    focused.Add(FocusedName(d));
                };
                reject("txtName", "");
                // A name containing a slash is rejected as holding an invalid character.
                reject("txtName", "a/b");
                reject("txtRtmpUrl", "");
                // An rtmp URL is invalid here because the fill selected the rtsp type.
                reject("txtRtmpUrl", "rtmp://127.0.0.1/live");
                reject("txtStreamName", "");
                // The share link must be http(s) or a valid server URL, and ftp is neither.
                reject("txtLink", "ftp://example.invalid");
                FillRtsp(d);
                Find<ComboBox>(d, "cboMode").Text = "CBR";
                // In CBR mode, 100 is below the 200 kbps floor.
                Find<NumericUpDownEx2>(d, "numMaxBitrate").Value = 100;
                Click(d, "btnOK");
                focused.Add(FocusedName(d));
            });

            // No attempt passed validation, so the driver had to abort the dialog.
            Assert.Equal(DialogResult.Abort, driver.Result);
            Assert.Equal(new[]
            {
                "Please enter a name for this output.",
                "Channel name contains invalid character",
                "Please enter the server URL.",
                "The server URL is not valid for the selected service type.",
                "Please enter the stream name.",
                "The share link must be an http(s) address or a valid server URL.",
                "The bitrate must be at least 200 kbps in CBR mode.",
            }, driver.Messages.Take(7));
            // Each validation message must go with focus on the field it names, including
            // numMaxBitrate for the bitrate rule.
            Assert.Equal(new[] { "txtName", "txtName", "txtRtmpUrl", "txtRtmpUrl", "txtStreamName", "txtLink", "numMaxBitrate" }, focused);
            // The added channel exists but still has no name, so none of the rejected attempts
            // wrote their values into it.
            Assert.Equal("", dialog.Channel.Name);
        }

        private static string FocusedName(Form form)
        {
            // The deepest named control: a numeric box's inner edit has no name.
            Control control = form;
            var name = "";
            // For example form, then numMaxBitrate, then its unnamed inner edit gives
            // numMaxBitrate, because a level with an empty name keeps the last name found.
            while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
            {
                control = ((ContainerControl)control).ActiveControl;
                name = control.Name == "" ? name : control.Name;
            }
            return name;
        }

        [Fact]
        public void ServiceTypes_SwitchTheOptionsAndKeepTheUrlWhereTheTypeNeedsIt()
        {
            var driver = new DialogDriver();
            var states = new Dictionary<string, bool>();
            var dialog = driver.Run(null, d =>
            {
                FillRtsp(d);
                // Recording is checked before switching types, so the whip step can show that it
                // was cleared.
                Find<CheckBox>(d, "chkRecordStream").Checked = true;
                var type = Find<ComboBox>(d, "cboServiceType");
                type.SelectedValue = "srt";
                // For srt this reads false only when the stream name is both disabled and empty.
                states["srt stream name"] = Find<Control>(d, "txtStreamName").Enabled || Find<Control>(d, "txtStreamName").Text != "";
                states["srt credentials"] = Find<Control>(d, "chkSpecifyCredentials").Enabled;
                states["srt delay"] = Find<Control>(d, "chkStreamDelay").Enabled;
                states["srt user agent"] = Find<Control>(d, "cboFlashUserAgent").Enabled;
                // The interleave control is expected to be disabled for srt and enabled for rtmp.
                states["srt interleave"] = Find<Control>(d, "rtmp1ch").Enabled;
                type.SelectedValue = "rtmp";
                states["rtmp delay"] = Find<Control>(d, "chkStreamDelay").Enabled;
                states["rtmp interleave"] = Find<Control>(d, "rtmp1ch").Enabled;
                type.SelectedValue = "whip";
                // Switching to whip is expected to select libopus and lock the audio codec box.
                states["whip opus"] = (string)Find<ComboBox>(d, "cboAudioCodec").SelectedValue == "libopus";
                states["whip codec locked"] = Find<Control>(d, "cboAudioCodec").Enabled;
                // Reads false only when recording is both unchecked and disabled.
                states["whip recording"] = Find<CheckBox>(d, "chkRecordStream").Checked || Find<Control>(d, "chkRecordStream").Enabled;
                states["whip bandwidth test"] = Find<Control>(d, "lblTestBW").Enabled;
                Type(d, "txtRtmpUrl", "127.0.0.1:8889/whip?streamid=abc");
                Type(d, "txtStreamName", "key1");
                Click(d, "btnOK");
            });

            Assert.Equal(new Dictionary<string, bool>
            {
                { "srt stream name", false }, { "srt credentials", false }, { "srt delay", false }, { "srt user agent", false }, { "srt interleave", false },
                { "rtmp delay", true }, { "rtmp interleave", true },
                { "whip opus", true }, { "whip codec locked", false }, { "whip recording", false }, { "whip bandwidth test", false },
            }, states);
            Assert.Equal(DialogResult.OK, driver.Result);
            var channel = dialog.Channel;
            // Whip stores its URL in ServerUrl and leaves RtmpUrl empty, as RTSP does.
            Assert.Equal(new[] { "whip", "127.0.0.1:8889/whip?streamid=abc", "", "libopus" }, new[] { channel.ServiceType, channel.ServerUrl, channel.RtmpUrl, channel.ACodec });
            Assert.True(channel.IsWhipServiceTypeNow);
            // Recording checked earlier was cleared by the switch to whip, so the saved channel
            // does not record.
            Assert.False(channel.RecordStream);

            char mask = '\0';
            string url = null;
            driver.Run(channel, d =>
            {
                mask = Find<TextBox>(d, "txtRtmpUrl").PasswordChar;
                url = Find<Control>(d, "txtRtmpUrl").Text;
            });
            // On reopen the whip URL is shown masked but with its full text.
            Assert.Equal('*', mask);
            Assert.Equal("127.0.0.1:8889/whip?streamid=abc", url);
        }

        [Fact]
        public void AudioRecordingAndAdapter_AreSavedAndShownAgainOnEdit()
        {
            var server = Server();
            var driver = new DialogDriver();
            var adapters = new List<object>();
            var dialog = driver.Run(null, d =>
            {
                FillRtmp(d, Port(server));
                Find<CheckBox>(d, "rtmp1ch").Checked = true;
                // Index 1 of the two formats is saved as 44100 and shown again as 44.1 kHz stereo.
                Find<ComboBox>(d, "cboAudioFormat").SelectedIndex = 1;
                var bitrate = Find<ComboBox>(d, "cboAudioBitrate");
                // The bitrate items hold numbers, so the index is looked up by the number 192000.
                bitrate.SelectedIndex = bitrate.Items.IndexOf(192000);
                Find<CheckBox>(d, "chkRecordStream").Checked = true;
                Find<CheckBox>(d, "chkMultitrack").Checked = true;
                var adapter = Find<ComboBox>(d, "cboAdapter");
                // The first adapter entry is expected to be Default.
                adapters.Add(adapter.Items.Count > 1 ? ((KeyValuePair<string, string>)adapter.Items[0]).Value : "");
                // Picks the last adapter, so the reopen can show a choice other than the first
                // one.
                adapter.SelectedIndex = adapter.Items.Count - 1;
                adapters.Add(adapter.SelectedValue);
                Click(d, "btnOK");
            });
            server.Stop();
            var channel = dialog.Channel;
            // The saved audio codec is libw7aac, and checking rtmp1ch stores rtmp_2ch as 0.
            Assert.Equal(new[] { "libw7aac", "44100", "192000", "0" }, new[] { channel.ACodec, channel.AudioFormat, channel.ABitRate, channel.GetRtmpConfig("rtmp_2ch") });
            Assert.True(channel.RecordStream);
            Assert.True(channel.Multitrack);
            Assert.Equal("Default", adapters[0]);

            var shown = new List<object>();
            driver.Run(channel, d =>
            {
                shown.Add(Find<ComboBox>(d, "cboAudioFormat").Text);
                shown.Add(Find<ComboBox>(d, "cboAudioBitrate").Text);
                shown.Add(Find<CheckBox>(d, "chkRecordStream").Checked);
                shown.Add(Find<CheckBox>(d, "chkMultitrack").Checked);
                shown.Add(Find<ComboBox>(d, "cboAdapter").SelectedValue);
                shown.Add(Find<CheckBox>(d, "rtmp1ch").Checked);
                // Unchecking recording is expected to disable the multitrack box, which gives the
                // final false.
                Find<CheckBox>(d, "chkRecordStream").Checked = false;
                shown.Add(Find<CheckBox>(d, "chkMultitrack").Enabled);
            });
            Assert.Equal(new object[] { "44.1 kHz stereo", "192", true, true, adapters[1], true, false }, shown);
        }
    }
}
