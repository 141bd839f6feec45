/*
 * Covers adding and editing an output through the dialog. AddRtsp runs a full add with the RTSP
 * fill and returns the saved Channel, which later tests pass back to Run to open the dialog in
 * edit mode. The scripts read control values while Run is still showing the dialog, and the
 * assertions after Run returns compare those values with what the channel holds.
 */
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using SplitMediaLabs.Xsplit.AddinFramework;
using XSplit.ControlLibrary;
using Xunit;
using static CustomRTMP.Tests.DialogDriver;

namespace CustomRTMP.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Asserts OK here so that a failed add stops the test at this point rather than during a
        /// later edit.
        /// </summary>
        private static Channel AddRtsp(DialogDriver driver, string name = "Studio")
        {
            var dialog = driver.Run(null, d =>
            {
                FillRtsp(d, name);
                Click(d, "btnOK");
            });
            Assert.Equal(DialogResult.OK, driver.Result);
            return dialog.Channel;
        }

        [Fact]
        public void ServiceRegistration_ListsTheOutputType()
        {
            Assert.Equal("Custom Stream", CustomRtmpProps.MenuName);
            Assert.Equal("CustomRTMP", CustomRtmpProps.ServiceName);
            Assert.NotEqual(System.Guid.Empty, CustomRtmpProps.ServiceId);
            Assert.Equal(16, CustomRtmpProps.ServiceIcon.Width);
        }

        [Fact]
        public void AddOutput_ShowsDefaultsAndSavesWhatWasTyped()
        {
            var driver = new DialogDriver();
            string codec = null, bitrate = null, buffer = null, mode = null, audio = null;
            // The script only reads defaults and returns, so the driver aborts this run.
            driver.Run(null, d =>
            {
                codec = Find<ComboBox>(d, "cboCodec1").Text;
                bitrate = Find<NumericUpDownEx2>(d, "numMaxBitrate").Value.ToString();
                buffer = Find<Label>(d, "lblNVBuffer").Text;
                mode = Find<ComboBox>(d, "cboMode").Text;
                audio = Find<ComboBox>(d, "cboAudioCodec").Text + "/" + Find<ComboBox>(d, "cboAudioBitrate").Items.Count + "/" + Find<ComboBox>(d, "cboAudioFormat").Items.Count;
                Assert.Equal("rtmp", Find<ComboBox>(d, "cboServiceType").SelectedValue);
            });
            Assert.Equal("x264 (software)", codec);
            Assert.Equal("1500", bitrate);
            Assert.Equal("3000", buffer);
            Assert.Equal("CBR", mode);
            // Joined as codec / number of bitrate choices / number of format choices: AAC with 7
            // bitrates and 2 formats.
            Assert.Equal("AAC/7/2", audio);

            var channel = AddRtsp(new DialogDriver());
            Assert.Equal("Studio", channel.Name);
            Assert.Equal("rtsp", channel.ServiceType);
            Assert.Equal("rtsp://127.0.0.1:8554/live", channel.ServerUrl);
            // For RTSP the URL is stored in ServerUrl, and RtmpUrl stays empty.
            Assert.Equal("", channel.RtmpUrl);
            Assert.Equal("key1", channel.StreamName);
            Assert.Equal("CustomRTMP", channel.ServiceName);
            // The 1500 and 3000 shown in the controls are stored with a k suffix.
            Assert.Equal("1500k", channel.MaxBitrate);
            Assert.Equal("3000k", channel.BufferSize);
        }

        [Fact]
        public void EditOutput_ShowsStoredValues_CancelGivesNoChannel()
        {
            var driver = new DialogDriver();
            var saved = AddRtsp(driver);
            // Set on the saved channel itself, so the edit dialog shows a value the add never
            // typed.
            saved.Description = "Main room";
            string name = null, url = null, streamName = null, description = null, type = null;
            char mask = '\0';
            var dialog = driver.Run(saved, d =>
            {
                name = Find<Control>(d, "txtName").Text;
                description = Find<Control>(d, "txtDescription").Text;
                url = Find<Control>(d, "txtRtmpUrl").Text;
                type = (string)Find<ComboBox>(d, "cboServiceType").SelectedValue;
                streamName = Find<Control>(d, "txtStreamName").Text;
                // The stream name field masks its text with '*', even when editing.
                mask = Find<TextBox>(d, "txtStreamName").PasswordChar;
                Click(d, "btnCancel");
            });
            Assert.Equal(new[] { "Studio", "Main room", "rtsp://127.0.0.1:8554/live", "rtsp", "key1" }, new[] { name, description, url, type, streamName });
            Assert.Equal('*', mask);
            Assert.Equal(DialogResult.Cancel, driver.Result);
            // Cancel leaves Channel null, so nothing is taken as saved.
            Assert.Null(dialog.Channel);
        }

        [Fact]
        public void EditOutput_MasksUrlWithPassphraseAndAsksToSaveUnsavedEdits()
        {
            // Yes answers every message box in both runs, including the save prompt.
            var driver = new DialogDriver { Answer = DialogResult.Yes };
            var saved = AddRtsp(driver);
            // An srt type with a passphrase in the URL is expected to mask the URL field.
            saved.ServiceType = "srt";
            saved.ServerUrl = "srt://127.0.0.1:9000?passphrase=secret";
            char mask = '\0';
            var dialog = driver.Run(saved, d =>
            {
                mask = Find<TextBox>(d, "txtRtmpUrl").PasswordChar;
                Type(d, "txtDescription", "edited");
                // Closing with an edit pending brings up the unsaved-changes prompt, and Yes
                // saves, so Channel carries the new description.
                d.Close();
            });
            Assert.Equal('*', mask);
            Assert.Contains("unsaved changes", driver.Messages[0]);
            Assert.Equal("edited", dialog.Channel.Description);

            // Yes with invalid input shows why and keeps the form open with the edits.
            var open = false;
            driver.Messages.Clear();
            driver.Run(dialog.Channel, d =>
            {
                // An empty name fails validation when Yes tries to save.
                Type(d, "txtName", "");
                d.Close();
                // Read after Close returns: a dialog that is still visible means validation
                // stopped the close.
                open = d.Visible;
                // Cancel ends the run; Messages[0] is the save prompt and Messages[1] the
                // validation text.
                Click(d, "btnCancel");
            });
            Assert.True(open);
            Assert.Equal("Please enter a name for this output.", driver.Messages[1]);
        }
    }
}
