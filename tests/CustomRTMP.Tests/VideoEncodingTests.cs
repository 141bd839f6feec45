/*
 * Tests drive the RTMP properties dialog through DialogDriver and check what it stores for video
 * encoding and what it shows when opened again. Each test fills the main form in a callback passed
 * to Run. A nested settings dialog is answered by the OnPopup handler, and any message boxes it
 * raises collect in driver.Messages. The tests then assert against the Channel that the run
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using SplitMediaLabs.Xsplit.AddinFramework;
using XSplit.ControlLibrary;
using Xunit;
using static CustomRTMP.Tests.DialogDriver;

namespace CustomRTMP.Tests
{
    public class VideoEncodingTests
    {
        /// <summary>Clicks the settings icon as the mouse does.</summary>
        private static void OpenSettings(CustomRtmpProps d)
        {
            Raise(Find<PictureBox>(d, "pictureBox1"), "OnClick", new MouseEventArgs(MouseButtons.Left, 1, 4, 4, 0));
        }

        /// <summary>
        /// Builds an OnPopup handler that fills the encoding dialog and presses a button.
        /// resolution is a list index, and fps is matched against the combo's SelectedValue, not
        /// its displayed text; button defaults to btnOK.
        /// </summary>
        private static Action<Form> Settings(string preset, string quality, string keyint, string extra, int resolution, string fps, string button = "btnOK")
        {
            return form =>
            {
                var dlg = (VideoEncodingConfig)form;
                dlg.cboPreset.Text = preset;
                dlg.txtQuality.Text = quality;
                dlg.txtKeyint.Text = keyint;
                dlg.txtExtra.Text = extra;
                dlg.cboResolution.SelectedIndex = resolution;
                dlg.cboFPS.SelectedValue = fps;
                Click(dlg, button);
            };
        }

        [Fact]
        public void VideoEncoding_IsSavedAndShownAgainOnEdit()
        {
            var driver = new DialogDriver { OnPopup = Settings("fast", "10", "2", "bframes=2", 3, "30") };
            var dialog = driver.Run(null, d =>
            {
                FillRtsp(d);
                Find<ComboBox>(d, "cboMode").Text = "VBR";
                // A max bitrate of 2500 leads to the stored "5000k" buffer, twice the bitrate, and
                // the "5000" buffer label expected on reopening.
                Find<NumericUpDownEx2>(d, "numMaxBitrate").Value = 2500;
                OpenSettings(d);
                Click(d, "btnOK");
            });
            var c = dialog.Channel;
            // Quality is expected to be "25" in Channel even though "10" was typed, while the
            // reopened dialog's lblNVQuality still shows "10".
            Assert.Equal(new[] { "libx264ext", "fast", "bframes=2", "25", "2", "30", "333333", "2500k", "5000k", "0" },
                new[] { c.VCodec, c.Preset, c.CodecCommands, c.Quality, c.KeyInt, c.Framerate, c.Frametime, c.MaxBitrate, c.BufferSize, c.CBR });
            // Resolution index 3 from Settings is expected to give 1280 x 720.
            Assert.Equal(new[] { 1280, 720 }, new[] { c.VideoWidth, c.VideoHeight });

            var shown = new List<string>();
            // Passing the saved Channel reopens the dialog in edit mode so the restored labels can
            // be read back.
            driver.Run(c, d =>
            {
                foreach (var name in new[] { "cboMode", "numMaxBitrate", "lblNVQuality", "lblNVKeyint", "lblNVPreset", "lblNVBuffer", "lblNVFPS", "lblNVResolution", "lblNVExtra" })
                {
                    shown.Add(Find<Control>(d, name).Text);
                }
            });
            Assert.Equal(new[] { "VBR", "2500", "10", "2", "fast", "5000", "30", "1280 x 720", "Set" }, shown);
        }

        [Fact]
        public void HardwareEncoders_ShowTheLicenceOfferAndGoBackToSoftware()
        {
            var driver = new DialogDriver();
            var selected = new List<string>();
            var dialog = driver.Run(null, d =>
            {
                FillRtsp(d);
                var codec = Find<ComboBox>(d, "cboCodec1");
                // Starts at 1 so that only the non-default entries are picked; each of the four is
                // refused with a licence message and the selection falls back to libx264ext.
                for (var i = 1; i < codec.Items.Count; i++)
                {
                    codec.SelectedIndex = i;
                    selected.Add(((KeyValuePair<string, string>)codec.SelectedItem).Key);
                }
                Click(d, "btnOK");
            });
            Assert.Equal(new[] { "libx264ext", "libx264ext", "libx264ext", "libx264ext" }, selected);
            Assert.Equal(new[]
            {
                "\"libh264avermediaext\" needs a licence that this installation does not have.",
                "\"libh264qsext\" needs a licence that this installation does not have.",
                "\"libh264vceext\" needs a licence that this installation does not have.",
                "\"libh264nvext\" needs a licence that this installation does not have.",
            }, driver.Messages);
            Assert.Equal("libx264ext", dialog.Channel.VCodec);
        }

        [Fact]
        public void ModeBitrateAndSettings_FollowTheRules()
        {
            var driver = new DialogDriver { OnPopup = Settings("fast", "", "", "bframes", 0, "") };
            var seen = new List<string>();
            var dialog = driver.Run(null, d =>
            {
                FillRtsp(d);
                var bitrate = Find<NumericUpDownEx2>(d, "numMaxBitrate");
                var buffer = Find<Label>(d, "lblNVBuffer");
                bitrate.Value = 1000;
                // Before the mode is changed, a bitrate of 1000 shows a buffer of "2000".
                seen.Add(buffer.Text);
                Find<ComboBox>(d, "cboMode").Text = "VBR";
                bitrate.Value = 150;
                // In VBR, a bitrate of 150 leaves the buffer label at "Not set".
                seen.Add(buffer.Text);
                Raise(bitrate, "OnClick", EventArgs.Empty);
                // Clicking the bitrate box is expected to reset its value to 0.
                seen.Add(bitrate.Value.ToString());
                bitrate.Value = 800;

                // An extra parameter that is not name=value is refused on OK.
                OpenSettings(d);
                Click(d, "btnOK");

                // Cancel leaves the settings as they were; Defaults puts the defaults back.
                driver.OnPopup = Settings("slow", "5", "9", "x=1", 2, "60", "btnCancel");
                OpenSettings(d);
                // After Cancel, the labels are expected to read "fast default", not the slow and 9
                // values typed into the cancelled dialog.
                seen.Add(Find<Label>(d, "lblNVPreset").Text + " " + Find<Label>(d, "lblNVKeyint").Text);
                driver.OnPopup = form =>
                {
                    Click(form, "btnReset");
                    // Defaults is expected to clear the extra text, set the buffer to twice the
                    // 800 bitrate (1600) and pick veryfast.
                    seen.Add(((VideoEncodingConfig)form).txtExtra.Text + "|" + ((VideoEncodingConfig)form).numBuffer.Value + "|" + ((VideoEncodingConfig)form).cboPreset.Text);
                    Click(form, "btnOK");
                };
                OpenSettings(d);
                Find<ComboBox>(d, "cboMode").Text = "CBR";
                Click(d, "btnOK");
            });

            Assert.Equal("Invalid extra parameter \"bframes\": use name=value.", driver.Messages[0]);
            // The expected list follows the order of the seen.Add calls above.
            Assert.Equal(new[] { "2000", "Not set", "0", "fast default", "|1600|veryfast" }, seen);
            Assert.Equal(DialogResult.OK, driver.Result);
            // After Reset, OK and a switch to CBR, the channel is expected to store CBR as "2" and
            // the 800 bitrate as 800k with a 1600k buffer.
            Assert.Equal(new[] { "veryfast", "", "2", "800k", "1600k" }, new[] { dialog.Channel.Preset, dialog.Channel.CodecCommands, dialog.Channel.CBR, dialog.Channel.MaxBitrate, dialog.Channel.BufferSize });
        }
    }
}
