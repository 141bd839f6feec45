/*
 * Edits one custom streaming output channel (RTMP, RTSP, SRT or WHIP) in a Windows Forms dialog
 * built on ChannelProps. OnLoad copies the Channel into the controls and into private pending
 * fields such as _preset, _keyint, _cbrmode, _bufferVal, the size and the framerate. The video row
 * only shows summaries of those fields, and pictureBox1_Click opens a VideoEncodingConfig dialog
 * that edits them. On OK, ChannelIsValid checks the input and already writes service and
 * credential details into Channel, then Save writes the rest back. _changed drives the close
 * prompt, and isInteractive limits license prompts and forced defaults to user-made changes.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddinFramework;
using SplitMediaLabs.Xsplit.AddinFramework.Classes;
using XSplit.ControlLibrary;
using Utils = SplitMediaLabs.Xsplit.AddinFramework.Utils;

namespace SplitMediaLabs.Xsplit.AddIn
{
    /// <summary>
    /// Derives from ChannelProps, which provides Channel, Host, ChannelDefaults, ChannelDefaults2,
    /// the codec flags (isHw, isQS, isNV2 and the rest) and the preset helpers this form calls;
    /// none of those are declared in this class.
    /// </summary>
    public class CustomRtmpProps : ChannelProps
    {
        /// <summary>
        /// Identity of this output type; ProfileId concatenates its string form with the channel's
        /// username to build the fallback adapter key read in OnLoad.
        /// </summary>
        public static Guid ServiceId = new Guid("20F75B51-7F6D-498d-ACB0-046636000870");
        /// <summary>
        /// Public static descriptors of the output type; Save writes ServiceName into
        /// Channel.ServiceName, while the menu name and icon are not read anywhere in this class.
        /// </summary>
        public static string MenuName = "Custom Stream";
        public static string ServiceName = "CustomRTMP";
        public static Bitmap ServiceIcon = CustomRTMP.Properties.Resources._16x16_CustomRtmp;

        /// <summary>
        /// Upper bitrate bound in kbps outside the isHw branch: cboCodec_SelectedIndexChanged
        /// clamps numMaxBitrate to it, and Save stores it in the channel as the "DefaultMaxBitrate"
        /// config entry.
        /// </summary>
        private const int DefaultMaxBitrate = 300000;
        /// <summary>
        /// Lowest bitrate in kbps that counts as set: below it the buffer label reads NotSet and
        /// _bufferVal is zeroed, CBR modes raise the spinner to it, and ChannelIsValid rejects
        /// lower values when a bitrate is required.
        /// </summary>
        private const int DefaultMinBitrate = 200;
        /// <summary>
        /// Marker text for unset values in the summary labels; Save and
        /// cboCodec_SelectedIndexChanged also test _quality and _preset against it with a
        /// case-insensitive regex.
        /// </summary>
        private const string NotSet = "Not set";
        /// <summary>
        /// Audio bitrate factor: because UseKbitAudioRate returns true, Save multiplies the combo's
        /// kbit value by it, so "128" is stored as "128000".
        /// </summary>
        protected const float KbitDiv = 1000f;

        /// <summary>
        /// Created on the first read of OAuth and reused afterwards; ChannelIsValid casts it back
        /// to OAuthCustom to read the connect and reject flags after a failed RTMP check.
        /// </summary>
        private IAuth oAuth;
        internal override IAuth OAuth
        {
            get
            {
                if (oAuth == null)
                    oAuth = new OAuthCustom(this);
                return oAuth;
            }
        }

        /// <summary>
        /// Layout measurements taken in the constructor right after InitializeComponent, before
        /// anything has been moved; OnLoad resets the form Height from _origFormHeight on every
        /// load.
        /// </summary>
        private readonly int _origFormHeight;
        private readonly int _origVideoEncodingHeight;
        private readonly int _origAudioEncodingTop;
        private readonly int _origResLabelTop;
        private readonly int _origResComboTop;
        private readonly int _origRecordStreamTop;
        private readonly int _origRtmp1ChTop;
        private bool _useNewPresetUI = false;
        private bool _topAdjustedForNewPresetUI = false;


        /// <summary>
        /// Pending rate-control mode: "0" is VBR, "1" CBR and "2" CBR with the strict label ON.
        /// cboMode_SelectedIndexChanged, PositionVESTable and pictureBox1_Click set it, and Save
        /// copies it to Channel.CBR.
        /// </summary>
        string _cbrmode = "";
        /// <summary>
        /// Pending keyframe interval in seconds as text, or the word "default"; IsDefaultKeyInt
        /// tests for that word, and Save writes "default" when the field is empty.
        /// </summary>
        string _keyint = "";
        /// <summary>
        /// Keyframe interval in seconds for the isHw codecs, -1 meaning no valid value;
        /// SavedGOPIsValid overwrites it as its out parameter every time it is read.
        /// </summary>
        decimal _gopsec = -1;
        /// <summary>
        /// Pending video preset in the form "name&amp;commands": the part before the first '&amp;'
        /// is shown as the preset name, and text after it decides the extra-parameter label.
        /// </summary>
        string _preset = "";
        string _extra = "";
        /// <summary>
        /// Quality as shown to the user, which is 35 minus the stored Channel.Quality, or NotSet;
        /// Save reverses the subtraction.
        /// </summary>
        string _quality = "";
        /// <summary>
        /// DPI-scaled one-pixel overlap used when chaining the summary panels; x2f is the two-pixel
        /// gap used when PositionVESTable collapses panels.
        /// </summary>
        float x1f = 1 * Utils.DpiScaleX;  //pad control width
        float x2f = 2 * Utils.DpiScaleX;  //control gap
        readonly string _configFile;
        /// <summary>
        /// Pending adaptive-bitrate flag; Save keeps it only for CBR modes with the "libx264ext"
        /// codec.
        /// </summary>
        bool _adaptiveBr = false;
        /// <summary>
        /// Pending VBV buffer in kbit, written by Save with a "k" suffix unless isHw with GOP
        /// support ties the buffer to the bitrate.
        /// </summary>
        decimal _bufferVal;
        /// <summary>
        /// A size of 0 x 0 means the mixer's current size; Save sets DontUseDefaultMixerResolution
        /// only for a real size.
        /// </summary>
        int _videoWidth, _videoHeight;
        /// <summary>
        /// Null or empty means the mixer's current framerate; otherwise Save also derives the frame
        /// time from it.
        /// </summary>
        string _framerate;
        int _resIndex;
        /// <summary>
        /// Last encoding dialog opened by pictureBox1_Click; the dropdown warning and the vec_
        /// callbacks reach the dialog's controls through this field while it is open.
        /// </summary>
        VideoEncodingConfig veconfig;
        /// <summary>
        /// Set at the end of OnLoad once every control has been filled.
        /// </summary>
        private bool IsLoaded;
        /// <summary>
        /// Keeps the version label from being repositioned on later loads.
        /// </summary>
        private bool _widthFixed;

        /// <summary>
        /// Reports the attached channel's own user agent, falling back to the base value when no
        /// channel is set.
        /// </summary>
        protected internal override string FlashUserAgent
        {
            get
            {
                if (Channel != null)
                    return Channel.FlashUserAgent;
                return base.FlashUserAgent;
            }
        }

        public CustomRtmpProps()
        {
            InitializeComponent();
            // cboCodec is the field this class reads throughout (SelectedIndex, Items); pointing
            // it at the designer's cboCodec1 makes both names refer to one combo.
            cboCodec = cboCodec1;

            // In the designer the constructor stops here, so no layout values, config path or
            // paint handlers are set up.
            if (DesignMode)
                return;

            _origFormHeight = Height;
            _origVideoEncodingHeight = grpVideoEncoding.Height;
            _origAudioEncodingTop = grpAudioEncoding.Top;
            _origRecordStreamTop = chkRecordStream.Top;
            _origRtmp1ChTop = rtmp1ch.Top;
            // The config path sits beside this assembly with the extension replaced, e.g.
            // "Plugin.dll" becomes "Plugin.config.xml".
            _configFile = Path.ChangeExtension(Assembly.GetAssembly(GetType()).Location, ".config.xml");

            // The group boxes are painted flat in the form's background color; their visible
            // titles come from the separate lblChannel, lblVideoEncoding and lblAudioEncoding
            // labels.
            grpChannel.Paint += PaintBorderlessGroupBox;
            grpVideoEncoding.Paint += PaintBorderlessGroupBox;
            grpAudioEncoding.Paint += PaintBorderlessGroupBox;
            grpNetworkConnection.Paint += PaintBorderlessGroupBox;

            lblTestBW.Paint += lblTestBW_Paint;

            pnlMainBorder.Paint += pnlMainBorder_Paint;

            // Both base settings are hidden; in this form the resolution and framerate are picked
            // in the VideoEncodingConfig dialog instead.
            HideFramerateSetting = true;
            HideResolutionSetting = true;

            // Visibility follows a static host flag; OnLoad additionally disables the button while
            // a new channel is being added.
            btnDeleteChannel.Visible = StaticClass.RestructureMainMenuForXbc5003;
        }

        /// <summary>
        /// Draws a one-pixel black frame around the bandwidth-test label. Width and Height are cut
        /// by one so the right and bottom lines fall inside the client area: a 91 x 20 label gets a
        /// rectangle ending at 90, 19.
        /// </summary>
        private void lblTestBW_Paint(object sender, PaintEventArgs e)
        {
            var l = sender as Label;

            base.OnPaint(e);

            Rectangle rect = l.ClientRectangle;
            rect.Width -= 1;
            rect.Height -= 1;

            e.Graphics.DrawRectangle(Pens.Black, rect);

            e.Dispose();
        }

        /// <summary>
        /// Same frame technique as the bandwidth label, in grey, around the panel holding the
        /// encoding and network groups.
        /// </summary>
        void pnlMainBorder_Paint(object sender, PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle rect = pnlMainBorder.ClientRectangle;
            rect.Width -= 1;
            rect.Height -= 1;

            using (var pen = new Pen(Color.FromArgb(169, 169, 169)))
                e.Graphics.DrawRectangle(pen, rect);

            e.Dispose();
        }

        /// <summary>
        /// Clears the whole group box to the form's background color and draws its caption in that
        /// same color, so neither the frame nor the caption shows.
        /// </summary>
        void PaintBorderlessGroupBox(object sender, PaintEventArgs e)
        {
            base.OnPaint(e);

            var g = (GroupBox)sender;

            e.Graphics.Clear(Color.FromArgb(33, 33, 33));
            using (var brush = new SolidBrush(Color.FromArgb(33, 33, 33)))
                e.Graphics.DrawString(g.Text, g.Font, brush, 0, 0);

            e.Dispose();
        }

        /// <summary>
        /// Clearing DataSource first forces a rebind even when the new list equals the old one;
        /// LongDesc serves as both display text and value.
        /// </summary>
        void FillResolutionList(ComboBox cbo)
        {
            cbo.DataSource = null;
            cbo.BeginUpdate();
            cbo.DataSource = GetSupportedResolutions(cboCodecText);
            cbo.DisplayMember = "LongDesc";
            cbo.ValueMember = "LongDesc";
            cbo.EndUpdate();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The user-agent config entry is read before base.OnLoad and written back after it, so
            // the channel keeps the value it had when the form opened, whatever the base load does
            // to that key.
            var keepFlashUserAgentValue = Channel?.GetRtmpConfig("rtmp_flashver");
            
            base.OnLoad(e);

            if (keepFlashUserAgentValue != null && Channel != null)
            {
                Channel.SetRtmpConfig("rtmp_flashver", keepFlashUserAgentValue);
            }

            if (DesignMode)
                return;

            // Deleting is possible only for an existing channel.
            btnDeleteChannel.Enabled = !isAdding;

            SuspendLayout();

            lblVersion.Text = string.Format("v. {0}", FileVersion);
          
            // Done once: the version label is right-aligned to the Cancel button on the row of the
            // record checkbox.
            if (!_widthFixed)
            {
                _widthFixed = true;
                lblVersion.Location = new Point(btnCancel.Right - lblVersion.Width, chkRecordStream.Top);
            }

            Height = _origFormHeight;

            // A new channel starts as a clone of the defaults with a 1500k bitrate and a 3000k
            // buffer, which DisplayCurrentVideoEncoding later parses as 1500 and 3000.
            if (Channel == null)
            {
                Channel = Utils.GetClone(ChannelDefaults);
                Channel.MaxBitrate = "1500k";
                Channel.BufferSize = "3000k";
            }

            FillAudioCodecList(cboAudioCodec);
            cboAdapter.Enabled = Host.AllowCustomNIC;
            FillAdapterList(cboAdapter);
            fillServiceTypes();


            txtName.Text = Channel.Name;
            txtDescription.Text = Channel.Description;
            
            // Lower-cased to match the values of ServiceTypes ("rtmp", "rtsp", "srt", "whip"); a
            // null or empty type becomes "" and takes the first branch.
            string serviceType = string.IsNullOrEmpty(Channel.ServiceType) ? "" : Channel.ServiceType.ToLower();

            // Unrecognised type: the combo keeps whatever selection binding left, and only RtmpUrl
            // is shown, blanked when it fails the check for that selected type.
            if (!ServiceTypes.ContainsValue(serviceType))
            {
                //keep old logic just in case
                if (IsValidServerUrl(Channel.RtmpUrl, cboServiceType.SelectedValue as string))
                {
                    txtRtmpUrl.Text = Channel.RtmpUrl;
                }
                else
                {
                    txtRtmpUrl.Text = "";
                }
            }
            else
            {
                // Recognised type: whip, srt and rtsp keep their address in ServerUrl (see
                // saveServiceDetailsFromUi), so ServerUrl is preferred and RtmpUrl is the
                // fallback.
                cboServiceType.SelectedValue = serviceType;

                if (!string.IsNullOrEmpty(Channel.ServerUrl))
                {
                    txtRtmpUrl.Text = Channel.ServerUrl;
                }
                else
                {
                    txtRtmpUrl.Text = Channel.RtmpUrl;
                }
            }

            // Runs the leave handler by hand so a loaded URL carrying a passphrase or stream id is
            // masked before the user touches the field.
            txtRtmpUrl_Leave(null, null);

            // Must follow the service type selection above, because it compares the WHIP choice in
            // the combo with the current Opus state.
            checkAudioCodecWithServiceType();
            
            txtStreamName.Text = Channel.StreamName;
            
            txtLink.Text = Channel.Link;
            cboFlashUserAgent.SelectedText = Channel.FlashUserAgent;

            // _preset starts as the channel's presets and codec-command files merged into one
            // "name&commands" string.
            _preset = CombinePresetsAndCommandsFiles(Channel);

            // DisplayCurrentVideoEncoding reads cboCodecText and the codec flags, so the codec
            // list is initialised first.
            InitializeCodecs();
            DisplayCurrentVideoEncoding();

            // A saved codec missing from the list leaves SelectedValue null and the default codec
            // is chosen; otherwise the change handler is also run directly so the format list is
            // rebound for that codec.
            if (!string.IsNullOrEmpty(Channel.ACodec))
            {
                cboAudioCodec.SelectedValue = Channel.ACodec;
                if (cboAudioCodec.SelectedValue == null)
                {
                    cboAudioCodec.SelectedValue = DefaultAudioCodec;
                }
                else
                {
                    cboAudioCodec_SelectedIndexChanged(null, null);
                }
            }

            // Runs after the codec handler, which may have rebound the format and bitrate lists,
            // so the saved format and bitrate are picked from the final lists.
            DisplayCurrentAudioEncoding();

            // Recording is forced off while Opus is enabled, whatever the channel says.
            chkRecordStream.Checked = !OpusEnabled && Channel.RecordStream;
            // Multitrack needs the shared-output flag, recording on and an explicit true in the
            // channel; a null Multitrack counts as off.
            chkMultitrack.Checked = StaticClass.ShareOutputWithRecording && Channel.RecordStream && Channel.Multitrack == true;
            chkMultitrack.Enabled = StaticClass.ShareOutputWithRecording && chkRecordStream.Checked;

            // rtmp_delay is stored in milliseconds and shown in whole seconds by integer division:
            // "15500" shows 15. A missing or unparsable entry leaves 0.
            int rtmp_delay = 0;
            Int32.TryParse(Channel.GetRtmpConfig("rtmp_delay"), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out rtmp_delay);

            numStreamDelay.Value = rtmp_delay / 1000;

            // Delay is usable only when either subscription property equals "1";
            // chkStreamDelay_CheckedChanged applies the same test when the box is ticked.
            bool hasServer = Host != null && (Host.GetProperty("subscription:InternalServer") == "1" || Host.GetProperty("subscription:DelayServer") == "1");

            chkStreamDelay.Checked = hasServer && Channel.Delay != 0 && rtmp_delay > 0;
            // Called directly because assigning an unchanged Checked value raises no event, and
            // this handler is what enables or disables numStreamDelay.
            chkStreamDelay_CheckedChanged(chkStreamDelay, EventArgs.Empty);

            string profileData;

            // Adapter choice: the first entry when custom adapters are not allowed or a channel is
            // being added, otherwise the value stored under ProfileId2.
            if (!cboAdapter.Enabled)
            {
                cboAdapter.SelectedIndex = 0;
            }
            else if (isAdding)
            {
                cboAdapter.SelectedIndex = 0;
            }
            else
            {
                profileData = GetProfileData<string>(ProfileId2, "rtmp_nic");

                // workaround with profiles
                if (string.IsNullOrEmpty(profileData))
                {
                    // When ProfileId2 holds nothing, the value under ProfileId is read and copied
                    // to ProfileId2, so later loads find it there directly.
                    profileData = GetProfileData<string>(ProfileId, "rtmp_nic");
                    if (!string.IsNullOrEmpty(profileData))
                        SetProfileData(ProfileId2, "rtmp_nic", cboAdapter.Enabled ? profileData : null);
                }

                if (string.IsNullOrEmpty(profileData))
                {
                    cboAdapter.SelectedIndex = 0;
                }
                else
                {
                    cboAdapter.SelectedValue = profileData;
                    // A stored adapter no longer in the list leaves the combo text empty, so the
                    // first entry is used instead.
                    if (string.IsNullOrEmpty(cboAdapter.Text))
                    {
                        cboAdapter.SelectedIndex = 0;
                    }
                }
            }

            try
            {
                // rtmp_2ch of "0" means interleaved; int.Parse throws on a missing or non-numeric
                // entry, and the catch leaves the box unticked.
                rtmp1ch.Checked = int.Parse(Channel.GetRtmpConfig("rtmp_2ch")) == 0;
            }
            catch
            {
                rtmp1ch.Checked = false;
            }


            ChannelUsername = Channel.Username;
            ChannelPassword = Channel.Password;

            // The handler is detached while the box is set from the loaded credentials, because it
            // would otherwise open the credentials popup during load.
            chkSpecifyCredentials.CheckedChanged -= chkSpecifyCredentials_CheckedChanged;
            chkSpecifyCredentials.Checked = !string.IsNullOrEmpty(ChannelUsername) && !string.IsNullOrEmpty(ChannelPassword);
            chkSpecifyCredentials.CheckedChanged += chkSpecifyCredentials_CheckedChanged;


            TooltipControl = toolTip1;
            ApplyCulture();

            // The network label gets the same tooltip text as its info icon.
            toolTip1.SetToolTip(lblNetworkConnection, toolTip1.GetToolTip(pbNetworkConnection));
            ApplyTheme();

            // Filling the text boxes above raised txtName_TextChanged; clearing _changed here
            // keeps the close prompt for real edits only.
            _changed = false;
            IsLoaded = true;
            ResumeLayout();
        }
        

        /// <summary>
        /// Concatenates the GUID text with the username; with a null or empty username the key is
        /// the GUID text alone. Read only as the fallback adapter key in OnLoad.
        /// </summary>
        public string ProfileId
        {
            get
            {
                return string.Concat(ServiceId, Channel.Username);
            }
        }

        private void DisplayCurrentAudioEncoding()
        {
            int af;
            // AudioFormat is matched as a number; an unparsable value leaves af at 0.
            Int32.TryParse(Channel.AudioFormat, out af);

            if (!string.IsNullOrEmpty(Channel.AudioFormat))
            {
                for (int i = 0; i < cboAudioFormat.Items.Count; i++)
                {
                    try
                    {
                        // Items are either string-keyed pairs whose key starts with the format
                        // number and a '|', or int-keyed pairs; a failed cast to the first shape
                        // lands in the catch, which tries the second. The '|' keeps "1" from
                        // matching a key such as "12|".
                        var current = (KeyValuePair<string, string>)cboAudioFormat.Items[i];
                        if (!current.Key.StartsWith(String.Format("{0}|", af)))
                            continue;
                    }
                    catch
                    {
                        var current = (KeyValuePair<int, string>)cboAudioFormat.Items[i];
                        if (current.Key != af)
                            continue;
                    }

                    cboAudioFormat.SelectedIndex = i;
                    break;
                }
            }

            int qv;
            if (int.TryParse(Channel.ABitRate, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out qv))
            {
                // Items hold boxed ints, so IndexOf matches only when the stored bitrate parses to
                // a listed value; otherwise the current selection stays.
                int index = cboAudioBitrate.Items.IndexOf(qv);
                if (index >= 0)
                {
                    cboAudioBitrate.SelectedIndex = index;
                }
            }
        }

        private void DisplayCurrentVideoEncoding()
        {
            // isHw codecs allow up to 20000 kbps.
            if (isHw)
            {
                numMaxBitrate.Maximum = 20000;
            }

            // With no saved bitrate, isHw codecs get 300 only when GOP is not supported, other
            // codecs get DefaultMinBitrate, and isHw with GOP support keeps the spinner's value.
            if (Channel.MaxBitrate == null)
            {
                if (isHw)
                {
                    if (!Utils.IsGopSupported)
                    {
                        numMaxBitrate.Value = 300;
                    }
                }
                else
                {
                    numMaxBitrate.Value = DefaultMinBitrate;
                }
            }
            else
            {
                decimal temp;
                // Strips the unit: "1500k" parses to 1500; an unreadable value leaves 0.
                decimal.TryParse(Channel.MaxBitrate.Replace("k", ""), out temp);

                bool callManually = false;
                // A saved bitrate above the current maximum is clamped, and the value-changed
                // handler then runs so the buffer is recomputed from the clamped value instead of
                // taken from the channel.
                if (temp > numMaxBitrate.Maximum)
                {
                    temp = numMaxBitrate.Maximum;
                    callManually = true;
                }
                numMaxBitrate.Value = temp;

                // The saved buffer is kept unless isHw with GOP support, where Save ties the
                // buffer to the bitrate; an unreadable buffer also triggers the recompute.
                if (decimal.TryParse(Channel.BufferSize.Replace("k", ""), out temp))
                {
                    if (!Utils.IsGopSupported || !isHw)
                    {
                        _bufferVal = temp;
                    }
                }
                else
                {
                    callManually = true;
                }
                if (callManually)
                    numMaxBitrate_ValueChanged(numMaxBitrate, EventArgs.Empty);
            }

            // For these codecs the quality is dropped, and a VBR setting ("0") is reset to the
            // default CBR mode unless the host allows VBR for them.
            if (isHw || isAV1 || isAV1NV || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD || isNV2 || isNVHevc)
            {
                Channel.Quality = null;
                if (Channel.CBR == "0" && !Host.EnableVBRforHW)
                    Channel.CBR = ChannelDefaults.CBR;
            }

            int qvalue;
            if (string.IsNullOrEmpty(Channel.Quality))
            {
                _quality = NotSet;
            }
            else
            {
                // Quality is shown inverted: a stored "25" shows "10", "20" shows "15". An
                // unreadable value is treated as 25.
                if (!int.TryParse(Channel.Quality, out qvalue))
                    qvalue = 25;
                _quality = (35 - qvalue).ToString();
            }

            if (numMaxBitrate.Value < DefaultMinBitrate)
            {
                _bufferVal = 0;
                lblNVBuffer.Text = NotSet;
            }
            else
            {
                lblNVBuffer.Text = _bufferVal.ToString("0");
            }

            // A preset "veryfast&opts" shows "veryfast" as the preset and the with-data text for
            // extras; without '&' the whole string is the preset name.
            if (_preset.IndexOf("&") > -1)
            {
                lblNVPreset.Text = _preset.Remove(_preset.IndexOf("&"));
                lblNVExtra.Text = GetLocalizedText("lblNVExtra_WithData");
            }
            else
            {
                lblNVPreset.Text = _preset;
                lblNVExtra.Text = GetLocalizedText("lblNVExtra_NoData");
            }

            _cbrmode = Channel.CBR;
            _adaptiveBr = Channel.AdaptiveBR;
            // CBR is "1" or "2"; only "2" turns the strict label ON.
            var isCbr = !string.IsNullOrEmpty(_cbrmode) && (_cbrmode.Equals("1") || _cbrmode.Equals("2"));
          
            lblVStrictCBR.Text = isCbr && _cbrmode.Equals("2") ? "ON" : "OFF";
            lblVAdaptiveCBR.Text = _adaptiveBr ? "/ ON" : "/ OFF";
            var mode = isCbr ? "CBR" : "VBR";

            // Setting Text to the value it already has raises no SelectedIndexChanged, so in that
            // case the handler is called directly to keep _cbrmode and the layout in step.
            if (cboMode.Text == mode)
                cboMode_SelectedIndexChanged(cboMode, null);
            else
                cboMode.Text = mode;

            // In CBR the quality summary reads NotSet whatever the saved value.
            if (isCbr)
                _quality = NotSet;
            lblNVQuality.Text = _quality;

            _keyint = Channel.KeyInt;
            _bframes = Channel.BFrames;
            _twopass = Channel.TwoPass;
            _lookahead = Channel.LookAhead;
            _spatialaq = Channel.SpatialAQ;
            _temporalaq = Channel.TemporalAQ;

            // If _gopsec is still negative, reading SavedGOPIsValid replaces it with the parsed
            // gopsec (0 when unparsable), so an invalid read is put back to -1. With a valid
            // gopsec of 2 and no saved keyint, _keyint becomes "2".
            if (Utils.IsGopSupported)
            {
                if (_gopsec < 0 && !SavedGOPIsValid)
                    _gopsec = -1;
                if (string.IsNullOrEmpty(_keyint) && SavedGOPIsValid)
                    _keyint = _gopsec.ToString();
            }

            lblNVKeyint.Text = !string.IsNullOrEmpty(_keyint) && !IsDefaultKeyInt ? _keyint : "default";

            // With a custom stage resolution, the saved size is looked up in the supported list
            // for the current codec.
            if (!UseDefaultStageResolution)
            {
                GetSupportedResolutions(cboCodecText);
                
                _videoWidth = Channel.VideoWidth;
                _videoHeight = Channel.VideoHeight;
                _resIndex = GetResolutionsIndex(_videoWidth, _videoHeight);

                // A size not in the list may include vertical padding: a stored 1920 x 1088 with
                // padYNeeded 8 is retried as 1920 x 1080. If that also fails, the size is reset to
                // 0 x 0 in both the pending fields and the channel.
                if (_resIndex < 0)
                {
                    string padYNeeded = Channel.GetRtmpConfig("padYNeeded");
                    int padYNeededValue = 0;
                    if (!string.IsNullOrEmpty(padYNeeded))
                        Int32.TryParse(padYNeeded, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out padYNeededValue);
                    if (padYNeededValue > 0)
                    {
                        _videoHeight -= padYNeededValue;
                        _resIndex = GetResolutionsIndex(_videoWidth, _videoHeight);
                    }
                    if (_resIndex < 0)
                    {
                        _resIndex = 0;
                        _videoWidth = Channel.VideoWidth = 0;
                        _videoHeight = Channel.VideoHeight = 0;
                    }
                }
            }
            // GetResolutionsText shows "Current" both for 0 x 0 and for any size not found.
            lblNVResolution.Text = GetResolutionsText(_videoWidth, _videoHeight);
           
            // The saved framerate is shown only when the channel opts out of the mixer rate and
            // UseDefaultStageFPS is off.
            if (!UseDefaultStageFPS && Channel.DontUseDefaultMixerFPS)
            {
                _framerate = Channel.Framerate;
                lblNVFPS.Text = string.IsNullOrEmpty(_framerate) ? "Current" : _framerate;
            }
            else
            {
                lblNVFPS.Text = "Current";
            }
        }

        private static string _mediaLibVersion = null;
        protected static string MediaLibVersion
        {
            get
            {
                if (string.IsNullOrEmpty(_mediaLibVersion))
                {
                    try
                    {
                        var fileVersionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "VHMediaCOM.dll"));
                        _mediaLibVersion = fileVersionInfo.FileVersion.Replace(", ", ".");
                    }
                    catch { }
                }
                return _mediaLibVersion;
            }
        }

        /// <summary>
        /// True while the form is visible; license prompts and the keyint reset in
        /// cboCodec_SelectedIndexChanged happen only when it is set, and code that changes the
        /// codec itself clears it for the duration.
        /// </summary>
        bool isInteractive = false;
        protected override void OnVisibleChanged(EventArgs e)
        {
            isInteractive = Visible;
            base.OnVisibleChanged(e);
        }
        
        /// <summary>
        /// Restores the stage resolution and framerate flags, clears _changed so FormClosing does
        /// not ask to save, and drops the Channel reference; the designer gives this button
        /// DialogResult.Cancel, which closes the form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            UseDefaultStageResolution = true;
            UseDefaultStageFPS = true;
            _changed = false;
            Channel = null;
        }

        /// <summary>
        /// On invalid input the dialog stays open; ChannelIsValid has already reported the problem.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (ChannelIsValid())
            {
                Save();
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        
        /// <summary>
        /// Checks inputs in a fixed order and returns false at the first failure, usually after a
        /// message and focusing the field. Several fields are trimmed in place, and for a valid
        /// non-rtp URL the credentials, stream name and service fields go into Channel before the
        /// later checks, so a failed check can leave Channel partly updated.
        /// </summary>
        bool ChannelIsValid()
        {
            txtName.Text = txtName.Text.Trim();
            if (txtName.Text.Length == 0)
            {
                frmMessageBox.Show(this, GetLocalizedText("ChannelNameIsEmpty"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtName.Focus();
                return false;
            }

            // Builds a regex character class from the invalid path characters, so any one of them
            // anywhere in the name fails.
            if (Regex.IsMatch(txtName.Text, string.Format("[{0}]", Utils.InvalidPathChars)))
            {
                frmMessageBox.Show(this, GetLocalizedText("InvalidCharactersInChannelName", "Channel name contains invalid character"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtName.Focus();
                return false;
            }

            txtRtmpUrl.Text = txtRtmpUrl.Text.Trim();
            if (txtRtmpUrl.Text.Length == 0)
            {
                frmMessageBox.Show(this, GetLocalizedText("ServerUrlIsEmpty"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtRtmpUrl.Focus();
                return false;
            }
            else if (!txtRtmpUrl.Text.StartsWith("rtp://"))
            {
                string serviceType = (cboServiceType.SelectedValue == null ? "" : cboServiceType.SelectedValue.ToString());

                if ( !IsValidServerUrl(txtRtmpUrl.Text, serviceType) )
                {
                    frmMessageBox.Show(this, GetLocalizedText("ServerUrlIsInvalid"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    txtRtmpUrl.Focus();
                    return false;
                }
                else
                {
                    // SRT channels need no stream name and keep no credentials here; every other
                    // type requires a stream name.
                    if ("srt".Equals(serviceType) == false)
                    {
                        txtStreamName.Text = txtStreamName.Text.Trim();
                        if (txtStreamName.Text.Length == 0)
                        {
                            frmMessageBox.Show(this, GetLocalizedText("StreamNameIsEmpty"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            txtStreamName.Focus();
                            return false;
                        }

                        if (chkSpecifyCredentials.Checked)
                        {
                            Channel.Username = ChannelUsername;
                            Channel.Password = ChannelPassword;
                        }
                        else
                        {
                            Channel.Username = null;
                            Channel.Password = null;
                        }

                        Channel.StreamName = txtStreamName.Text;
                    }

                    // Writes the URL into ServerUrl or RtmpUrl and sets ServiceType before the
                    // RTMP probe, which reads them from Channel.
                    saveServiceDetailsFromUi(ref serviceType);


                    // Only a failed RTMP probe shows the credentials message, and only when the
                    // connection did not succeed or was rejected; any other failure just returns
                    // false.
                    if (Channel.ServiceType == "rtmp")
                    {
                        var args = new StartStreamArgs(Channel, false)
                        {
                            FlashUserAgent = cboFlashUserAgent.Text
                        };
                        bool success;
                        using (new WaitCursor())
                            success = OAuth.CheckRtmp(args);

                        if (!success)
                        {
                            var oauth = (OAuthCustom)OAuth;
                            if (oauth._connectSuccess != true || oauth._connectionRejected == true)
                            {
                                frmMessageBox.Show(this, GetLocalizedText("msgInvalidCredentials"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                            return false;
                        }
                    }

                    txtLink.Text = txtLink.Text.Trim();
                    // An empty share link is allowed; otherwise it must be an http(s) link or a
                    // valid server URL for the chosen service type.
                    if (txtLink.Text.Length != 0 &&
                        !Regex.IsMatch(txtLink.Text, ValidHttpUrlPattern, RegexOptions.IgnoreCase) &&
                        !IsValidServerUrl(txtLink.Text, serviceType))
                    {
                        frmMessageBox.Show(this, GetLocalizedText("ShareLinkIsInvalid"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        txtLink.Focus();
                        return false;
                    }
                }
            }

            _preset = _preset.Trim();

            string error;
            // Preset text is validated only for codecs other than isHw and isQS; an empty preset
            // passes.
            if (!isHw && !isQS && !string.IsNullOrEmpty(_preset) && !CheckPresetsInput(_preset, out error))
            {
                frmMessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // isHw needs at least 300 kbps; the message token is built from the mode text, e.g.
            // "msgMaxBitrateIsTooLow_CBR".
            if (isHw && numMaxBitrate.Value < 300)
            {
                frmMessageBox.Show(this, string.Format(GetLocalizedText("msgMaxBitrateIsTooLow_" + cboMode.Text), 300), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                numMaxBitrate.Focus();
                return false;
            }

            // Other codecs: a bitrate of 0 means not set and passes in VBR, but any positive
            // bitrate, or any CBR mode, must reach DefaultMinBitrate. The spinner's AutoInput
            // state skips this check.
            if (!isHw && !numMaxBitrate.AutoInput && (numMaxBitrate.Value > 0 || Regex.IsMatch(_cbrmode, "[12]")))
            {
                if (numMaxBitrate.Value < DefaultMinBitrate)
                {
                    frmMessageBox.Show(this, string.Format(GetLocalizedText("msgMaxBitrateIsTooLow_" + cboMode.Text), DefaultMinBitrate), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    numMaxBitrate.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// On close with unsaved edits, asks whether to save; Yes runs the OK path, whose Save
        /// clears _changed so the close goes ahead. No closes without saving.
        /// </summary>
        private void frmChannelProps_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_changed)
            {
                DialogResult ret = frmMessageBox.Show(this, GetLocalizedText("msgSaveBeforeCloseConfirmation"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (ret == DialogResult.Yes)
                {
                    btnOK_Click(null, null);
                    // Invalid input leaves _changed set, and the form stays open with the edits.
                    e.Cancel = _changed;
                }
            }
        }

        /// <summary>
        /// Shared TextChanged handler for the name, description, link, stream name and URL boxes,
        /// as wired in the designer.
        /// </summary>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        /// <summary>
        /// Forwards to the local override, which is empty.
        /// </summary>
        private void cboAudioBitrate_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnAudioBitrateChanged(sender, new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Rebinds the bitrate list for the new format and reselects the saved bitrate. Members
        /// that may be absent on the form or channel types are found by reflection and skipped when
        /// missing.
        /// </summary>
        private void cboAudioFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cancelData = new System.ComponentModel.CancelEventArgs();
            this.OnAudioFormatChanged(sender, cancelData);
            if (cancelData.Cancel)
                return;

            // MUST NOT REBIND AUDIO FORMAT LIST HERE OTHERWISE INFINITE CALL LOOP WILL OCCUR
            // BASED ON THIS GUIDE: http://msdn.microsoft.com/en-us/library/b678b88d.aspx
            var afval = cboAudioFormat.SelectedItem;
            if (afval != null)
            {
                var audioCodec = Convert.ToString(cboAudioCodec.SelectedValue);

                // RebindAudioBitrateList is looked up with the exact (ComboBox, string, int)
                // signature; the int is the format number, taken before the '|' of a string key or
                // from an int key after an InvalidCastException.
                var method = this.GetType().GetMethod("RebindAudioBitrateList", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(ComboBox), typeof(string), typeof(int) }, null);
                if (method != null)
                {
                    try
                    {
                        var currentSelected = (KeyValuePair<string, string>)afval;
                        var key = currentSelected.Key.Split(new char[] { '|' });
                        method.Invoke(this, new object[] { cboAudioBitrate, audioCodec, Convert.ToInt32(key[0]) });
                    }
                    catch(InvalidCastException)
                    {
                        method.Invoke(this, new object[] { cboAudioBitrate, audioCodec, ((KeyValuePair<int, string>)afval).Key });
                    }
                }

                var aBitRate = Channel.ABitRate;
                // GetSpeexParams takes seven by-ref arguments; reflection writes the outputs back
                // into the argument array, so the bitrate is read from ret[2] after the call.
                var getSpeexParams = Channel.GetType().GetMethod("GetSpeexParams", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(Decimal).MakeByRefType(), typeof(Boolean).MakeByRefType(), typeof(String).MakeByRefType(), typeof(Int32).MakeByRefType(), typeof(Boolean).MakeByRefType(), typeof(Boolean).MakeByRefType(), typeof(Boolean).MakeByRefType() }, null);

                if (Regex.IsMatch(audioCodec, "libspeexext", RegexOptions.IgnoreCase))
                {
                    if (getSpeexParams != null)
                    {
                        decimal iModeID = 0;
                        bool bVBR = false;
                        string sBitRate = aBitRate;
                        int iQuality = 0;
                        bool bVAD = false;
                        bool bDTX = false;
                        bool bHPF = false;

                        object[] ret = new object[] { iModeID, bVBR, sBitRate, iQuality, bVAD, bDTX, bHPF };
                        getSpeexParams.Invoke(Channel, ret);

                        iModeID = Convert.ToDecimal(ret[0]);
                        bVBR = Convert.ToBoolean(ret[1]);
                        aBitRate = Convert.ToString(ret[2]);
                        iQuality = Convert.ToInt32(ret[3]);
                        bVAD = Convert.ToBoolean(ret[4]);
                        bDTX = Convert.ToBoolean(ret[5]);
                        bHPF = Convert.ToBoolean(ret[6]);
                    }
                }

                int abr;
                // The saved bitrate is reselected only when it parses and is present in the
                // rebuilt list.
                if (int.TryParse(aBitRate, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out abr))
                {
                    int index = cboAudioBitrate.Items.IndexOf(abr);
                    if (index >= 0)
                        cboAudioBitrate.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Empty overrides: bitrate and format changes trigger no base handling through these
        /// hooks.
        /// </summary>
        protected override void OnAudioBitrateChanged(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        protected override void OnAudioFormatChanged(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }


        /// <summary>
        /// Keeps the buffer summary in step with the bitrate spinner.
        /// </summary>
        private void numMaxBitrate_ValueChanged(object sender, EventArgs e)
        {
            var input = sender as NumericUpDown;
            if (input == null) 
                return;

            // Below DefaultMinBitrate the buffer shows NotSet and nothing else changes, so
            // _bufferVal keeps its previous value.
            if (numMaxBitrate.Value < DefaultMinBitrate)
            {
                lblNVBuffer.Text = NotSet;
                return;
            }

            // A wheel step may not go below the codec floor (300 for isHw, 200 otherwise); the
            // flag set by numMaxBitrate_MouseWheel is consumed here.
            if (_numMaxBitrateValueChangedByWheel)
            {
                int minValue = isHw ? 300 : DefaultMinBitrate;

                if (numMaxBitrate.Value < minValue)
                    numMaxBitrate.Value = minValue;
            }
            _numMaxBitrateValueChangedByWheel = false;

            // For isHw with GOP support the buffer is not tracked here; Save stores the bitrate as
            // the buffer.
            if (isHw && Utils.IsGopSupported)
                return;

            // Other codecs get bitrate times MaxBitrateToBufferSizeMultiplier: with a multiplier
            // of 2, 1500 gives 3000. A non-positive multiplier keeps the old buffer, and isHw
            // gives 0.
            _bufferVal = !isHw && numMaxBitrate.Value > 0 ? (MaxBitrateToBufferSizeMultiplier > 0 ? numMaxBitrate.Value * MaxBitrateToBufferSizeMultiplier : _bufferVal) : 0;
            if (numMaxBitrate.Value < DefaultMinBitrate)
            {
                _bufferVal = 0;
                lblNVBuffer.Text = NotSet;
            }
            else
            {
                lblNVBuffer.Text = _bufferVal.ToString();
            }
        }

        /// <summary>
        /// After the base hook, which can cancel, rebinds the format list for the new codec and
        /// tries to keep the channel's format or its closest match.
        /// </summary>
        private void cboAudioCodec_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cancelData = new System.ComponentModel.CancelEventArgs(false);
            base.OnAudioCodecChanged(sender, cancelData);
            if (cancelData.Cancel)
                return;

            string audioCodec;
            var value = cboAudioCodec.SelectedItem;
            if (value != null)
            {
                audioCodec = ((KeyValuePair<string, string>)value).Key;
                try
                {
                    // The Ex variant is tried first; any exception falls back to
                    // RebindAudioFormatList.
                    RebindAudioFormatListEx(cboAudioFormat, audioCodec);
                }
                catch
                {
                    RebindAudioFormatList(cboAudioFormat, audioCodec);
                }
                
            }
            else
            {
                audioCodec = string.Empty;
            }

            var af = Channel.AudioFormat;

            // The closest-format helper is found by reflection: the two-argument Ex form when
            // present, else the one-argument form; if neither exists the channel's format is used
            // unchanged.
            var method = typeof(ChannelProps).GetMethod("GetClosestAacAudioFormatEx", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            if (method != null)
            {
                af = Convert.ToString(method.Invoke(this, new object[] { af, audioCodec }));
            }
            else
            {
                method = typeof(ChannelProps).GetMethod("GetClosestAacAudioFormat", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                if (method != null)
                {
                    af = Convert.ToString(method.Invoke(this, new object[] { af }));
                }
            }

            int afv;
            Int32.TryParse(af, out afv);

            // Uses the same string-key and int-key matching as DisplayCurrentAudioEncoding.
            if (!string.IsNullOrEmpty(af))
            {
                for (int i = 0; i < cboAudioFormat.Items.Count; i++)
                {
                    try
                    {
                        var current = (KeyValuePair<string, string>)cboAudioFormat.Items[i];
                        if (!current.Key.StartsWith(String.Format("{0}|", afv)))
                            continue;
                    }
                    catch
                    {
                        var current = (KeyValuePair<int, string>)cboAudioFormat.Items[i];
                        if (current.Key != afv)
                            continue;
                    }

                    cboAudioFormat.SelectedIndex = i;
                    break;
                }
            }

            // When the codec is the channel's saved one, the saved format and bitrate are restored
            // on top.
            if (audioCodec == Channel.ACodec)
            {
                DisplayCurrentAudioEncoding();
            }
        }

        /// <summary>
        /// Warns before the resolution or FPS list opens while both stage flags are on and only
        /// "current" is selected, then clears the flag for whichever combo opened, so the warning
        /// stops once either list has been opened.
        /// </summary>
        private void cboResolutions_BeforeDropdown(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var cbo = (ComboBox)sender;
            if (UseDefaultStageResolution && UseDefaultStageFPS && cbo.SelectedIndex <= 0)
            {
                // The dialog's allowClose is cleared while the message box is up and set again
                // afterwards.
                if (veconfig != null && !veconfig.IsDisposed && veconfig.Visible)
                    veconfig.allowClose = false;
                
                // The message token carries the codec text; when that lookup returns empty, the
                // generic token is used.
                string token = string.Format("msgDefaultStageResolutionWarning {0}", cboCodecText);
                string text = GetLocalizedText(token);
                
                frmMessageBox.Show(string.IsNullOrEmpty(text) ? GetLocalizedText("msgDefaultStageResolutionWarning") : text, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                
                // Returns the pointer to the combo's top-left corner when it is outside the
                // combo's bounds after the message.
                var pos = cbo.PointToScreen(new Point(0, 0));
                if (!(
                    Cursor.Position.X >= pos.X &&
                    Cursor.Position.X <= pos.X + cbo.Width &&
                    Cursor.Position.Y >= pos.Y &&
                    Cursor.Position.Y <= pos.Y + cbo.Height))
                {
                    Cursor.Position = pos;
                }

                cbo.Focus();

                if (veconfig != null && !veconfig.IsDisposed && veconfig.Visible)
                    veconfig.allowClose = true;
            }
            if (cbo == veconfig.cboResolution)
                UseDefaultStageResolution = false;
            if (cbo == veconfig.cboFPS)
                UseDefaultStageFPS = false;
        }

        /// <summary>
        /// Rebuilds the codec list each time it is about to open.
        /// </summary>
        private void cboAudioCodec_BeforeDropdown(object sender, System.ComponentModel.CancelEventArgs e)
        {
            resetAudioCodecList();
        }

        /// <summary>
        /// Runs the host's bandwidth test on the saved channel. The clicked control is disabled
        /// during validation and save and re-enabled in finally, even if something throws.
        /// </summary>
        private void btnTestBW_Click(object sender, EventArgs e)
        {
            var ctrl = sender as Control;
            if (ctrl == null)
                return;
            try
            {
                ctrl.Enabled = false;

                // Sub-minimum bitrates count as not set and are zeroed before validation.
                if (numMaxBitrate.Value < DefaultMinBitrate)
                    numMaxBitrate.Value = 0;
                
                if (ChannelIsValid())
                {
                    Save();
                    // TestBandwidth is found on the host's runtime type by reflection and called
                    // with the channel and the success and failure callbacks; when the host has no
                    // such method nothing happens.
                    var method = Host.GetType().GetMethod("TestBandwidth", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                    if (method != null)
                    {
                        method.Invoke(Host, new object[] {
                            Channel,
                            new Action<TestBandwidthEventArgs>(OnTestBwSuccess),
                            new Action<TestBandwidthEventArgs>(OnTestBwFailure)
                        });
                    }
                }
            }
            finally
            {
                ctrl.Enabled = true;
            }
        }

   

        /// <summary>
        /// Writes the URL field to the channel according to the service type and returns the chosen
        /// type through the ref parameter; a null input means the type is read from the combo.
        /// </summary>
        private void saveServiceDetailsFromUi(ref string serviceType)
        {
            if (serviceType == null)
            {
                serviceType = (cboServiceType.SelectedValue == null ? "" : cboServiceType.SelectedValue.ToString());
            }


            // whip, srt and rtsp keep the address in ServerUrl with RtmpUrl emptied, and srt also
            // clears the stream name; rtmp and anything else use RtmpUrl with ServerUrl emptied.
            if (serviceType == "whip" || serviceType == "srt" || serviceType == "rtsp")
            {
                Channel.ServerUrl = txtRtmpUrl.Text;
                Channel.RtmpUrl = "";

                if (serviceType == "srt")
                {
                    Channel.StreamName = "";
                }
            }
            else
            {
                Channel.RtmpUrl = txtRtmpUrl.Text;
                Channel.ServerUrl = "";
            }
            
            Channel.ServiceType = serviceType;
        }

        private void Save()
        {
            if (Channel == null)
                Channel = ChannelDefaults2.Clone();

            Channel.ServiceName = ServiceName;

            Channel.VCodec = vCodecKey;

            Channel.SetRtmpConfig("DefaultMaxBitrate", DefaultMaxBitrate.ToString(NumberFormatInfo.InvariantInfo));

            // Both sizes carry a "k" suffix: 2500 with isHw and GOP support stores "2500k" twice,
            // otherwise the buffer comes from _bufferVal, e.g. "2500k" and "5000k". A bitrate of 0
            // stores empty strings.
            if (numMaxBitrate.Value > 0)
            {
                Channel.MaxBitrate = string.Concat(numMaxBitrate.Text, "k");
                Channel.BufferSize = isHw && Utils.IsGopSupported ? Channel.MaxBitrate : string.Concat(_bufferVal.ToString(), "k");
            }
            else
            {
                Channel.MaxBitrate = Channel.BufferSize = "";
            }

            float qv;
            if (UseKbitAudioRate)
            {
                // The combo text is parsed with the current culture and scaled by KbitDiv; an
                // unparsable text stores "0".
                float.TryParse(cboAudioBitrate.Text, NumberStyles.Float, NumberFormatInfo.CurrentInfo, out qv);
                Channel.ABitRate = (qv * KbitDiv).ToString();
            }
            else
            {
                Channel.ABitRate = cboAudioBitrate.Text;
            }

            // Stores only the format number: a string key is cut at the first '|', an int key is
            // written as is.
            try
            {
                var selectedAudioFormat = (KeyValuePair<string, string>)cboAudioFormat.SelectedItem;
                Channel.AudioFormat = selectedAudioFormat.Key.Split(new char[] { '|' })[0];
            }
            catch
            {
                var selectedAudioFormat = (KeyValuePair<int, string>)cboAudioFormat.SelectedItem;
                Channel.AudioFormat = selectedAudioFormat.Key.ToString();
            }

            var selectedAudioCodec = (KeyValuePair<string, string>)cboAudioCodec.SelectedItem;
            
            Channel.ACodec = selectedAudioCodec.Key;

            Channel.Description = txtDescription.Text;
            Channel.Link = txtLink.Text;

            SplitPresetsAndCommandsFiles(_preset, Channel);

            // force clear manual quality value on CBR
            if (_cbrmode == "1" || _cbrmode == "2" || Regex.IsMatch(_quality, NotSet, RegexOptions.IgnoreCase))
            {
                Channel.Quality = "";
            }
            else
            {
                // Otherwise the shown quality is inverted back: "10" stores "25", and an
                // unparsable value is treated as 10.
                int qvalue;
                if (!int.TryParse(_quality, out qvalue))
                    qvalue = 10;
                Channel.Quality = (35 - qvalue).ToString();
            }

            // Passing null makes saveServiceDetailsFromUi read the combo; the chosen type comes
            // back here for the checks below.
            string serviceType = null;

            saveServiceDetailsFromUi(ref serviceType);

            Channel.Name = txtName.Text;

            Channel.StreamName = txtStreamName.Text;
            if (Channel.RtmpUrl.StartsWith("rtp://", StringComparison.InvariantCultureIgnoreCase))
            {
                Channel.SetRtmpConfig("proto", "fec:prompeg=l=10:d=10");
                Channel.RecordingFileType = "rtp_mpegts";
                chkRecordStream.Checked = false;
            }
            else
            {
                Channel.SetRtmpConfig("proto", null);
                if (serviceType != "srt")
                {
                    Channel.RecordingFileType = null;
                    Channel.File = null;
                }
            }

            // 0 x 0 means the mixer's size, so the opt-out flag is set only for a real size.
            Channel.DontUseDefaultMixerResolution = _videoWidth > 0 && _videoHeight > 0;
            Channel.VideoHeight = _videoHeight;
            Channel.VideoWidth = _videoWidth;

            // set the changed framerate values
            Channel.DontUseDefaultMixerFPS = false;

            // Frame time is in 100 ns ticks: 30 fps gives round(10000000 / 30) = 333333, and 29.97
            // gives 333667. An unparsable framerate leaves Framerate unchanged and the opt-out
            // flag false.
            decimal framerateValue;
            if (!string.IsNullOrEmpty(_framerate))
            {
                if (decimal.TryParse(_framerate, NumberStyles.AllowDecimalPoint, NumberFormatInfo.InvariantInfo, out framerateValue))
                {
                    Channel.Framerate = _framerate;
                    var ft = (int)Math.Round(TimeSpan.TicksPerSecond / framerateValue);
                    Channel.Frametime = ft.ToString();
                    Channel.DontUseDefaultMixerFPS = true;
                }
            }
            else
            {
                Channel.Framerate = null;
                Channel.Frametime = null;
                Channel.DontUseDefaultMixerFPS = false;
            }

            Channel.RecordStream = chkRecordStream.Checked;
            Channel.Multitrack = chkRecordStream.Checked && chkMultitrack.Checked;
            // Seconds back to milliseconds: 15 is stored as "15000".
            Channel.Delay = chkStreamDelay.Checked ? 1 : 0;
            Channel.SetRtmpConfig("rtmp_delay", Convert.ToString((int)numStreamDelay.Value * 1000));
            // Inverse of the load mapping: interleaved stores "0".
            Channel.SetRtmpConfig("rtmp_2ch", rtmp1ch.Checked ? "0" : "1");

            // The adapter is stored only under ProfileId2, as null when the adapter combo is
            // disabled.
            SetProfileData(ProfileId2, "rtmp_nic", cboAdapter.Enabled ? Convert.ToString(cboAdapter.SelectedValue) : null);
            // Runs after the main fields are set; the method below also copies missing extra
            // config on hosts at or below the version it compares against.
            SetChannelDefaults(true);

            if (serviceType == "rtmp")
            {
                Channel.FlashUserAgent = cboFlashUserAgent.Text;
            }

            SetCustomProfileData();

            // For a Speex codec the parameters are set by reflection with the bitrate list index
            // as mode, the stored bitrate, quality 4 and every flag off.
            if (Regex.IsMatch(selectedAudioCodec.Key, "libspeexext", RegexOptions.IgnoreCase))
            {
                var method = Channel.GetType().GetMethod("SetSpeexParams", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(Decimal), typeof(Boolean), typeof(String), typeof(Int32), typeof(Boolean), typeof(Boolean), typeof(Boolean) }, null);
                if (method != null)
                {
                    method.Invoke(Channel, new object[] { (decimal)cboAudioBitrate.SelectedIndex, false, Channel.ABitRate, 4, false, false, false });
                }
            }

            // isHw with GOP support also keeps the keyframe interval as "gopsec", empty for
            // default.
            if (isHw && Utils.IsGopSupported)
                Channel.SetRtmpConfig("gopsec", !string.IsNullOrEmpty(_keyint) && !IsDefaultKeyInt ? _keyint.ToString() : "");

            Channel.CBR = _cbrmode;
            // Adaptive bitrate survives only in CBR modes with the "libx264ext" codec.
            Channel.AdaptiveBR = (_cbrmode == "1" || _cbrmode == "2") && vCodecKey == "libx264ext" ? _adaptiveBr : false;
            Channel.KeyInt = string.IsNullOrEmpty(_keyint) || IsDefaultKeyInt ? "default" : _keyint;
            Channel.BFrames = _bframes;
            Channel.TwoPass = _twopass;
            Channel.LookAhead = _lookahead;
            Channel.SpatialAQ = _spatialaq;
            Channel.TemporalAQ = _temporalaq;

            _changed = false;
        }

        /// <summary>
        /// Set by a wheel turn over the bitrate spinner and cleared by the next value change or key
        /// release, so those handlers know the change came from the wheel.
        /// </summary>
        private bool _numMaxBitrateValueChangedByWheel;

        /// <summary>
        /// Handles key releases on the bitrate spinner: after a wheel change, Up and Down step by
        /// Increment within Minimum and Maximum, and any digit key then recomputes the buffer as
        /// numMaxBitrate_ValueChanged does. Keys with Alt, Ctrl or Shift are ignored.
        /// </summary>
        private void numMaxBitrate_KeyUp(object sender, KeyEventArgs e)
        {
            var changedByWheel = _numMaxBitrateValueChangedByWheel;
            _numMaxBitrateValueChangedByWheel = false;

            if (e.Alt || e.Control || e.Shift)
                return;

            int keyValue = e.KeyValue;

            if (changedByWheel)
            {
                // up arrow
                if (e.KeyCode == Keys.Up)
                {
                    var inc = numMaxBitrate.Increment * (e.KeyCode == Keys.PageUp ? SystemInformation.MouseWheelScrollLines : 1);
                    // A step that would pass Maximum is skipped rather than clamped; the Down
                    // branch treats Minimum the same way.
                    if (numMaxBitrate.Maximum >= numMaxBitrate.Value + inc)
                        numMaxBitrate.Value += inc < 0 ? 1 : inc;
                }
                // down arrow
                else if (e.KeyCode == Keys.Down)
                {
                    var inc = numMaxBitrate.Increment * (e.KeyCode == Keys.PageDown ? SystemInformation.MouseWheelScrollLines : 1);
                    if (numMaxBitrate.Minimum <= numMaxBitrate.Value - inc)
                        numMaxBitrate.Value -= inc < 0 ? 1 : inc;
                }
            }
            
            // Only top-row and keypad digits reach the buffer update; every other key stops here.
            if ((keyValue < (int)Keys.NumPad0 || keyValue > (int)Keys.NumPad9) && (keyValue < (int)Keys.D0 || keyValue > (int)Keys.D9))
            {
                return;
            }

            if (isHw && Utils.IsGopSupported)
                return;

            _bufferVal = !isHw && numMaxBitrate.Value > 0 ? (MaxBitrateToBufferSizeMultiplier > 0 ? numMaxBitrate.Value * MaxBitrateToBufferSizeMultiplier : _bufferVal) : 0;
            
            if (numMaxBitrate.Value < DefaultMinBitrate)
            {
                _bufferVal = 0;
                lblNVBuffer.Text = NotSet;
            }
            else
            {
                lblNVBuffer.Text = _bufferVal.ToString();
            }
        }

        private void numMaxBitrate_MouseWheel(object sender, MouseEventArgs e)
        {
            _numMaxBitrateValueChangedByWheel = true;
        }

        /// <summary>
        /// Setting a non-null channel forces "rtmp_args" to "inline", runs SetChannelDefaults while
        /// keeping the channel's user-agent entry, and copies "rtmp_ping" from the defaults.
        /// </summary>
        public override Channel Channel
        {
            get
            {
                return base.Channel;
            }
            set
            {
                base.Channel = value;

                if (value != null)
                {
                    base.Channel.SetRtmpConfig("rtmp_args", "inline");
                    // Read before SetChannelDefaults and written back after it, so that call
                    // cannot change the stored user agent.
                    var flashver = value.GetRtmpConfig("rtmp_flashver");
                    SetChannelDefaults(true);
                    base.Channel.SetRtmpConfig("rtmp_flashver", flashver);
                    base.Channel.SetRtmpConfig("rtmp_ping", ChannelDefaults.GetRtmpConfig("rtmp_ping"));
                }
            }
        }

        // see ChannelProps.SetChannelDefaults
        protected void SetChannelDefaults(bool nullIfEqualsDefault)
        {
            // Hides the base method rather than overriding it. After the base pass, hosts at or
            // below the version compared below get every extra-config key of ChannelDefaults whose
            // value in Channel is empty copied over; ExtraConfig is read by reflection as a
            // non-public property.
            base.SetChannelDefaults(nullIfEqualsDefault);

            // XBC-2864: extra config was not saved in base class because RecordingFileType was null but File wasn't.
            // Fixed on xsplit update on Dec 10, 2012; xsplit version 1.1.1210.1601
            if (new Version(Utils.AssemblyFileVersion) <= new Version("1.1.1210.1601"))
            {
                var extraConfig = typeof(Channel).InvokeMember("ExtraConfig", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, ChannelDefaults, null) as IDictionary<string, string>;
                if (extraConfig != null && extraConfig.Count > 0)
                {
                    // The keys are copied to an array first; the loop then only reads the
                    // dictionary.
                    string[] keys = new string[extraConfig.Keys.Count];
                    extraConfig.Keys.CopyTo(keys, 0);
                    foreach (var key in keys)
                    {
                        if (string.IsNullOrEmpty(Channel.GetRtmpConfig(key)))
                            Channel.SetRtmpConfig(key, extraConfig[key]);
                    }
                }
            }
        }

        #region updated ui

        /// <summary>
        /// Applies a codec change the selection handler has not processed yet, detected by _codec
        /// differing from the current codec text.
        /// </summary>
        private void cboCodec_Leave(object sender, EventArgs e)
        {
            if (_codec != cboCodecText)
            {
                cboCodec_SelectedIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Applies a codec switch: clamps the bitrate range, resolves preset and keyframe defaults,
        /// reverts to the first codec when a needed license is missing, then refreshes the summary
        /// labels, resets size and framerate to current and re-lays out the row.
        /// </summary>
        private void cboCodec_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Recorded first so cboCodec_Leave and pictureBox1_Click can tell this change has been
            // handled.
            _codec = cboCodecText;

            GetCustomProfileData();

            // With the license flag set, isHw uses 300..20000 kbps and presets and quality are
            // shown as not set.
            if (isHw)
            {
                if (_averAllowed)
                {
                    if (numMaxBitrate.Value < 300)
                    {
                        numMaxBitrate.Value = 300;
                    }
                    if (numMaxBitrate.Value > 20000)
                    {
                        numMaxBitrate.Value = 20000;
                    }
                    numMaxBitrate.Maximum = 20000;
                    numMaxBitrate.Minimum2 = 300;


                    _preset = NotSet;
                    _quality = NotSet;
                    if (Utils.IsGopSupported)
                    {
                        if (_gopsec < 0 && !SavedGOPIsValid)
                            _gopsec = -1;
                        if (string.IsNullOrEmpty(_keyint) && SavedGOPIsValid)
                            _keyint = _gopsec.ToString();
                    }
                }
                else
                {
                    // Without the license, a prompt appears only for a user-made change, then the
                    // first codec is selected. isInteractive is cleared meanwhile because setting
                    // SelectedIndex re-enters this handler, and the nested run must not prompt
                    // again.
                    var wasInteractive = isInteractive;
                    if (isInteractive)
                    {
                        isInteractive = false;
                        if (isHw)
                        {
                            PromptLicenseOfferForAvermedia();
                        }
                        else if (isQS)
                        {
                            PromptLicenseOffer("libh264qsext");
                        }
                    }
                    cboCodec.SelectedIndex = 0;
                    isInteractive = wasInteractive;
                }
            }
            else
            {
                // The same license rule for the other licensed codecs; resetCodecSelection
                // re-selects the first codec and restores isInteractive from Visible.
                if (isQS2 && !_qsAllowed)
                {
                    if (isInteractive)
                    {
                        isInteractive = false;
                        PromptLicenseOffer("libh264qsext");
                    }
                    resetCodecSelection();
                }
                else if (isVCE2 && !_vceAllowed)
                {
                    if (isInteractive)
                    {
                        isInteractive = false;
                        PromptLicenseOffer("libh264vceext");
                    }
                    resetCodecSelection();
                }
                else if (isNV2 && !_nvAllowed)
                {
                    if (isInteractive)
                    {
                        isInteractive = false;
                        PromptLicenseOffer("libh264nvext");
                    }
                    resetCodecSelection();
                }
                else
                {
                    // A user-made switch resets the keyframe interval: "4" for AV1 and the QS
                    // variants, otherwise the defaults' value.
                    if (isInteractive)
                        _keyint = isAV1 || isQS || isQS2 || isQS2Hevc ? "4" : ChannelDefaults2.KeyInt;

                    // Other codecs use DefaultMinBitrate..DefaultMaxBitrate.
                    if (numMaxBitrate.Value < DefaultMinBitrate)
                    {
                        numMaxBitrate.Value = DefaultMinBitrate;
                    }
                    if (numMaxBitrate.Value > DefaultMaxBitrate)
                    {
                        numMaxBitrate.Value = DefaultMaxBitrate;
                    }
                    numMaxBitrate.Maximum = DefaultMaxBitrate;
                    // CBR modes floor the spinner at DefaultMinBitrate; VBR lets it go one
                    // Increment lower, e.g. 200 - 50 = 150 with the designer's increment, into the
                    // range shown as NotSet.
                    if (Regex.IsMatch(_cbrmode, "[12]"))
                    {
                        numMaxBitrate.Minimum2 = DefaultMinBitrate;
                        numMaxBitrate.Value = Math.Max(numMaxBitrate.Value, DefaultMinBitrate);
                    }
                    else
                    {
                        numMaxBitrate.Minimum2 = DefaultMinBitrate - numMaxBitrate.Increment;
                    }


                    // The channel's preset name, with commands cut off, goes through
                    // GetDefaultPreset, and on success the commands are put back; an empty or
                    // NotSet result falls back to the defaults' merged presets and commands.
                    _preset = Channel.Preset;
                    var defaults = ChannelDefaults.Clone();

                    int index = _preset.IndexOf("&");
                    bool hasCodecCommands = index > -1;
                    _preset = hasCodecCommands ? _preset.Remove(index) : _preset;
                    if (GetDefaultPreset(ref _preset, defaults))
                    {
                        if (hasCodecCommands)
                            _preset = string.Format("{0}{1}", _preset, Channel.Preset.Substring(index));
                    }

                    if (string.IsNullOrEmpty(_preset) || Regex.IsMatch(_preset, NotSet, RegexOptions.IgnoreCase))
                    {
                        _preset = CombinePresetsAndCommandsFiles(defaults);
                    }
                    // If the channel was saved with another codec its commands are dropped; when
                    // no commands remain, the custom preset stored for this codec index is
                    // appended, e.g. "veryfast" plus "&opts" gives "veryfast&opts".
                    if (cboCodec.SelectedIndex != -1)
                    {
                        if (Channel.VCodec != ((KeyValuePair<string, string>)cboCodec.Items[cboCodec.SelectedIndex]).Key)
                            _preset = _preset.IndexOf("&") > -1 ? _preset.Remove(_preset.IndexOf("&")) : _preset;
                        var parts = _preset.Split(new char[] { '&' }, 2, StringSplitOptions.None);
                        if (parts.Length < 2 || (parts.Length == 2 && string.IsNullOrEmpty(parts[1])))
                        {
                            if (!string.IsNullOrEmpty(_customPreset[cboCodec.SelectedIndex]))
                            {
                                var temp = _customPreset[cboCodec.SelectedIndex].Trim().TrimStart(new char[] { '&' });
                                _preset = string.Concat(_preset, temp.Length > 0 ? "&" : "", temp);
                            }
                        }
                    }


                    // Quality is not shown for these codecs, and the buffer is reset to bitrate
                    // times the multiplier.
                    _quality = NotSet;
                    _bufferVal = numMaxBitrate.Value * MaxBitrateToBufferSizeMultiplier;
                }
            }


            if (numMaxBitrate.Value < DefaultMinBitrate)
            {
                _bufferVal = 0;
                lblNVBuffer.Text = NotSet;
            }
            else
            {
                lblNVBuffer.Text = _bufferVal.ToString("0");
            }

            if (_preset.IndexOf("&") > -1)
            {
                lblNVPreset.Text = _preset.Remove(_preset.IndexOf("&"));
                var parts = _preset.Split(new char[] { '&' }, 2, StringSplitOptions.None);
                // Extras count as present only when text follows the first '&', so "veryfast&"
                // shows the no-data text.
                lblNVExtra.Text = parts.Length == 2 && !string.IsNullOrEmpty(parts[1]) ? GetLocalizedText("lblNVExtra_WithData") : GetLocalizedText("lblNVExtra_NoData");
            }
            else
            {
                lblNVPreset.Text = _preset;
                lblNVExtra.Text = GetLocalizedText("lblNVExtra_NoData");
            }


            lblNVKeyint.Text = !string.IsNullOrEmpty(_keyint) && !IsDefaultKeyInt ? _keyint : "default";


            // Buffer and extra panels are hidden for isHw.
            pnlNExtra.Visible = pnlNBuffer.Visible = !isHw;

            // For these codecs the strict CBR, quality and preset panels are hidden, and the mode
            // combo is enabled only when the host allows VBR for them.
            var autoManaged = isHw || isAV1 || isAV1NV || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD || isNV2 || isNVHevc;

            pnlStrictCBR.Visible = pnlNQuality.Visible = pnlNPreset.Visible = !autoManaged;
            lblNVQuality.Text = _quality;

            cboMode.Enabled = !autoManaged || Host.EnableVBRforHW;
            // A disabled mode combo writes CBR "1" into the channel when adding or when
            // IsCbrLockedForCodec reports the codec; the shown mode then comes from
            // ChannelDefaults2.
            if (!cboMode.Enabled && (isAdding || IsCbrLockedForCodec(vCodecKey)))
                Channel.CBR = "1";
            
            var mode = cboMode.Enabled ? Channel.CBR : ChannelDefaults2.CBR;
            var isCbr = !string.IsNullOrEmpty(mode) && (mode.Equals("1") || mode.Equals("2"));
            
            var vCodecText = isCbr ? "CBR" : "VBR";
            var modeChanged = cboMode.Text != vCodecText;
            if (modeChanged)
                cboMode.Text = vCodecText;

            // A codec switch resets the framerate and the size to current.
            _framerate = null;
            lblNVFPS.Text = "Current";

            _videoWidth = _videoHeight = 0;
            lblNVResolution.Text = "Current";

            // When the mode text did not change, no event fired above, so the mode handler runs
            // here; otherwise the assignment already ran it and only the layout is redone.
            if (!modeChanged)
                cboMode_SelectedIndexChanged(cboMode, null);
            else
                PositionVESTable();
        }

        /// <summary>
        /// Selecting index 0 re-enters cboCodec_SelectedIndexChanged while isInteractive is false;
        /// afterwards it is restored from Visible.
        /// </summary>
        void resetCodecSelection()
        {
            cboCodec.SelectedIndex = 0;
            isInteractive = Visible;
        }

        private void lblTestBW_Click(object sender, EventArgs e)
        {
            btnTestBW_Click(sender, e);
        }

        /// <summary>
        /// Opens the advanced encoding dialog seeded from the pending fields and reads its results
        /// back. Any unprocessed codec change is applied first, and the event args are cast to
        /// MouseEventArgs to place the dialog at the click point.
        /// </summary>
        void pictureBox1_Click(object sender, EventArgs e)
        {
            if (_codec != cboCodecText)
            {
                cboCodec_SelectedIndexChanged(null, null);
            }


            var pb = sender as PictureBox;
            var mea = (MouseEventArgs)e;

            var dlg = new VideoEncodingConfig();
            dlg.Location = pb.PointToScreen(mea.Location);
            FillPresetList(dlg.cboPreset);
            FillResolutionList(dlg.cboResolution);
            FillFpsList(dlg.cboFPS);
            FillAspectModeList(dlg.cboAspectMode);
            dlg.isAdvancedPreset = isAdvanced;
          
            // Owner-draw handlers stay on the preset combo while the dialog is open and are
            // removed after it closes, together with the dropdown warnings.
            using(new WaitCursor())
            {
                dlg.cboPreset.DrawMode = DrawMode.OwnerDrawFixed;
                dlg.cboPreset.DrawItem += PresetComboBox_DrawItem;
                dlg.cboPreset.DropDownClosed += PresetComboBox_DropDownClosed;
            }

            dlg.SetFps(_framerate);
            dlg.cboFPS.BeforeDropdown += cboResolutions_BeforeDropdown;

            // Recomputed from the pending size; index 0 selects current and -1 (not found) leaves
            // nothing selected.
            _resIndex = GetResolutionsIndex(_videoWidth, _videoHeight);
            
            dlg.cboResolution.SelectedIndex = _resIndex;
            dlg.cboResolution.BeforeDropdown += cboResolutions_BeforeDropdown;

            int index = 0;
            if (!string.IsNullOrEmpty(Channel.AspectMode))
            {
                if ((index = AspectModeList.FindIndex(i=> i.Key.Equals(Channel.AspectMode))) > -1)
                {
                    dlg.cboAspectMode.SelectedIndex = index;
                }
            }  

            dlg.numBuffer2.Maximum = dlg.numBuffer.Maximum = numMaxBitrate.Maximum;

            // With GOP support the dialog buffer starts at _bufferVal, capped at the spinner's
            // maximum, with whole steps of 10.
            if (Utils.IsGopSupported)
            {
                dlg.numBuffer.Value = _bufferVal > dlg.numBuffer.Maximum ? dlg.numBuffer.Maximum : _bufferVal;
                dlg.numBuffer.Increment = 10;
                dlg.numBuffer.DecimalPlaces = 0;
            }
 
            dlg.lblAdaptiveBitrate.Visible = dlg.cbAdaptiveBitrate.Visible = StaticClass.StreamBWAutoAdjust;
            // Codec category for the dialog: "1" isHw, "2" the AV1, QS2 and VCE2 family, "3" the
            // NV family, "0" the rest.
            dlg.codec = isHw ? "1" : (isAV1 || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD) ? "2" : isNV || isNVHevc || isAV1NV ? "3" : "0";
            dlg.quality = lblNVQuality.Text;
            dlg.preset = lblNVPreset.Text;
            dlg.buffer = lblNVBuffer.Text;
            dlg.abr = _adaptiveBr;
            dlg.cbr = lblVStrictCBR.Text.StartsWith("ON");
            dlg.twopass = _twopass;
            dlg.lookahead = _lookahead;
            dlg.spatialaq = _spatialaq;
            dlg.temporalaq = _temporalaq;
            dlg.bframes = _bframes;
            dlg.mode = cboMode.Text;
            dlg.keyint = lblNVKeyint.Text;

            // For codecs other than isHw and isQS, the extra params are the text after the first
            // '&'; for those two, known preset tokens of the channel and of the defaults are
            // removed from the parts and the rest rejoined with '&'.
            string[] param = _preset.Split(new string[] { "&" }, 2, StringSplitOptions.RemoveEmptyEntries);
            var defaults = ChannelDefaults2.Clone();
            if (isNV)
                defaults.Preset = "DEFAULT";
            if (!isHw && !isQS)
                dlg.param = param.Length > 1 ? param[1] : "";
            else
            {
                if (param.Length > 0)
                {
                    var temp = new List<string>(param);
                    if (isNV)
                    {
                        if (Channel.NVENCPresets.Length > 0)
                        {
                            foreach (var item in Channel.NVENCPresets)
                                temp.Remove(item);
                        }
                        if (defaults.NVENCPresets.Length > 0)
                        {
                            foreach (var item in defaults.NVENCPresets)
                                temp.Remove(item);
                        }
                    }
                    else
                    {
                        if (Channel.X264Presets.Length > 0)
                        {
                            foreach (var item in Channel.X264Presets)
                                temp.Remove(item);
                        }
                        if (defaults.X264Presets.Length > 0)
                        {
                            foreach (var item in defaults.X264Presets)
                                temp.Remove(item);
                        }
                    }

                    _preset = string.Join("&", temp.ToArray());
                }
                
                dlg.param = _preset;
            }
            
            GetCustomProfileData();

            // The custom preset stored for the selected codec index takes precedence over the
            // value derived above.
            if (dlg.param != _customPreset[cboCodec.SelectedIndex])
            {
                dlg.param = _customPreset[cboCodec.SelectedIndex];
            }

            // Reset defaults for the dialog: the buffer without "k", quality as 35 minus the
            // default (10 when unreadable), and the keyframe interval "4" for AV1 and QS, "2" for
            // an empty or default value, else the defaults' value.
            dlg.d_buffer = defaults.BufferSize.Replace("k", "");
            dlg.d_preset = GetDefaultPreset2(defaults);

            int qval;
            dlg.d_quality = int.TryParse(defaults.Quality, out qval) ? (35 - qval).ToString() : "10";

            dlg.d_keyint = isAV1 || isQS || isQS2 || isQS2Hevc ? "4" : string.IsNullOrEmpty(defaults.KeyInt) || defaults.KeyInt == "default" ? "2" : defaults.KeyInt;
            dlg.d_param = defaults.CodecCommands;
            byte ct;
            var cbr = false;
            var defaultMode = BitrateEncoding.CfrVbr;
            // A defined BitrateEncoding value in the default CBR is read as flags: the CrfCbr bit
            // selects the enum's alternate default mode and the StrictCbr bit sets the strict
            // default.
            if (byte.TryParse(defaults.CBR, out ct) && Enum.IsDefined(typeof(BitrateEncoding), ct))
            {
                var defaultEncoding = (BitrateEncoding)ct;
                if ((defaultEncoding & BitrateEncoding.CrfCbr) != 0)
                    defaultMode = BitrateEncoding.AverMedia;
                cbr = (defaultEncoding & BitrateEncoding.StrictCbr) != 0;
            }

            dlg.d_mode = defaultMode.ToString();
            dlg.d_cbr = cbr;

            // Published before ShowDialog so the callbacks and the dropdown handler can reach the
            // dialog while it is open.
            veconfig = dlg;

            if (isQS)
                dlg.AfterPositionElements = vec_AfterPositionElements;
            dlg.AfterInitFields = vec_AfterInitFields;
            if (isNV2)
                dlg.numBuffer.Enabled = dlg.numBuffer2.Enabled = StaticClass.EnableVbvBufferUIForNvenc;

            // Modal: everything below reads the user's final choices.
            dlg.ShowDialog(this);

            using(new WaitCursor())
            {
                dlg.cboPreset.DrawItem -= PresetComboBox_DrawItem;
                dlg.cboPreset.DropDownClosed -= PresetComboBox_DropDownClosed;
            }

            dlg.cboFPS.BeforeDropdown -= cboResolutions_BeforeDropdown;
            dlg.cboResolution.BeforeDropdown -= cboResolutions_BeforeDropdown;

            if (isQS)
                dlg.AfterPositionElements = null;
            dlg.AfterInitFields = null;

            if (!dlg.quality.Equals(lblNVQuality.Text))
            {
                _quality = lblNVQuality.Text = dlg.quality;
            }

            Channel.AspectMode = dlg.cboAspectMode.SelectedValue.ToString();

            // The preset is rebuilt as name&params with leading '&' trimmed from the params, and
            // isHw and isQS contribute no name: "veryfast" and "opts" give "veryfast&opts", and
            // empty params still leave a trailing '&'.
            var newPreset = string.Concat(isHw || isQS ? "" : dlg.preset, "&", dlg.param.Trim().TrimStart(new char[] { '&' }));
            if (!newPreset.Equals(_preset))
            {
                _preset = newPreset;
                lblNVPreset.Text = isHw || isQS ? "" : dlg.preset;
                lblNVExtra.Text = GetLocalizedText(string.IsNullOrEmpty(dlg.param) ? "lblNVExtra_NoData" : "lblNVExtra_WithData");
            }

            // The preset is written into Channel right away, before OK, and the params are stored
            // as this codec's custom preset.
            SplitPresetsAndCommandsFiles(_preset, Channel);

            GetCustomProfileData();
            _customPreset[cboCodec.SelectedIndex] = dlg.param;

            // Buffer and keyframe interval are re-read only when their text differs from the
            // labels. The buffer parses as an integer and is zeroed below DefaultMinBitrate; a
            // non-numeric keyframe text becomes "default", and for isHw a numeric one also sets
            // _gopsec.
            if ((!isHw && !dlg.buffer.Equals(lblNVBuffer.Text)) || !dlg.keyint.Equals(lblNVKeyint.Text))
            {
                decimal value = 0;
                if (!isHw)
                {
                    decimal.TryParse(dlg.buffer, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out value);
                    if (numMaxBitrate.Value < DefaultMinBitrate)
                    {
                        value = 0;
                        lblNVBuffer.Text = NotSet;
                    }
                    else
                    {
                        lblNVBuffer.Text = value.ToString();
                    }
                    _bufferVal = value;
                }
                if (!dlg.keyint.Equals(lblNVKeyint.Text))
                {
                    if (!decimal.TryParse(dlg.keyint, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out value))
                    {
                        if (isHw)
                        {
                            value = 10;
                        }
                        _keyint = lblNVKeyint.Text = "default";
                    }
                    else
                    {
                        _keyint = value.ToString();
                        lblNVKeyint.Text = value.ToString();
                        if (isHw)
                            _gopsec = value;
                    }
                }
            }

            lblVStrictCBR.Text = dlg.cbr ? "ON" : "OFF";
            lblVAdaptiveCBR.Text = dlg.abr ? "/ ON" : "/ OFF";
            // Mode code from the dialog: VBR is "0", strict "2", otherwise "1".
            _cbrmode = cboMode.Text.Equals("vbr", StringComparison.InvariantCultureIgnoreCase) ? "0" : (dlg.cbr ? "2" : "1");

            GetResolutionValues(dlg.cboResolution.SelectedIndex, out _videoWidth, out _videoHeight);
            lblNVResolution.Text = GetResolutionsText(_videoWidth, _videoHeight);

            _framerate = dlg.GetFps();
            lblNVFPS.Text = string.IsNullOrEmpty(_framerate) ? "Current" : _framerate;

            _adaptiveBr = dlg.abr;
            _twopass = dlg.twopass;
            _lookahead = dlg.lookahead;
            _spatialaq = dlg.spatialaq;
            _temporalaq = dlg.temporalaq;
            _bframes = dlg.bframes;

            // For category "0", isInteractive is cleared around PositionVESTable so it does not
            // force strict CBR over the dialog's choice.
            if (dlg.codec == "0")
            {
                var wasInteractive = isInteractive;
                isInteractive = false;
                PositionVESTable();
                isInteractive = wasInteractive;
            }

            dlg.Dispose();
        }

        /// <summary>
        /// Dialog callback: for isQS the preset combo is emptied and disabled.
        /// </summary>
        private void vec_AfterPositionElements()
        {
            if (veconfig == null || veconfig.IsDisposed)
                return;
            if (isQS)
            {
                veconfig.cboPreset.Enabled = false;
                veconfig.cboPreset.Text = "";
            }
        }

        /// <summary>
        /// Recomputes _cbrmode from the mode text and the strict label, sets the bitrate floor as
        /// cboCodec_SelectedIndexChanged does, and re-lays out the row. The strict panel shows only
        /// in CBR for codecs outside the AV1, QS2, VCE2 and NV2 families.
        /// </summary>
        private void cboMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cbo = sender as ComboBox;
            if (cbo == null)
                return;

            pnlStrictCBR.Visible = (cbo.Text.ToLower().Equals("cbr") && !isAV1 && !isAV1NV && !isQS2 && !isQS2Hevc && !isVCE2 && !isVceHevc && !isAV1AMD && !isNV2 && !isNVHevc);
            _cbrmode = cbo.Text.Equals("vbr", StringComparison.InvariantCultureIgnoreCase) ? "0" : (lblVStrictCBR.Text.Equals("on", StringComparison.InvariantCultureIgnoreCase) ? "2" : "1");

            if (Regex.IsMatch(_cbrmode, "[12]"))
            {
                numMaxBitrate.Minimum2 = DefaultMinBitrate;
                numMaxBitrate.Value = Math.Max(numMaxBitrate.Value, DefaultMinBitrate);
            }
            else
            {
                numMaxBitrate.Minimum2 = DefaultMinBitrate - numMaxBitrate.Increment;
            }

            PositionVESTable();
        }

        /// <summary>
        /// Re-lays out the summary panels after a mode or codec change; a user-made switch to CBR
        /// turns strict CBR on. Each case starts from ResetVESTable's layout and moves the panels
        /// after a hidden one left by its width, giving the freed space to the extra or resolution
        /// panel.
        /// </summary>
        private void PositionVESTable()
        {
            if (cboMode.Text.ToLower().Equals("cbr") && isInteractive)
            {
                _cbrmode = "2";
                lblVStrictCBR.Text = "ON";
            }


            if (!pnlNPreset.Visible && !pnlStrictCBR.Visible && pnlNBuffer .Visible) // no preset, no strictcbr but has buffer
            {
                ResetVESTable();

                float diff = pnlStrictCBR.Width - x1f;
                pnlNQuality.Left = (int)Math.Round(pnlNQuality.Left - diff);
                pnlNMaxKeyint.Left = (int)Math.Round(pnlNMaxKeyint.Left - diff);
               
                diff += pnlNPreset.Width;
                pnlNBuffer.Left = (int)Math.Round(pnlNBuffer.Left - diff);
                pnlNFPS.Left = (int)Math.Round(pnlNFPS.Left - diff);
                pnlNResolution.Left = (int)Math.Round(pnlNResolution.Left - diff);
                
                pnlNExtra.Left = (int)Math.Round(pnlNExtra.Left - diff);
                pnlNExtra.Width = (int)Math.Round(pnlNExtra.Width + diff);
            }
            else if (!pnlNPreset.Visible) // no preset
            {
                ResetVESTable();

                float diff = pnlNMaxKeyint.Left - pnlStrictCBR.Left - x2f;
                pnlNMaxKeyint.Left = (int)Math.Round(pnlNMaxKeyint.Left - diff);

                diff += pnlNPreset.Width + pnlNBuffer.Width;
                pnlNFPS.Left = (int)Math.Round(pnlNFPS.Left - diff);
                pnlNResolution.Left = (int)Math.Round(pnlNResolution.Left - diff);

                diff += pnlNExtra.Width;
                pnlNResolution.Width = (int)Math.Round(pnlNResolution.Width + diff);
            }
            else if (!pnlStrictCBR.Visible) // no strictcbr
            {
                ResetVESTable();

                // At a DPI scale of 1 with the designer sizes: strict at 5 and 57 wide puts
                // quality at 61, so diff = 61 - 5 - 2 = 54, quality moves to 7 and the extra panel
                // grows by 54.
                float diff = pnlNQuality.Left - pnlStrictCBR.Left - x2f;
                pnlNQuality.Left = (int)Math.Round(pnlNQuality.Left - diff);
                pnlNPreset.Left = (int)Math.Round(pnlNPreset.Left - diff);
                pnlNMaxKeyint.Left = (int)Math.Round(pnlNMaxKeyint.Left - diff);
                pnlNBuffer.Left = (int)Math.Round(pnlNBuffer.Left - diff);
                pnlNFPS.Left = (int)Math.Round(pnlNFPS.Left - diff);
                pnlNResolution.Left = (int)Math.Round(pnlNResolution.Left - diff);

                pnlNExtra.Left = (int)Math.Round(pnlNExtra.Left - diff);
                pnlNExtra.Width = (int)Math.Round(pnlNExtra.Width + diff);
            }
            else
            {
                ResetVESTable();
            }

            OnAfterPositionVesTable();
        }

        /// <summary>
        /// Stretches the last visible panel so its right edge overlaps the configure panel by one
        /// pixel, like the overlap between all chained panels, then shows quality only in VBR,
        /// whatever was set earlier.
        /// </summary>
        private void OnAfterPositionVesTable()
        {
            if (pnlNResolution.Visible)
            {
                var diff = (int)(pnlNResolution.Right - pnlNConfigure.Left - x1f);
                if (diff != 0)
                    pnlNResolution.Width -= diff;
            }
            if (pnlNExtra.Visible)
                pnlNExtra.Width += pnlNConfigure.Left - pnlNExtra.Right + 1;

            pnlNQuality.Visible = _cbrmode == "0";
        }

        /// <summary>
        /// Baseline layout: fixed widths scaled by DPI, each panel placed at the previous panel's
        /// right edge minus one scaled pixel so the borders overlap. Mode "2" gets the wide strict
        /// panel with the adaptive label and a keyframe panel of 60 instead of 90.
        /// </summary>
        void ResetVESTable()
        {
            // Every mode except "0" (VBR) is CBR.
            var isCbr = _cbrmode != "0";
            var isAdaptiveCbr = _cbrmode == "2";

            pnlNExtra.Width = (int)(64 * x1f);
            pnlNMaxKeyint.Width = (int)((isAdaptiveCbr ? 60 : 90) * x1f);
            pnlNFPS.Width = (int)(57 * x1f);
            pnlNResolution.Width = (int)(68 * x1f);

            pnlNQuality.Left = (int)Math.Round(pnlStrictCBR.Right - x1f);

            if (isAdaptiveCbr)
            {
                pnlStrictCBR.Width = (int)Math.Round(110 * Utils.DpiScaleX);
                lblStrictCBR.Text = "Strict / Adaptive CBR";
                lblVAdaptiveCBR.Visible = true;
            }
            else
            {
                pnlStrictCBR.Width = (int)Math.Round(57 * Utils.DpiScaleX);
                lblStrictCBR.Text = "Strict CBR";
                lblVAdaptiveCBR.Visible = false;
            }

            // CBR on codecs other than isHw puts the keyframe panel right after strict CBR, in
            // quality's place; otherwise it follows quality, and VBR on the AV1, QS2, VCE2 and NV2
            // families moves it left by quality's width.
            if (isCbr && !isHw)
                pnlNMaxKeyint.Left = (int)Math.Round(pnlStrictCBR.Right - x1f);
            else
            {
                pnlNMaxKeyint.Left = (int)Math.Round(pnlNQuality.Right - x1f);

                if (!isCbr && (isAV1 || isAV1NV || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD || isNV2 || isNVHevc))
                {
                    pnlNMaxKeyint.Left = (int)Math.Round(pnlNMaxKeyint.Left - pnlNQuality.Width - x1f);
                }
            }
            

            pnlNPreset.Left = (int)Math.Round(pnlNMaxKeyint.Right - x1f);
            pnlNBuffer.Left = (int)Math.Round(pnlNPreset.Right - x1f);
            pnlNFPS.Left = (int)Math.Round(pnlNBuffer.Right - x1f);
            pnlNResolution.Left = (int)Math.Round(pnlNFPS.Right - x1f);


            pnlNExtra.Left = (int)Math.Round(pnlNResolution.Right - x1f);
            // In those same cases the extra panel stretches to the configure panel's left edge.
            if ((isCbr && !isHw) || (!isCbr && (isAV1 || isAV1NV || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD || isNV2 || isNVHevc)))
            {
                pnlNExtra.Width += pnlNConfigure.Left - pnlNExtra.Right;
            }
        }

        /// <summary>
        /// Case-insensitive, so "Default" also counts.
        /// </summary>
        bool IsDefaultKeyInt
        {
            get
            {
                return _keyint.Equals("default", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Side effect: stores the parsed gopsec in _gopsec, 0 when unparsable. Valid means above 0
        /// and at most 20: "2.5" passes, "0" and "25" fail.
        /// </summary>
        bool SavedGOPIsValid
        {
            get
            {
                var gopOk = decimal.TryParse(Channel.GetRtmpConfig("gopsec"), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out _gopsec);
                return gopOk && _gopsec > 0 && _gopsec <= 20;
            }
        }

        /// <summary>
        /// These five handlers swap the bandwidth label's background between the pressed, hover and
        /// normal images.
        /// </summary>
        void lbl_MouseDown(object sender, MouseEventArgs e)
        {
            var lbl = sender as Label;
            // A disabled label keeps its current image.
            if (!lbl.Enabled)
                return;

            lbl.BackgroundImage = CustomRTMP.Properties.Resources.button_bg_down;
        }

        void lbl_MouseHover(object sender, EventArgs e)
        {
            var lbl = sender as Label;
            if (!lbl.Enabled)
                return;

            lbl.BackgroundImage = CustomRTMP.Properties.Resources.button_bg_hover;
        }

        void lbl_MouseLeave(object sender, EventArgs e)
        {
            var lbl = sender as Label;
            if (!lbl.Enabled)
                return;

            lbl.BackgroundImage = CustomRTMP.Properties.Resources.button_bg;
        }

        void lbl_MouseUp(object sender, MouseEventArgs e)
        {
            var lbl = sender as Label;
            if (!lbl.Enabled)
                return;

            lbl.BackgroundImage = CustomRTMP.Properties.Resources.button_bg_hover;
        }

        void lbl_Leave(object sender, EventArgs e)
        {
            var lbl = sender as Label;
            if (!lbl.Enabled)
                return;

            lbl.BackgroundImage = CustomRTMP.Properties.Resources.button_bg;
        }

        /// <summary>
        /// A click with the value at exactly 50 jumps to DefaultMinBitrate; any other value below
        /// it is cleared to 0, which means not set.
        /// </summary>
        private void numMaxBitrate_Click(object sender, EventArgs e)
        {
            if (numMaxBitrate.Value == 50)
            {
                numMaxBitrate.Value = DefaultMinBitrate;
                return;
            }
            if (numMaxBitrate.Value < DefaultMinBitrate)
            {
                numMaxBitrate.Value = 0;
            }
        }

        /// <summary>
        /// Index 0 of the supported list counts as current, like a size not found, so both give
        /// "Current"; 1280 x 720 at a later index gives "1280 x 720".
        /// </summary>
        string GetResolutionsText(int width, int height)
        {
            var resolutions = GetSupportedResolutions(cboCodecText);
            var idx = resolutions.FindIndex(res => (res.Width == width && res.Height == height));

            if (idx <= 0)
                return "Current";
            else
                return string.Format("{0} x {1}", resolutions[idx].Width, resolutions[idx].Height);
        }

        /// <summary>
        /// -1 when the size is not in the list for the current codec.
        /// </summary>
        int GetResolutionsIndex(int width, int height)
        {
            var resolutions = GetSupportedResolutions(cboCodecText);
            return resolutions.FindIndex(res => (res.Width == width && res.Height == height));
        }

        /// <summary>
        /// Inverse of GetResolutionsIndex; index 0 or below gives 0 x 0, meaning current.
        /// </summary>
        void GetResolutionValues(int index, out int width, out int height)
        {
            if (index > 0)
            {
                var resolutions = GetSupportedResolutions(cboCodecText);
                width = resolutions[index].Width;
                height = resolutions[index].Height;
            }
            else
            {
                width = height = 0;
            }
        }

        /// <summary>
        /// Shows the host prompt titled with the core assembly title and empty text.
        /// </summary>
        protected void PromptLicenseOfferForCustomResolution()
        {
            Host.ShowPrompt(Utils.CoreAssemblyTitle, "");
        }

        /// <summary>
        /// Makes Save treat the audio bitrate combo as kbit and scale it by KbitDiv.
        /// </summary>
        protected override bool UseKbitAudioRate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// With AutoInput on, a sub-minimum value is displayed as NotSet in both the spinner and
        /// the buffer label.
        /// </summary>
        private void numMaxBitrate_BeforeUpdateEditText(object sender, NumericUpDownEx.BeforeUpdateEditTextEventArgs e)
        {
              if (e.Value < DefaultMinBitrate && numMaxBitrate.AutoInput)
                  e.NewText = lblNVBuffer.Text = NotSet;
          
        }

        /// <summary>
        /// Rounds typed input to the spinner's decimal places: with 0 places, 1500.6 becomes 1501.
        /// </summary>
        private void numMaxBitrate_Validated(object sender, EventArgs e)
        {
            var val = Math.Round(numMaxBitrate.Value, numMaxBitrate.DecimalPlaces);
            if (val != numMaxBitrate.Value)
                numMaxBitrate.Value = val;
        }

        protected override void OnBeforeFixChannelSettings(bool isEditing)
        {
            base.OnBeforeFixChannelSettings(isEditing);
        }

        /// <summary>
        /// When a channel exists and is not being edited, an empty CBR takes ChannelDefaults2's
        /// value.
        /// </summary>
        protected override void OnBeforeFixChannelSettings(bool isEditing, bool isAdding)
        {
            base.OnBeforeFixChannelSettings(isEditing, isAdding);
            if (Channel == null || isEditing)
                return;

            if (string.IsNullOrEmpty(Channel.CBR))
                Channel.CBR = ChannelDefaults2.CBR;
        }

        /// <summary>
        /// Dialog reset callback: restores the default extra params, ticks CBR, and sets both
        /// buffer fields to bitrate times the multiplier.
        /// </summary>
        void vec_AfterInitFields(bool reset)
        {
            if (reset && veconfig != null)
            {
                veconfig.txtExtra.Text = ChannelDefaults2.CodecCommands;
                veconfig.chkCBR.Checked = true;
                veconfig.numBuffer.Value = veconfig.numBuffer2.Value = numMaxBitrate.Value * MaxBitrateToBufferSizeMultiplier;
            }
        }


        decimal? _mixerFps;
        /// <summary>
        /// Read from the host's "framerate" property on first use and cached for the life of the
        /// form.
        /// </summary>
        protected decimal MixerFps
        {
            get
            {
                if (_mixerFps == null)
                {
                    _mixerFps = Convert.ToDecimal(Host.GetProperty("framerate"));
                }
                return _mixerFps.GetValueOrDefault();
            }
        }

        decimal? _mixerRes;
        /// <summary>
        /// Pixel count of the host's "resolution" property, cached on first use: "1920,1080" gives
        /// 2073600.
        /// </summary>
        internal decimal MixerRes
        {
            get
            {
                if (_mixerRes == null)
                {
                    var tmp = Host.GetProperty("resolution").Split(new char[] { ',' });
                    var width = Convert.ToDouble(tmp[0]);
                    var height = Convert.ToDouble(tmp[1]);
                    _mixerRes = (decimal)(width * height);
                }
                return _mixerRes.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Ticking without a subscription unticks the box and shows the offer; the untick re-enters
        /// this handler, which disables numStreamDelay. A permitted tick enables the box and
        /// focuses it.
        /// </summary>
        private void chkStreamDelay_CheckedChanged(object sender, EventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk != null)
            {
                if (chk.Checked && Host != null && Host.GetProperty("subscription:InternalServer") != "1" && Host.GetProperty("subscription:DelayServer") != "1")
                {
                    chk.Checked = false;
                    PromptLicenseOffer("DelayServer");
                    return;
                }

                numStreamDelay.Enabled = chk.Checked;
                if (chk.Checked)
                    numStreamDelay.Focus();
            }
        }

        /// <summary>
        /// Pending credentials: loaded from Channel in OnLoad or set by the credentials popup, and
        /// written to Channel by ChannelIsValid only while the checkbox is ticked.
        /// </summary>
        public string ChannelUsername { get; internal set; }

        // needed to be a property because of an xsplit bug: doesn't really save the username saved from ChannelProps.ApplyChannelNameCredentials
        public string ChannelPassword { get; internal set;  }

        /// <summary>
        /// Ticking opens the credentials popup, whose delegate stores the pair only when both parts
        /// are non-empty; anything but OK unticks the box, re-entering this handler with nothing to
        /// do. Unticking keeps the stored pair, but ChannelIsValid then writes nulls.
        /// </summary>
        private void chkSpecifyCredentials_CheckedChanged(object sender, EventArgs e)
        {
            var chk = sender as CheckBox;

            var success = false;
            if (chk.Checked)
            {
                success = false;
                CheckCredentialsDelegate function = (username, password) =>
                {
                    if (string.IsNullOrEmpty(username) == false && string.IsNullOrEmpty(password) == false)
                    {
                        ChannelUsername = username;
                        ChannelPassword = password;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                };

                using (var authPopup = new AuthPopup(this, function))
                {
                    // The popup stays above other windows when this form or the main window is
                    // top-most.
                    if (Win32.IsWindowTopMost(Handle) || StaticClass.KeepMainWindowAlwaysOnTop)
                        authPopup.TopMost = true;

                    var result = authPopup.ShowDialog(this);
                    if (result == DialogResult.OK)
                    {
                        success = true;
                    }
                }

                if (success == false)
                    chkSpecifyCredentials.Checked = false;
            }
        }

        internal void ShowError(IWin32Window owner, string message, string title)
        {
            frmMessageBox.Show(owner,message, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        #endregion

        /// <summary>
        /// Confirms through a message token with the escaped display name, deletes the channel
        /// through the host, then clicks Cancel so btnCancel_Click clears _changed and Channel and
        /// the form closes without the save prompt.
        /// </summary>
        private void btnDeleteChannel_Click(object sender, EventArgs e)
        {
            var result = frmMessageBox.Show(this, "REMOVE_OUTPUT_ENTRY", GetLocalizedText("titleDeleteChannel"), "value=" + Utils.SafeEscapeDataString(Channel.DisplayName), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (result == DialogResult.OK)
            {
                Host.DeleteChannel(Channel, true);
                btnCancel.PerformClick();
            }
        }

        /// <summary>
        /// Multitrack is available only while recording and with the shared-output flag; unticking
        /// recording clears it.
        /// </summary>
        private void chkRecordStream_CheckedChanged(object sender, EventArgs e)
        {
            var chk = (CheckBox)sender;
            if (chk.Checked)
            {
                chkMultitrack.Enabled = StaticClass.ShareOutputWithRecording;
            }
            else
            {
                chkMultitrack.Checked = false;
                chkMultitrack.Enabled = false;
            }
        }

        private void pbMultitrack_Click(object sender, EventArgs e)
        {
            toolTip1.Show(toolTip1.GetToolTip(pbMultitrack), pbMultitrack);
        }

        /// <summary>
        /// Asks the channel whether the combo's current value is the WHIP type.
        /// </summary>
        private bool isWhipSelectedServiceTypeInUI
        {
            get
            {
                return Channel.IsWhipServiceType (cboServiceType.SelectedValue);
            }
        }

        /// <summary>
        /// Binds the four types through a BindingSource: the upper-case key is displayed, and the
        /// lower-case value is what SelectedValue returns.
        /// </summary>
        private void fillServiceTypes()
        {
            var bs = new BindingSource()
            {
                DataSource = ServiceTypes
            };

            cboServiceType.DataSource = null;
            cboServiceType.BeginUpdate();
            cboServiceType.DisplayMember = "Key";
            cboServiceType.ValueMember = "Value";
            cboServiceType.DataSource = bs;
            cboServiceType.EndUpdate();
        }

        private Dictionary<string, string> serviceTypes;
        /// <summary>
        /// Built once; the values are the strings stored in Channel.ServiceType and compared
        /// throughout this class.
        /// </summary>
        private Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (serviceTypes == null)
                {
                    serviceTypes = new Dictionary<string, string>();
                    serviceTypes.Add("RTMP", "rtmp");
                    serviceTypes.Add("RTSP", "rtsp");
                    serviceTypes.Add("SRT", "srt");
                    serviceTypes.Add("WHIP", "whip");
                }
                return serviceTypes;
            }
        }

        private const string ValidRtmpUrlPattern = @"^(rtmp[ts]?)://[-A-Z0-9+&@#/%?=~_|$!:,.;]*[A-Z0-9+&@#/%=~_|$]";
        private const string ValidSrtUrlPattern = @"^srt://[-A-Z0-9+&@#/%?=~_|$!:,.;]*[A-Z0-9+&@#/%=~_|$]";
        private const string ValidHttpUrlPattern = @"^https?://[-A-Z0-9+&@#/%?=~_|$!:,.;]*[A-Z0-9+&@#/%=~_|$]";
        private const string ValidRtpUrlPattern = @"^rtp://[-A-Z0-9+&@#/%?=~_|$!:,.;]*[A-Z0-9+&@#/%=~_|$]";
        private const string ValidRtspUrlPattern = @"^rtsp://[-A-Za-z0-9+&@#/%?=~_|$!:,.;]*[A-Za-z0-9+&@#/%=~_|$]";
        /// <summary>
        /// Matches a passphrase, streamid or srt_streamid query parameter with a value, e.g.
        /// "?streamid=abc"; such URLs are masked in the URL box.
        /// </summary>
        private const string ServerUrlObfuscationPattern = @"[?&](passphrase|(srt_)?streamid)=[^&\s]+";

        /// <summary>
        /// Only rtmp, rtsp, srt and whip are accepted; whip passes with no check, and any other
        /// type, including null or empty, fails. The "rtmp" default applies only when the argument
        /// is omitted.
        /// </summary>
        private bool IsValidServerUrl(string url, string serviceType = "rtmp")
        {
            if (serviceType == "rtmp" && Regex.IsMatch(url, ValidRtmpUrlPattern, RegexOptions.IgnoreCase))
                return true;

            if (serviceType == "rtsp" && Regex.IsMatch(url, ValidRtspUrlPattern, RegexOptions.IgnoreCase))
                return true;

            if (serviceType == "whip")
            {
                //no validation is applied for this case
                return true;
            }

            return serviceType == "srt" && Regex.IsMatch(url, ValidSrtUrlPattern, RegexOptions.IgnoreCase);
        }

        public void ValidateServerUrl(ref string url, Channel channel)
        {
            if (ServiceTypes.ContainsValue(channel.ServiceType) == false)
            {
                if (IsValidServerUrl(url, channel.ServiceType) == false)
                    url = "";
            }
            else
            {
                if (channel.IsWhipServiceTypeNow)
                {
                    url = $"whip://{channel.ServerUrl}";
                }
                else if ("srt".Equals(channel.ServiceType) ||
                    "rtsp".Equals(channel.ServiceType))
                {
                    url = channel.ServerUrl;
                }
            }
        }

        /// <summary>
        /// The Opus check runs first; the two updates after it set the same credentials and
        /// bandwidth-test Enabled states and so decide their final values.
        /// </summary>
        private void cboServiceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkAudioCodecWithServiceType();
            updateDelayOptionState();
            updateOtherOptionsStates();
        }

        /// <summary>
        /// SRT clears and disables the stream name and credentials; the user agent, interleave
        /// option and bandwidth test are enabled only for RTMP, and interleave is unticked
        /// otherwise.
        /// </summary>
        void updateOtherOptionsStates()
        {
            var serviceType = cboServiceType.SelectedValue as string;
            var isSrt = serviceType == "srt";
            var isRtsp = isSrt == false && serviceType == "rtsp";
            var isRtmp = isSrt == false && isRtsp == false && serviceType == "rtmp";

            if (isSrt && chkSpecifyCredentials.Checked)
            {
                chkSpecifyCredentials.Checked = false;
            }
            if (isSrt)
                txtStreamName.Text = "";

            txtStreamName.Enabled = chkSpecifyCredentials.Enabled = !isSrt;

            cboFlashUserAgent.Enabled = isRtmp;

            if (isRtmp == false && rtmp1ch.Checked)
            {
                rtmp1ch.Checked = false;
            }

            rtmp1ch.Enabled = pnlBwTest.Enabled = lblTestBW.Enabled = isRtmp;
        }

        /// <summary>
        /// Stream delay is unticked and disabled for whip, srt and rtsp.
        /// </summary>
        void updateDelayOptionState()
        {
            var serviceType = cboServiceType.SelectedValue as string;
            var isWhipSrtOrRtsp = serviceType == "whip" || serviceType == "srt" || serviceType == "rtsp";
            if (isWhipSrtOrRtsp)
            {
                chkStreamDelay.Checked = false;
            }

            chkStreamDelay.Enabled = !isWhipSrtOrRtsp;
        }

        /// <summary>
        /// Acts only when the Opus state disagrees with the WHIP selection. Entering WHIP enables
        /// Opus, selects "libopus", disables and unticks recording and disables credentials and the
        /// bandwidth test; leaving it selects "libw7aac", re-enables those and ticks recording.
        /// Either way the list is rebuilt and the codec combo ends disabled.
        /// </summary>
        void checkAudioCodecWithServiceType()
        {
            var shouldUseOpus = isWhipSelectedServiceTypeInUI;
           
            if (OpusEnabled != shouldUseOpus)
            {
                OpusEnabled = isWhipSelectedServiceTypeInUI;
                pnlBwTest.Enabled =
                    lblTestBW.Enabled =
                    chkSpecifyCredentials.Enabled =
                    chkRecordStream.Enabled =
                    chkRecordStream.Checked = !OpusEnabled;

                resetAudioCodecList();

                cboAudioCodec.SelectedValue = OpusEnabled ? "libopus" : "libw7aac";

                DisableComboBox(cboAudioCodec);
            }
        }

        /// <summary>
        /// AudioCodecs is cleared before refilling, and the change handler is detached meanwhile so
        /// binding does not rebind the format list.
        /// </summary>
        void resetAudioCodecList()
        {
            AudioCodecs = null;
            cboAudioCodec.SelectedIndexChanged -= cboAudioCodec_SelectedIndexChanged;
            FillAudioCodecList(cboAudioCodec);
            cboAudioCodec.SelectedIndexChanged += cboAudioCodec_SelectedIndexChanged;
        }

        /// <summary>
        /// Drops owner drawing and its handlers before disabling the combo.
        /// </summary>
        void DisableComboBox(ComboBox comboBox)
        {
            comboBox.DrawMode = DrawMode.Normal;
            comboBox.DrawItem -= PresetComboBox_DrawItem;
            comboBox.DropDownClosed -= PresetComboBox_DropDownClosed;
           
            comboBox.Enabled = false;
        }

        /// <summary>
        /// The stream name is readable only while the box has focus.
        /// </summary>
        private void txtStreamName_Enter(object sender, EventArgs e)
        {
            txtStreamName.PasswordChar = '\0';
        }

        private void txtStreamName_Leave(object sender, EventArgs e)
        {
            txtStreamName.PasswordChar = '*';
        }

        /// <summary>
        /// Shows a masked URL while it is being edited.
        /// </summary>
        private void txtRtmpUrl_Enter(object sender, EventArgs e)
        {
            if (txtRtmpUrl.PasswordChar == '*')
            {
                txtRtmpUrl.PasswordChar = '\0';
            }
        }

        /// <summary>
        /// Masks the URL on leave when it carries a matching query parameter; it is unmasked only
        /// on entry, never here.
        /// </summary>
        private void txtRtmpUrl_Leave(object sender, EventArgs e)
        {
            string url = txtRtmpUrl.Text;

            if (Regex.IsMatch(url, ServerUrlObfuscationPattern, RegexOptions.IgnoreCase))
            {
                txtRtmpUrl.PasswordChar = '*';
            }
        }
        
        /// <summary>
        /// Detaches the handlers wired in the designer and constructor, disposes and clears the
        /// images of the three picture boxes, then disposes the components container before the
        /// base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            cboAudioFormat.SelectedIndexChanged -= cboAudioFormat_SelectedIndexChanged;
            btnOK.Click -= btnOK_Click;
            btnCancel.Click -= btnCancel_Click;
            txtName.TextChanged -= txtName_TextChanged;
            FormClosing -= frmChannelProps_FormClosing;
            cboAudioBitrate.SelectedIndexChanged -= cboAudioBitrate_SelectedIndexChanged;
            cboAudioCodec.BeforeDropdown -= cboAudioCodec_BeforeDropdown;
            numMaxBitrate.ValueChanged -= numMaxBitrate_ValueChanged;
            numMaxBitrate.BeforeUpdateEditText -= numMaxBitrate_BeforeUpdateEditText;
            numMaxBitrate.Validated -= numMaxBitrate_Validated;
            txtLink.TextChanged -= txtName_TextChanged;
            txtStreamName.TextChanged -= txtName_TextChanged;
            txtStreamName.Enter -= txtStreamName_Enter;
            txtStreamName.Leave -= txtStreamName_Leave;
            txtRtmpUrl.TextChanged -= txtName_TextChanged;
            txtRtmpUrl.Enter -= txtRtmpUrl_Enter;
            txtRtmpUrl.Leave -= txtRtmpUrl_Leave;
            txtDescription.TextChanged -= txtName_TextChanged;
            txtName.TextChanged -= txtName_TextChanged;
            cboCodec1.SelectedIndexChanged -= cboCodec_SelectedIndexChanged;
            chkStreamDelay.CheckedChanged -= chkStreamDelay_CheckedChanged;

            grpChannel.Paint -= PaintBorderlessGroupBox;
            grpVideoEncoding.Paint -= PaintBorderlessGroupBox;
            grpAudioEncoding.Paint -= PaintBorderlessGroupBox;
            grpNetworkConnection.Paint -= PaintBorderlessGroupBox;

            lblTestBW.Paint -= lblTestBW_Paint;
            pnlMainBorder.Paint -= pnlMainBorder_Paint;

            if (pbNetworkConnection.Image != null)
            {
                pbNetworkConnection.Image.Dispose();
                pbNetworkConnection.Image = null;
            }
            if (pbMultitrack.Image != null)
            {
                pbMultitrack.Image.Dispose();
                pbMultitrack.Image = null;
            }
            if (pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
                pictureBox1.Image = null;
            }
            
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomRtmpProps));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grpVideoEncoding = new System.Windows.Forms.GroupBox();
            this.pnlNFPS = new System.Windows.Forms.Panel();
            this.lblNVFPS = new System.Windows.Forms.Label();
            this.lblNFPS = new System.Windows.Forms.Label();
            this.cboMode = new System.Windows.Forms.ComboBox();
            this.pnlNConfigure = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlNExtra = new System.Windows.Forms.Panel();
            this.lblNVExtra = new System.Windows.Forms.Label();
            this.lblNExtra = new System.Windows.Forms.Label();
            this.pnlNBuffer = new System.Windows.Forms.Panel();
            this.lblNBuffer2 = new System.Windows.Forms.Label();
            this.lblNVBuffer = new System.Windows.Forms.Label();
            this.lblNBuffer1 = new System.Windows.Forms.Label();
            this.pnlNResolution = new System.Windows.Forms.Panel();
            this.lblNVResolution = new System.Windows.Forms.Label();
            this.lblNResolution = new System.Windows.Forms.Label();
            this.pnlNPreset = new System.Windows.Forms.Panel();
            this.lblNVPreset = new System.Windows.Forms.Label();
            this.lblNPreset = new System.Windows.Forms.Label();
            this.pnlNMaxKeyint = new System.Windows.Forms.Panel();
            this.lblNMaxKeyint2 = new System.Windows.Forms.Label();
            this.lblNVKeyint = new System.Windows.Forms.Label();
            this.lblNMaxKeyint1 = new System.Windows.Forms.Label();
            this.pnlNQuality = new System.Windows.Forms.Panel();
            this.lblNVQuality = new System.Windows.Forms.Label();
            this.lblNQuality = new System.Windows.Forms.Label();
            this.pnlStrictCBR = new System.Windows.Forms.Panel();
            this.lblVAdaptiveCBR = new System.Windows.Forms.Label();
            this.lblVStrictCBR = new System.Windows.Forms.Label();
            this.lblStrictCBR = new System.Windows.Forms.Label();
            this.lblQMode = new System.Windows.Forms.Label();
            this.lblVideoEncoding = new System.Windows.Forms.Label();
            this.txtBufferSize = new System.Windows.Forms.TextBox();
            this.numMaxBitrate = new XSplit.ControlLibrary.NumericUpDownEx2();
            this.lblNMaxBitrate = new System.Windows.Forms.Label();
            this.lblNCodec = new System.Windows.Forms.Label();
            this.cboCodec1 = new System.Windows.Forms.ComboBox();
            this.grpAudioEncoding = new System.Windows.Forms.GroupBox();
            this.lblAudioEncoding = new System.Windows.Forms.Label();
            this.cboAudioCodec = new XSplit.ControlLibrary.ComboBoxEx2();
            this.lblNACodec = new System.Windows.Forms.Label();
            this.cboAudioBitrate = new System.Windows.Forms.ComboBox();
            this.cboAudioFormat = new System.Windows.Forms.ComboBox();
            this.lblNAudioBitrate = new System.Windows.Forms.Label();
            this.lblNAudioFormat = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkRecordStream = new System.Windows.Forms.CheckBox();
            this.rtmp1ch = new System.Windows.Forms.CheckBox();
            this.grpChannel = new System.Windows.Forms.GroupBox();
            this.chkSpecifyCredentials = new System.Windows.Forms.CheckBox();
            this.lblChannel = new System.Windows.Forms.Label();
            this.pnlBwTest = new System.Windows.Forms.Panel();
            this.lblTestBW = new System.Windows.Forms.Label();
            this.cboFlashUserAgent = new System.Windows.Forms.ComboBox();
            this.lblNFlashUserAgent = new System.Windows.Forms.Label();
            this.lblNStreamName = new System.Windows.Forms.Label();
            this.lblNName = new System.Windows.Forms.Label();
            this.txtName = new XSplit.ControlLibrary.BorderlessTextField();
            this.lblNDescription = new System.Windows.Forms.Label();
            this.txtLink = new XSplit.ControlLibrary.BorderlessTextField();
            this.txtDescription = new XSplit.ControlLibrary.BorderlessTextField();
            this.lblNLink = new System.Windows.Forms.Label();
            this.lblNRtmpUrl = new System.Windows.Forms.Label();
            this.txtStreamName = new XSplit.ControlLibrary.BorderlessTextField();
            this.txtRtmpUrl = new XSplit.ControlLibrary.BorderlessTextField();
            this.lblNServiceType = new System.Windows.Forms.Label();
            this.cboServiceType = new System.Windows.Forms.ComboBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.pnlMainBorder = new System.Windows.Forms.Panel();
            this.grpNetworkConnection = new System.Windows.Forms.GroupBox();
            this.cboAdapter = new XSplit.ControlLibrary.ComboBoxEx2();
            this.lblAdapter = new System.Windows.Forms.Label();
            this.flpStreamDelay = new XSplit.ControlLibrary.FlowLayoutPanelEx();
            this.chkStreamDelay = new System.Windows.Forms.CheckBox();
            this.numStreamDelay = new XSplit.ControlLibrary.NumericUpDownEx2();
            this.lblStreamDelay = new System.Windows.Forms.Label();
            this.btnDeleteChannel = new System.Windows.Forms.Button();
            this.flpNetworkConnection = new System.Windows.Forms.FlowLayoutPanel();
            this.lblNetworkConnection = new System.Windows.Forms.Label();
            this.pbNetworkConnection = new System.Windows.Forms.PictureBox();
            this.flpMultitrack = new XSplit.ControlLibrary.FlowLayoutPanelEx();
            this.chkMultitrack = new System.Windows.Forms.CheckBox();
            this.pbMultitrack = new System.Windows.Forms.PictureBox();
            this.grpVideoEncoding.SuspendLayout();
            this.pnlNFPS.SuspendLayout();
            this.pnlNConfigure.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlNExtra.SuspendLayout();
            this.pnlNBuffer.SuspendLayout();
            this.pnlNResolution.SuspendLayout();
            this.pnlNPreset.SuspendLayout();
            this.pnlNMaxKeyint.SuspendLayout();
            this.pnlNQuality.SuspendLayout();
            this.pnlStrictCBR.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxBitrate)).BeginInit();
            this.grpAudioEncoding.SuspendLayout();
            this.grpChannel.SuspendLayout();
            this.pnlBwTest.SuspendLayout();
            this.pnlMainBorder.SuspendLayout();
            this.grpNetworkConnection.SuspendLayout();
            this.flpStreamDelay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStreamDelay)).BeginInit();
            this.flpNetworkConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbNetworkConnection)).BeginInit();
            this.flpMultitrack.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultitrack)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(459, 489);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(378, 489);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // grpVideoEncoding
            // 
            this.grpVideoEncoding.Controls.Add(this.pnlNFPS);
            this.grpVideoEncoding.Controls.Add(this.cboMode);
            this.grpVideoEncoding.Controls.Add(this.pnlNConfigure);
            this.grpVideoEncoding.Controls.Add(this.pnlNExtra);
            this.grpVideoEncoding.Controls.Add(this.pnlNBuffer);
            this.grpVideoEncoding.Controls.Add(this.pnlNResolution);
            this.grpVideoEncoding.Controls.Add(this.pnlNPreset);
            this.grpVideoEncoding.Controls.Add(this.pnlNMaxKeyint);
            this.grpVideoEncoding.Controls.Add(this.pnlNQuality);
            this.grpVideoEncoding.Controls.Add(this.pnlStrictCBR);
            this.grpVideoEncoding.Controls.Add(this.lblQMode);
            this.grpVideoEncoding.Controls.Add(this.lblVideoEncoding);
            this.grpVideoEncoding.Controls.Add(this.txtBufferSize);
            this.grpVideoEncoding.Controls.Add(this.numMaxBitrate);
            this.grpVideoEncoding.Controls.Add(this.lblNMaxBitrate);
            this.grpVideoEncoding.Controls.Add(this.lblNCodec);
            this.grpVideoEncoding.Controls.Add(this.cboCodec1);
            this.grpVideoEncoding.ForeColor = System.Drawing.Color.White;
            this.grpVideoEncoding.Location = new System.Drawing.Point(2, 191);
            this.grpVideoEncoding.Name = "grpVideoEncoding";
            this.grpVideoEncoding.Size = new System.Drawing.Size(520, 78);
            this.grpVideoEncoding.TabIndex = 1;
            this.grpVideoEncoding.TabStop = false;
            this.grpVideoEncoding.Text = "Video Encoding";
            // 
            // pnlNFPS
            // 
            this.pnlNFPS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNFPS.Controls.Add(this.lblNVFPS);
            this.pnlNFPS.Controls.Add(this.lblNFPS);
            this.pnlNFPS.Location = new System.Drawing.Point(305, 42);
            this.pnlNFPS.Name = "pnlNFPS";
            this.pnlNFPS.Size = new System.Drawing.Size(57, 29);
            this.pnlNFPS.TabIndex = 52;
            // 
            // lblNVFPS
            // 
            this.lblNVFPS.AutoSize = true;
            this.lblNVFPS.Location = new System.Drawing.Point(0, 13);
            this.lblNVFPS.Name = "lblNVFPS";
            this.lblNVFPS.Size = new System.Drawing.Size(19, 13);
            this.lblNVFPS.TabIndex = 1;
            this.lblNVFPS.Text = "30";
            // 
            // lblNFPS
            // 
            this.lblNFPS.AutoSize = true;
            this.lblNFPS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNFPS.Location = new System.Drawing.Point(0, 1);
            this.lblNFPS.Name = "lblNFPS";
            this.lblNFPS.Size = new System.Drawing.Size(57, 13);
            this.lblNFPS.TabIndex = 0;
            this.lblNFPS.Text = "Video FPS";
            // 
            // cboMode
            // 
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboMode.FormattingEnabled = true;
            this.cboMode.Items.AddRange(new object[] {
            "CBR",
            "VBR"});
            this.cboMode.Location = new System.Drawing.Point(425, 19);
            this.cboMode.Name = "cboMode";
            this.cboMode.Size = new System.Drawing.Size(89, 21);
            this.cboMode.TabIndex = 10;
            this.cboMode.SelectedIndexChanged += new System.EventHandler(this.cboMode_SelectedIndexChanged);
            // 
            // pnlNConfigure
            // 
            this.pnlNConfigure.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNConfigure.Controls.Add(this.pictureBox1);
            this.pnlNConfigure.Location = new System.Drawing.Point(491, 42);
            this.pnlNConfigure.Name = "pnlNConfigure";
            this.pnlNConfigure.Size = new System.Drawing.Size(24, 29);
            this.pnlNConfigure.TabIndex = 36;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::CustomRTMP.Properties.Resources.icon_settings;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(22, 27);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // pnlNExtra
            // 
            this.pnlNExtra.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNExtra.Controls.Add(this.lblNVExtra);
            this.pnlNExtra.Controls.Add(this.lblNExtra);
            this.pnlNExtra.Location = new System.Drawing.Point(428, 42);
            this.pnlNExtra.Name = "pnlNExtra";
            this.pnlNExtra.Size = new System.Drawing.Size(64, 29);
            this.pnlNExtra.TabIndex = 34;
            // 
            // lblNVExtra
            // 
            this.lblNVExtra.AutoSize = true;
            this.lblNVExtra.Location = new System.Drawing.Point(0, 13);
            this.lblNVExtra.Name = "lblNVExtra";
            this.lblNVExtra.Size = new System.Drawing.Size(50, 13);
            this.lblNVExtra.TabIndex = 1;
            this.lblNVExtra.Text = "with data";
            // 
            // lblNExtra
            // 
            this.lblNExtra.AutoSize = true;
            this.lblNExtra.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNExtra.Location = new System.Drawing.Point(0, 1);
            this.lblNExtra.Name = "lblNExtra";
            this.lblNExtra.Size = new System.Drawing.Size(64, 13);
            this.lblNExtra.TabIndex = 0;
            this.lblNExtra.Text = "Extra Param";
            // 
            // pnlNBuffer
            // 
            this.pnlNBuffer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNBuffer.Controls.Add(this.lblNBuffer2);
            this.pnlNBuffer.Controls.Add(this.lblNVBuffer);
            this.pnlNBuffer.Controls.Add(this.lblNBuffer1);
            this.pnlNBuffer.Location = new System.Drawing.Point(241, 42);
            this.pnlNBuffer.Name = "pnlNBuffer";
            this.pnlNBuffer.Size = new System.Drawing.Size(65, 29);
            this.pnlNBuffer.TabIndex = 33;
            // 
            // lblNBuffer2
            // 
            this.lblNBuffer2.AutoSize = true;
            this.lblNBuffer2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNBuffer2.Location = new System.Drawing.Point(0, 13);
            this.lblNBuffer2.Name = "lblNBuffer2";
            this.lblNBuffer2.Size = new System.Drawing.Size(30, 13);
            this.lblNBuffer2.TabIndex = 2;
            this.lblNBuffer2.Text = "(kbit)";
            // 
            // lblNVBuffer
            // 
            this.lblNVBuffer.AutoSize = true;
            this.lblNVBuffer.Location = new System.Drawing.Point(26, 13);
            this.lblNVBuffer.Name = "lblNVBuffer";
            this.lblNVBuffer.Size = new System.Drawing.Size(37, 13);
            this.lblNVBuffer.TabIndex = 1;
            this.lblNVBuffer.Text = "88888";
            // 
            // lblNBuffer1
            // 
            this.lblNBuffer1.AutoSize = true;
            this.lblNBuffer1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNBuffer1.Location = new System.Drawing.Point(0, 1);
            this.lblNBuffer1.Name = "lblNBuffer1";
            this.lblNBuffer1.Size = new System.Drawing.Size(59, 13);
            this.lblNBuffer1.TabIndex = 0;
            this.lblNBuffer1.Text = "VBV Buffer";
            // 
            // pnlNResolution
            // 
            this.pnlNResolution.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNResolution.Controls.Add(this.lblNVResolution);
            this.pnlNResolution.Controls.Add(this.lblNResolution);
            this.pnlNResolution.Location = new System.Drawing.Point(361, 42);
            this.pnlNResolution.Name = "pnlNResolution";
            this.pnlNResolution.Size = new System.Drawing.Size(68, 29);
            this.pnlNResolution.TabIndex = 38;
            // 
            // lblNVResolution
            // 
            this.lblNVResolution.AutoSize = true;
            this.lblNVResolution.Location = new System.Drawing.Point(0, 13);
            this.lblNVResolution.Name = "lblNVResolution";
            this.lblNVResolution.Size = new System.Drawing.Size(66, 13);
            this.lblNVResolution.TabIndex = 1;
            this.lblNVResolution.Text = "1920 x 1080";
            // 
            // lblNResolution
            // 
            this.lblNResolution.AutoSize = true;
            this.lblNResolution.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNResolution.Location = new System.Drawing.Point(0, 1);
            this.lblNResolution.Name = "lblNResolution";
            this.lblNResolution.Size = new System.Drawing.Size(57, 13);
            this.lblNResolution.TabIndex = 0;
            this.lblNResolution.Text = "Video Size";
            // 
            // pnlNPreset
            // 
            this.pnlNPreset.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNPreset.Controls.Add(this.lblNVPreset);
            this.pnlNPreset.Controls.Add(this.lblNPreset);
            this.pnlNPreset.Location = new System.Drawing.Point(190, 42);
            this.pnlNPreset.Name = "pnlNPreset";
            this.pnlNPreset.Size = new System.Drawing.Size(52, 29);
            this.pnlNPreset.TabIndex = 32;
            // 
            // lblNVPreset
            // 
            this.lblNVPreset.AutoSize = true;
            this.lblNVPreset.ForeColor = System.Drawing.Color.White;
            this.lblNVPreset.Location = new System.Drawing.Point(1, 13);
            this.lblNVPreset.Name = "lblNVPreset";
            this.lblNVPreset.Size = new System.Drawing.Size(50, 13);
            this.lblNVPreset.TabIndex = 1;
            this.lblNVPreset.Text = "superfast";
            // 
            // lblNPreset
            // 
            this.lblNPreset.AutoSize = true;
            this.lblNPreset.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNPreset.Location = new System.Drawing.Point(0, 1);
            this.lblNPreset.Name = "lblNPreset";
            this.lblNPreset.Size = new System.Drawing.Size(37, 13);
            this.lblNPreset.TabIndex = 0;
            this.lblNPreset.Text = "Preset";
            // 
            // pnlNMaxKeyint
            // 
            this.pnlNMaxKeyint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNMaxKeyint.Controls.Add(this.lblNMaxKeyint2);
            this.pnlNMaxKeyint.Controls.Add(this.lblNVKeyint);
            this.pnlNMaxKeyint.Controls.Add(this.lblNMaxKeyint1);
            this.pnlNMaxKeyint.Location = new System.Drawing.Point(101, 42);
            this.pnlNMaxKeyint.Name = "pnlNMaxKeyint";
            this.pnlNMaxKeyint.Size = new System.Drawing.Size(90, 29);
            this.pnlNMaxKeyint.TabIndex = 31;
            // 
            // lblNMaxKeyint2
            // 
            this.lblNMaxKeyint2.AutoSize = true;
            this.lblNMaxKeyint2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNMaxKeyint2.Location = new System.Drawing.Point(0, 13);
            this.lblNMaxKeyint2.Name = "lblNMaxKeyint2";
            this.lblNMaxKeyint2.Size = new System.Drawing.Size(35, 13);
            this.lblNMaxKeyint2.TabIndex = 2;
            this.lblNMaxKeyint2.Text = "(secs)";
            // 
            // lblNVKeyint
            // 
            this.lblNVKeyint.AutoSize = true;
            this.lblNVKeyint.Location = new System.Drawing.Point(32, 13);
            this.lblNVKeyint.Name = "lblNVKeyint";
            this.lblNVKeyint.Size = new System.Drawing.Size(19, 13);
            this.lblNVKeyint.TabIndex = 1;
            this.lblNVKeyint.Text = "10";
            // 
            // lblNMaxKeyint1
            // 
            this.lblNMaxKeyint1.AutoSize = true;
            this.lblNMaxKeyint1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNMaxKeyint1.Location = new System.Drawing.Point(0, 1);
            this.lblNMaxKeyint1.Name = "lblNMaxKeyint1";
            this.lblNMaxKeyint1.Size = new System.Drawing.Size(56, 13);
            this.lblNMaxKeyint1.TabIndex = 0;
            this.lblNMaxKeyint1.Text = "Keyframes";
            // 
            // pnlNQuality
            // 
            this.pnlNQuality.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNQuality.Controls.Add(this.lblNVQuality);
            this.pnlNQuality.Controls.Add(this.lblNQuality);
            this.pnlNQuality.Location = new System.Drawing.Point(61, 42);
            this.pnlNQuality.Name = "pnlNQuality";
            this.pnlNQuality.Size = new System.Drawing.Size(41, 29);
            this.pnlNQuality.TabIndex = 30;
            // 
            // lblNVQuality
            // 
            this.lblNVQuality.AutoSize = true;
            this.lblNVQuality.Location = new System.Drawing.Point(0, 13);
            this.lblNVQuality.Name = "lblNVQuality";
            this.lblNVQuality.Size = new System.Drawing.Size(19, 13);
            this.lblNVQuality.TabIndex = 1;
            this.lblNVQuality.Text = "10";
            // 
            // lblNQuality
            // 
            this.lblNQuality.AutoSize = true;
            this.lblNQuality.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblNQuality.Location = new System.Drawing.Point(0, 1);
            this.lblNQuality.Name = "lblNQuality";
            this.lblNQuality.Size = new System.Drawing.Size(39, 13);
            this.lblNQuality.TabIndex = 0;
            this.lblNQuality.Text = "Quality";
            // 
            // pnlStrictCBR
            // 
            this.pnlStrictCBR.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlStrictCBR.Controls.Add(this.lblVAdaptiveCBR);
            this.pnlStrictCBR.Controls.Add(this.lblVStrictCBR);
            this.pnlStrictCBR.Controls.Add(this.lblStrictCBR);
            this.pnlStrictCBR.Location = new System.Drawing.Point(5, 42);
            this.pnlStrictCBR.Name = "pnlStrictCBR";
            this.pnlStrictCBR.Size = new System.Drawing.Size(57, 29);
            this.pnlStrictCBR.TabIndex = 29;
            // 
            // lblVAdaptiveCBR
            // 
            this.lblVAdaptiveCBR.AutoSize = true;
            this.lblVAdaptiveCBR.BackColor = System.Drawing.Color.Transparent;
            this.lblVAdaptiveCBR.ForeColor = System.Drawing.Color.White;
            this.lblVAdaptiveCBR.Location = new System.Drawing.Point(20, 13);
            this.lblVAdaptiveCBR.Name = "lblVAdaptiveCBR";
            this.lblVAdaptiveCBR.Size = new System.Drawing.Size(31, 13);
            this.lblVAdaptiveCBR.TabIndex = 2;
            this.lblVAdaptiveCBR.Text = "/ ON";
            // 
            // lblVStrictCBR
            // 
            this.lblVStrictCBR.AutoSize = true;
            this.lblVStrictCBR.Location = new System.Drawing.Point(1, 13);
            this.lblVStrictCBR.Name = "lblVStrictCBR";
            this.lblVStrictCBR.Size = new System.Drawing.Size(23, 13);
            this.lblVStrictCBR.TabIndex = 1;
            this.lblVStrictCBR.Text = "ON";
            // 
            // lblStrictCBR
            // 
            this.lblStrictCBR.AutoSize = true;
            this.lblStrictCBR.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(118)))), ((int)(((byte)(118)))));
            this.lblStrictCBR.Location = new System.Drawing.Point(0, 1);
            this.lblStrictCBR.Name = "lblStrictCBR";
            this.lblStrictCBR.Size = new System.Drawing.Size(56, 13);
            this.lblStrictCBR.TabIndex = 0;
            this.lblStrictCBR.Text = "Strict CBR";
            // 
            // lblQMode
            // 
            this.lblQMode.BackColor = System.Drawing.Color.Black;
            this.lblQMode.Location = new System.Drawing.Point(377, 19);
            this.lblQMode.Name = "lblQMode";
            this.lblQMode.Size = new System.Drawing.Size(48, 21);
            this.lblQMode.TabIndex = 28;
            this.lblQMode.Text = "Mode";
            this.lblQMode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblVideoEncoding
            // 
            this.lblVideoEncoding.AutoSize = true;
            this.lblVideoEncoding.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.lblVideoEncoding.Location = new System.Drawing.Point(6, 0);
            this.lblVideoEncoding.Name = "lblVideoEncoding";
            this.lblVideoEncoding.Size = new System.Drawing.Size(82, 13);
            this.lblVideoEncoding.TabIndex = 23;
            this.lblVideoEncoding.Text = "Video Encoding";
            // 
            // txtBufferSize
            // 
            this.txtBufferSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBufferSize.Enabled = false;
            this.txtBufferSize.Location = new System.Drawing.Point(556, 89);
            this.txtBufferSize.Name = "txtBufferSize";
            this.txtBufferSize.Size = new System.Drawing.Size(75, 20);
            this.txtBufferSize.TabIndex = 27;
            this.txtBufferSize.TabStop = false;
            this.txtBufferSize.Text = "Not Set";
            this.txtBufferSize.Visible = false;
            // 
            // numMaxBitrate
            // 
            this.numMaxBitrate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numMaxBitrate.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numMaxBitrate.Location = new System.Drawing.Point(302, 19);
            this.numMaxBitrate.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            0});
            this.numMaxBitrate.Minimum2 = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.numMaxBitrate.Name = "numMaxBitrate";
            this.numMaxBitrate.Size = new System.Drawing.Size(72, 20);
            this.numMaxBitrate.TabIndex = 9;
            this.numMaxBitrate.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numMaxBitrate.BeforeUpdateEditText += new XSplit.ControlLibrary.NumericUpDownEx.BeforeUpdateEditTextHandler(this.numMaxBitrate_BeforeUpdateEditText);
            this.numMaxBitrate.ValueChanged += new System.EventHandler(this.numMaxBitrate_ValueChanged);
            this.numMaxBitrate.Validated += new System.EventHandler(this.numMaxBitrate_Validated);
            this.numMaxBitrate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numMaxBitrate_KeyUp);
            this.numMaxBitrate.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.numMaxBitrate_MouseWheel);
            this.numMaxBitrate.Click += new System.EventHandler(this.numMaxBitrate_Click);
            // 
            // lblNMaxBitrate
            // 
            this.lblNMaxBitrate.BackColor = System.Drawing.Color.Black;
            this.lblNMaxBitrate.Location = new System.Drawing.Point(208, 19);
            this.lblNMaxBitrate.Name = "lblNMaxBitrate";
            this.lblNMaxBitrate.Size = new System.Drawing.Size(95, 21);
            this.lblNMaxBitrate.TabIndex = 6;
            this.lblNMaxBitrate.Text = "Bitrate (kbps)";
            this.lblNMaxBitrate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNCodec
            // 
            this.lblNCodec.BackColor = System.Drawing.Color.Black;
            this.lblNCodec.Location = new System.Drawing.Point(5, 19);
            this.lblNCodec.Name = "lblNCodec";
            this.lblNCodec.Size = new System.Drawing.Size(48, 21);
            this.lblNCodec.TabIndex = 2;
            this.lblNCodec.Text = "Codec";
            this.lblNCodec.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cboCodec1
            // 
            this.cboCodec1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCodec1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboCodec1.FormattingEnabled = true;
            this.cboCodec1.Location = new System.Drawing.Point(52, 19);
            this.cboCodec1.Name = "cboCodec1";
            this.cboCodec1.Size = new System.Drawing.Size(154, 21);
            this.cboCodec1.TabIndex = 8;
            this.cboCodec1.SelectedIndexChanged += new System.EventHandler(this.cboCodec_SelectedIndexChanged);
            this.cboCodec1.Leave += new System.EventHandler(this.cboCodec_Leave);
            // 
            // grpAudioEncoding
            // 
            this.grpAudioEncoding.Controls.Add(this.lblAudioEncoding);
            this.grpAudioEncoding.Controls.Add(this.cboAudioCodec);
            this.grpAudioEncoding.Controls.Add(this.lblNACodec);
            this.grpAudioEncoding.Controls.Add(this.cboAudioBitrate);
            this.grpAudioEncoding.Controls.Add(this.cboAudioFormat);
            this.grpAudioEncoding.Controls.Add(this.lblNAudioBitrate);
            this.grpAudioEncoding.Controls.Add(this.lblNAudioFormat);
            this.grpAudioEncoding.ForeColor = System.Drawing.Color.White;
            this.grpAudioEncoding.Location = new System.Drawing.Point(2, 274);
            this.grpAudioEncoding.Name = "grpAudioEncoding";
            this.grpAudioEncoding.Size = new System.Drawing.Size(520, 47);
            this.grpAudioEncoding.TabIndex = 2;
            this.grpAudioEncoding.TabStop = false;
            this.grpAudioEncoding.Text = "Audio Encoding";
            // 
            // lblAudioEncoding
            // 
            this.lblAudioEncoding.AutoSize = true;
            this.lblAudioEncoding.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.lblAudioEncoding.Location = new System.Drawing.Point(6, 0);
            this.lblAudioEncoding.Name = "lblAudioEncoding";
            this.lblAudioEncoding.Size = new System.Drawing.Size(82, 13);
            this.lblAudioEncoding.TabIndex = 22;
            this.lblAudioEncoding.Text = "Audio Encoding";
            // 
            // cboAudioCodec
            // 
            this.cboAudioCodec.BeforeDropdown += new XSplit.ControlLibrary.ComboBoxEx2.BeforeDropdownEventHandler(this.cboAudioCodec_BeforeDropdown);
            this.cboAudioCodec.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAudioCodec.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboAudioCodec.FormattingEnabled = true;
            this.cboAudioCodec.IsDroppedDown = false;
            this.cboAudioCodec.Location = new System.Drawing.Point(53, 19);
            this.cboAudioCodec.Name = "cboAudioCodec";
            this.cboAudioCodec.Size = new System.Drawing.Size(145, 21);
            this.cboAudioCodec.TabIndex = 12;
            this.cboAudioCodec.SelectedIndexChanged += new System.EventHandler(this.cboAudioCodec_SelectedIndexChanged);
            // 
            // lblNACodec
            // 
            this.lblNACodec.BackColor = System.Drawing.Color.Black;
            this.lblNACodec.Location = new System.Drawing.Point(5, 19);
            this.lblNACodec.Name = "lblNACodec";
            this.lblNACodec.Size = new System.Drawing.Size(48, 21);
            this.lblNACodec.TabIndex = 2;
            this.lblNACodec.Text = "Codec";
            this.lblNACodec.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cboAudioBitrate
            // 
            this.cboAudioBitrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAudioBitrate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboAudioBitrate.FormattingEnabled = true;
            this.cboAudioBitrate.Location = new System.Drawing.Point(276, 19);
            this.cboAudioBitrate.Name = "cboAudioBitrate";
            this.cboAudioBitrate.Size = new System.Drawing.Size(74, 21);
            this.cboAudioBitrate.TabIndex = 11;
            this.cboAudioBitrate.SelectedIndexChanged += new System.EventHandler(this.cboAudioBitrate_SelectedIndexChanged);
            // 
            // cboAudioFormat
            // 
            this.cboAudioFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAudioFormat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboAudioFormat.FormattingEnabled = true;
            this.cboAudioFormat.Location = new System.Drawing.Point(401, 19);
            this.cboAudioFormat.Name = "cboAudioFormat";
            this.cboAudioFormat.Size = new System.Drawing.Size(113, 21);
            this.cboAudioFormat.TabIndex = 13;
            this.cboAudioFormat.SelectedIndexChanged += new System.EventHandler(this.cboAudioFormat_SelectedIndexChanged);
            // 
            // lblNAudioBitrate
            // 
            this.lblNAudioBitrate.BackColor = System.Drawing.Color.Black;
            this.lblNAudioBitrate.Location = new System.Drawing.Point(201, 19);
            this.lblNAudioBitrate.Name = "lblNAudioBitrate";
            this.lblNAudioBitrate.Size = new System.Drawing.Size(75, 21);
            this.lblNAudioBitrate.TabIndex = 4;
            this.lblNAudioBitrate.Text = "Bitrate (kbps)";
            this.lblNAudioBitrate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNAudioFormat
            // 
            this.lblNAudioFormat.BackColor = System.Drawing.Color.Black;
            this.lblNAudioFormat.Location = new System.Drawing.Point(353, 19);
            this.lblNAudioFormat.Name = "lblNAudioFormat";
            this.lblNAudioFormat.Size = new System.Drawing.Size(48, 21);
            this.lblNAudioFormat.TabIndex = 0;
            this.lblNAudioFormat.Text = "Format";
            this.lblNAudioFormat.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chkRecordStream
            // 
            this.chkRecordStream.AutoSize = true;
            this.chkRecordStream.Location = new System.Drawing.Point(12, 395);
            this.chkRecordStream.Name = "chkRecordStream";
            this.chkRecordStream.Size = new System.Drawing.Size(171, 17);
            this.chkRecordStream.TabIndex = 1;
            this.chkRecordStream.Text = "Automatically record broadcast";
            this.chkRecordStream.UseVisualStyleBackColor = true;
            this.chkRecordStream.CheckedChanged += new System.EventHandler(this.chkRecordStream_CheckedChanged);
            // 
            // rtmp1ch
            // 
            this.rtmp1ch.AutoSize = true;
            this.rtmp1ch.Location = new System.Drawing.Point(12, 439);
            this.rtmp1ch.Name = "rtmp1ch";
            this.rtmp1ch.Size = new System.Drawing.Size(259, 17);
            this.rtmp1ch.TabIndex = 2;
            this.rtmp1ch.Text = "Interleave audio and video in one RTMP channel";
            this.rtmp1ch.UseVisualStyleBackColor = true;
            // 
            // grpChannel
            // 
            this.grpChannel.Controls.Add(this.chkSpecifyCredentials);
            this.grpChannel.Controls.Add(this.lblChannel);
            this.grpChannel.Controls.Add(this.pnlBwTest);
            this.grpChannel.Controls.Add(this.cboFlashUserAgent);
            this.grpChannel.Controls.Add(this.lblNFlashUserAgent);
            this.grpChannel.Controls.Add(this.lblNStreamName);
            this.grpChannel.Controls.Add(this.lblNName);
            this.grpChannel.Controls.Add(this.txtName);
            this.grpChannel.Controls.Add(this.lblNDescription);
            this.grpChannel.Controls.Add(this.txtLink);
            this.grpChannel.Controls.Add(this.txtDescription);
            this.grpChannel.Controls.Add(this.lblNLink);
            this.grpChannel.Controls.Add(this.lblNRtmpUrl);
            this.grpChannel.Controls.Add(this.txtStreamName);
            this.grpChannel.Controls.Add(this.txtRtmpUrl);
            this.grpChannel.Controls.Add(this.lblNServiceType);
            this.grpChannel.Controls.Add(this.cboServiceType);
            this.grpChannel.ForeColor = System.Drawing.Color.White;
            this.grpChannel.Location = new System.Drawing.Point(12, 12);
            this.grpChannel.Name = "grpChannel";
            this.grpChannel.Size = new System.Drawing.Size(520, 183);
            this.grpChannel.TabIndex = 0;
            this.grpChannel.TabStop = false;
            this.grpChannel.Text = "Channel";
            // 
            // chkSpecifyCredentials
            // 
            this.chkSpecifyCredentials.AutoSize = true;
            this.chkSpecifyCredentials.Location = new System.Drawing.Point(269, 112);
            this.chkSpecifyCredentials.Name = "chkSpecifyCredentials";
            this.chkSpecifyCredentials.Size = new System.Drawing.Size(156, 17);
            this.chkSpecifyCredentials.TabIndex = 6;
            this.chkSpecifyCredentials.Text = "Specify channel credentials";
            this.chkSpecifyCredentials.UseVisualStyleBackColor = true;
            this.chkSpecifyCredentials.CheckedChanged += new System.EventHandler(this.chkSpecifyCredentials_CheckedChanged);
            // 
            // lblChannel
            // 
            this.lblChannel.AutoSize = true;
            this.lblChannel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.lblChannel.Location = new System.Drawing.Point(7, 0);
            this.lblChannel.Name = "lblChannel";
            this.lblChannel.Size = new System.Drawing.Size(46, 13);
            this.lblChannel.TabIndex = 28;
            this.lblChannel.Text = "Channel";
            // 
            // pnlBwTest
            // 
            this.pnlBwTest.BackColor = System.Drawing.Color.Transparent;
            this.pnlBwTest.BackgroundImage = global::CustomRTMP.Properties.Resources.button_bg;
            this.pnlBwTest.Controls.Add(this.lblTestBW);
            this.pnlBwTest.Location = new System.Drawing.Point(425, 109);
            this.pnlBwTest.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBwTest.Name = "pnlBwTest";
            this.pnlBwTest.Size = new System.Drawing.Size(91, 20);
            this.pnlBwTest.TabIndex = 7;
            // 
            // lblTestBW
            // 
            this.lblTestBW.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTestBW.Location = new System.Drawing.Point(0, 0);
            this.lblTestBW.Name = "lblTestBW";
            this.lblTestBW.Size = new System.Drawing.Size(91, 20);
            this.lblTestBW.TabIndex = 7;
            this.lblTestBW.Text = "Test bandwidth";
            this.lblTestBW.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTestBW.Click += new System.EventHandler(this.lblTestBW_Click);
            this.lblTestBW.Leave += new System.EventHandler(this.lbl_Leave);
            this.lblTestBW.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbl_MouseDown);
            this.lblTestBW.MouseLeave += new System.EventHandler(this.lbl_MouseLeave);
            this.lblTestBW.MouseHover += new System.EventHandler(this.lbl_MouseHover);
            this.lblTestBW.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbl_MouseUp);
            // 
            // cboFlashUserAgent
            // 
            this.cboFlashUserAgent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboFlashUserAgent.FormattingEnabled = true;
            this.cboFlashUserAgent.Items.AddRange(new object[] {
            "XSplit/?",
            "FME/2.5",
            "FMLE/3.0"});
            this.cboFlashUserAgent.Location = new System.Drawing.Point(87, 155);
            this.cboFlashUserAgent.Name = "cboFlashUserAgent";
            this.cboFlashUserAgent.Size = new System.Drawing.Size(429, 21);
            this.cboFlashUserAgent.TabIndex = 11;
            // 
            // lblNFlashUserAgent
            // 
            this.lblNFlashUserAgent.BackColor = System.Drawing.Color.Black;
            this.lblNFlashUserAgent.Location = new System.Drawing.Point(5, 155);
            this.lblNFlashUserAgent.Name = "lblNFlashUserAgent";
            this.lblNFlashUserAgent.Size = new System.Drawing.Size(82, 21);
            this.lblNFlashUserAgent.TabIndex = 10;
            this.lblNFlashUserAgent.Text = "User Agent";
            this.lblNFlashUserAgent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNStreamName
            // 
            this.lblNStreamName.BackColor = System.Drawing.Color.Black;
            this.lblNStreamName.Location = new System.Drawing.Point(5, 109);
            this.lblNStreamName.Name = "lblNStreamName";
            this.lblNStreamName.Size = new System.Drawing.Size(82, 20);
            this.lblNStreamName.TabIndex = 5;
            this.lblNStreamName.Text = "Stream Name";
            this.lblNStreamName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNName
            // 
            this.lblNName.BackColor = System.Drawing.Color.Black;
            this.lblNName.Location = new System.Drawing.Point(5, 17);
            this.lblNName.Name = "lblNName";
            this.lblNName.Size = new System.Drawing.Size(82, 20);
            this.lblNName.TabIndex = 0;
            this.lblNName.Text = "Name";
            this.lblNName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtName
            // 
            this.txtName.BackColor = System.Drawing.SystemColors.Window;
            this.txtName.Location = new System.Drawing.Point(87, 17);
            this.txtName.Margin = new System.Windows.Forms.Padding(4);
            this.txtName.MinimumSize = new System.Drawing.Size(0, 20);
            this.txtName.Name = "txtName";
            this.txtName.PasswordChar = '\0';
            this.txtName.ReadOnly = false;
            this.txtName.Size = new System.Drawing.Size(429, 20);
            this.txtName.TabIndex = 1;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // lblNDescription
            // 
            this.lblNDescription.BackColor = System.Drawing.Color.Black;
            this.lblNDescription.Location = new System.Drawing.Point(5, 40);
            this.lblNDescription.Name = "lblNDescription";
            this.lblNDescription.Size = new System.Drawing.Size(82, 20);
            this.lblNDescription.TabIndex = 2;
            this.lblNDescription.Text = "Description";
            this.lblNDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtLink
            // 
            this.txtLink.BackColor = System.Drawing.SystemColors.Window;
            this.txtLink.Location = new System.Drawing.Point(87, 132);
            this.txtLink.Margin = new System.Windows.Forms.Padding(4);
            this.txtLink.Name = "txtLink";
            this.txtLink.PasswordChar = '\0';
            this.txtLink.ReadOnly = false;
            this.txtLink.Size = new System.Drawing.Size(429, 20);
            this.txtLink.TabIndex = 9;
            this.txtLink.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // txtDescription
            // 
            this.txtDescription.BackColor = System.Drawing.SystemColors.Window;
            this.txtDescription.Location = new System.Drawing.Point(87, 40);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(4);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.PasswordChar = '\0';
            this.txtDescription.ReadOnly = false;
            this.txtDescription.Size = new System.Drawing.Size(429, 20);
            this.txtDescription.TabIndex = 2;
            this.txtDescription.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // lblNLink
            // 
            this.lblNLink.BackColor = System.Drawing.Color.Black;
            this.lblNLink.Location = new System.Drawing.Point(5, 132);
            this.lblNLink.Name = "lblNLink";
            this.lblNLink.Size = new System.Drawing.Size(82, 20);
            this.lblNLink.TabIndex = 8;
            this.lblNLink.Text = "Share Link";
            this.lblNLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNRtmpUrl
            // 
            this.lblNRtmpUrl.BackColor = System.Drawing.Color.Black;
            this.lblNRtmpUrl.Location = new System.Drawing.Point(5, 86);
            this.lblNRtmpUrl.Name = "lblNRtmpUrl";
            this.lblNRtmpUrl.Size = new System.Drawing.Size(82, 20);
            this.lblNRtmpUrl.TabIndex = 4;
            this.lblNRtmpUrl.Text = "Server URL";
            this.lblNRtmpUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtStreamName
            // 
            this.txtStreamName.BackColor = System.Drawing.SystemColors.Window;
            this.txtStreamName.Location = new System.Drawing.Point(87, 109);
            this.txtStreamName.Margin = new System.Windows.Forms.Padding(4);
            this.txtStreamName.Name = "txtStreamName";
            this.txtStreamName.PasswordChar = '*';
            this.txtStreamName.ReadOnly = false;
            this.txtStreamName.Size = new System.Drawing.Size(176, 20);
            this.txtStreamName.TabIndex = 5;
            this.txtStreamName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            this.txtStreamName.Enter += new System.EventHandler(this.txtStreamName_Enter);
            this.txtStreamName.Leave += new System.EventHandler(this.txtStreamName_Leave);
            // 
            // txtRtmpUrl
            // 
            this.txtRtmpUrl.BackColor = System.Drawing.SystemColors.Window;
            this.txtRtmpUrl.Location = new System.Drawing.Point(87, 86);
            this.txtRtmpUrl.Margin = new System.Windows.Forms.Padding(4);
            this.txtRtmpUrl.Name = "txtRtmpUrl";
            this.txtRtmpUrl.PasswordChar = '\0';
            this.txtRtmpUrl.ReadOnly = false;
            this.txtRtmpUrl.Size = new System.Drawing.Size(429, 20);
            this.txtRtmpUrl.TabIndex = 4;
            this.txtRtmpUrl.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            this.txtRtmpUrl.Enter += new System.EventHandler(this.txtRtmpUrl_Enter);
            this.txtRtmpUrl.Leave += new System.EventHandler(this.txtRtmpUrl_Leave);
            // 
            // lblNServiceType
            // 
            this.lblNServiceType.BackColor = System.Drawing.Color.Black;
            this.lblNServiceType.Location = new System.Drawing.Point(5, 63);
            this.lblNServiceType.Name = "lblNServiceType";
            this.lblNServiceType.Size = new System.Drawing.Size(82, 20);
            this.lblNServiceType.TabIndex = 3;
            this.lblNServiceType.Text = "Service Type";
            this.lblNServiceType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboServiceType
            // 
            this.cboServiceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboServiceType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboServiceType.FormattingEnabled = true;
            this.cboServiceType.Location = new System.Drawing.Point(87, 63);
            this.cboServiceType.Name = "cboServiceType";
            this.cboServiceType.Size = new System.Drawing.Size(429, 21);
            this.cboServiceType.TabIndex = 3;
            this.cboServiceType.SelectedIndexChanged += new System.EventHandler(this.cboServiceType_SelectedIndexChanged);
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.lblVersion.Location = new System.Drawing.Point(422, 392);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(115, 13);
            this.lblVersion.TabIndex = 29;
            this.lblVersion.Text = "v. 1.0.0.0";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pnlMainBorder
            // 
            this.pnlMainBorder.BackColor = System.Drawing.Color.Transparent;
            this.pnlMainBorder.Controls.Add(this.grpNetworkConnection);
            this.pnlMainBorder.Controls.Add(this.grpVideoEncoding);
            this.pnlMainBorder.Controls.Add(this.grpAudioEncoding);
            this.pnlMainBorder.Location = new System.Drawing.Point(10, 8);
            this.pnlMainBorder.Name = "pnlMainBorder";
            this.pnlMainBorder.Size = new System.Drawing.Size(527, 378);
            this.pnlMainBorder.TabIndex = 0;
            // 
            // grpNetworkConnection
            // 
            this.grpNetworkConnection.Controls.Add(this.cboAdapter);
            this.grpNetworkConnection.Controls.Add(this.lblAdapter);
            this.grpNetworkConnection.ForeColor = System.Drawing.Color.DarkGray;
            this.grpNetworkConnection.Location = new System.Drawing.Point(2, 327);
            this.grpNetworkConnection.Name = "grpNetworkConnection";
            this.grpNetworkConnection.Size = new System.Drawing.Size(519, 45);
            this.grpNetworkConnection.TabIndex = 3;
            this.grpNetworkConnection.TabStop = false;
            this.grpNetworkConnection.Text = "Network Connection";
            // 
            // cboAdapter
            // 
            this.cboAdapter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboAdapter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAdapter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboAdapter.FormattingEnabled = true;
            this.cboAdapter.IsDroppedDown = false;
            this.cboAdapter.Location = new System.Drawing.Point(65, 19);
            this.cboAdapter.Name = "cboAdapter";
            this.cboAdapter.Size = new System.Drawing.Size(448, 21);
            this.cboAdapter.TabIndex = 1;
            // 
            // lblAdapter
            // 
            this.lblAdapter.BackColor = System.Drawing.Color.Black;
            this.lblAdapter.ForeColor = System.Drawing.Color.White;
            this.lblAdapter.Location = new System.Drawing.Point(5, 19);
            this.lblAdapter.Name = "lblAdapter";
            this.lblAdapter.Size = new System.Drawing.Size(60, 21);
            this.lblAdapter.TabIndex = 0;
            this.lblAdapter.Text = "Adapter";
            this.lblAdapter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // flpStreamDelay
            // 
            this.flpStreamDelay.AutoSize = true;
            this.flpStreamDelay.BackColor = System.Drawing.Color.Transparent;
            this.flpStreamDelay.Controls.Add(this.chkStreamDelay);
            this.flpStreamDelay.Controls.Add(this.numStreamDelay);
            this.flpStreamDelay.Controls.Add(this.lblStreamDelay);
            this.flpStreamDelay.Location = new System.Drawing.Point(9, 456);
            this.flpStreamDelay.Margin = new System.Windows.Forms.Padding(0);
            this.flpStreamDelay.Name = "flpStreamDelay";
            this.flpStreamDelay.Size = new System.Drawing.Size(322, 26);
            this.flpStreamDelay.TabIndex = 3;
            // 
            // chkStreamDelay
            // 
            this.chkStreamDelay.AutoSize = true;
            this.chkStreamDelay.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chkStreamDelay.Location = new System.Drawing.Point(3, 6);
            this.chkStreamDelay.Name = "chkStreamDelay";
            this.chkStreamDelay.Size = new System.Drawing.Size(125, 17);
            this.chkStreamDelay.TabIndex = 0;
            this.chkStreamDelay.Text = "Enable Stream Delay";
            this.chkStreamDelay.UseVisualStyleBackColor = true;
            this.chkStreamDelay.CheckedChanged += new System.EventHandler(this.chkStreamDelay_CheckedChanged);
            // 
            // numStreamDelay
            // 
            this.numStreamDelay.Location = new System.Drawing.Point(134, 3);
            this.numStreamDelay.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numStreamDelay.Minimum2 = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStreamDelay.Name = "numStreamDelay";
            this.numStreamDelay.Size = new System.Drawing.Size(49, 20);
            this.numStreamDelay.TabIndex = 1;
            // 
            // lblStreamDelay
            // 
            this.lblStreamDelay.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblStreamDelay.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.lblStreamDelay.Location = new System.Drawing.Point(186, 3);
            this.lblStreamDelay.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.lblStreamDelay.Name = "lblStreamDelay";
            this.lblStreamDelay.Size = new System.Drawing.Size(50, 20);
            this.lblStreamDelay.TabIndex = 2;
            this.lblStreamDelay.Text = "seconds";
            this.lblStreamDelay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnDeleteChannel
            // 
            this.btnDeleteChannel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteChannel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnDeleteChannel.ForeColor = System.Drawing.Color.White;
            this.btnDeleteChannel.Location = new System.Drawing.Point(12, 489);
            this.btnDeleteChannel.Name = "btnDeleteChannel";
            this.btnDeleteChannel.Size = new System.Drawing.Size(130, 23);
            this.btnDeleteChannel.TabIndex = 4;
            this.btnDeleteChannel.Text = "Remove this output";
            this.btnDeleteChannel.UseVisualStyleBackColor = false;
            this.btnDeleteChannel.Click += new System.EventHandler(this.btnDeleteChannel_Click);
            // 
            // flpNetworkConnection
            // 
            this.flpNetworkConnection.AutoSize = true;
            this.flpNetworkConnection.Controls.Add(this.lblNetworkConnection);
            this.flpNetworkConnection.Controls.Add(this.pbNetworkConnection);
            this.flpNetworkConnection.Location = new System.Drawing.Point(17, 333);
            this.flpNetworkConnection.Name = "flpNetworkConnection";
            this.flpNetworkConnection.Size = new System.Drawing.Size(122, 18);
            this.flpNetworkConnection.TabIndex = 51;
            // 
            // lblNetworkConnection
            // 
            this.lblNetworkConnection.AutoSize = true;
            this.lblNetworkConnection.ForeColor = System.Drawing.Color.DarkGray;
            this.lblNetworkConnection.Location = new System.Drawing.Point(0, 2);
            this.lblNetworkConnection.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.lblNetworkConnection.Name = "lblNetworkConnection";
            this.lblNetworkConnection.Size = new System.Drawing.Size(104, 13);
            this.lblNetworkConnection.TabIndex = 48;
            this.lblNetworkConnection.Text = "Network Connection";
            // 
            // pbNetworkConnection
            // 
            this.pbNetworkConnection.Image = ((System.Drawing.Image)(resources.GetObject("pbNetworkConnection.Image")));
            this.pbNetworkConnection.Location = new System.Drawing.Point(107, 3);
            this.pbNetworkConnection.Name = "pbNetworkConnection";
            this.pbNetworkConnection.Size = new System.Drawing.Size(12, 12);
            this.pbNetworkConnection.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbNetworkConnection.TabIndex = 44;
            this.pbNetworkConnection.TabStop = false;
            // 
            // flpMultitrack
            // 
            this.flpMultitrack.AutoSize = true;
            this.flpMultitrack.BackColor = System.Drawing.Color.Transparent;
            this.flpMultitrack.Controls.Add(this.chkMultitrack);
            this.flpMultitrack.Controls.Add(this.pbMultitrack);
            this.flpMultitrack.Location = new System.Drawing.Point(31, 417);
            this.flpMultitrack.Margin = new System.Windows.Forms.Padding(0);
            this.flpMultitrack.Name = "flpMultitrack";
            this.flpMultitrack.Size = new System.Drawing.Size(331, 20);
            this.flpMultitrack.TabIndex = 53;
            // 
            // chkMultitrack
            // 
            this.chkMultitrack.AutoSize = true;
            this.chkMultitrack.Location = new System.Drawing.Point(0, 0);
            this.chkMultitrack.Margin = new System.Windows.Forms.Padding(0);
            this.chkMultitrack.Name = "chkMultitrack";
            this.chkMultitrack.Size = new System.Drawing.Size(307, 17);
            this.chkMultitrack.TabIndex = 53;
            this.chkMultitrack.Text = "Create multitrack recording of microphone and system audio";
            this.chkMultitrack.UseVisualStyleBackColor = true;
            // 
            // pbMultitrack
            // 
            this.pbMultitrack.Image = ((System.Drawing.Image)(resources.GetObject("pbMultitrack.Image")));
            this.pbMultitrack.Location = new System.Drawing.Point(307, 0);
            this.pbMultitrack.Margin = new System.Windows.Forms.Padding(0);
            this.pbMultitrack.Name = "pbMultitrack";
            this.pbMultitrack.Size = new System.Drawing.Size(12, 12);
            this.pbMultitrack.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbMultitrack.TabIndex = 45;
            this.pbMultitrack.TabStop = false;
            this.pbMultitrack.Click += new System.EventHandler(this.pbMultitrack_Click);
            // 
            // CustomRtmpProps
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(547, 527);
            this.Controls.Add(this.flpMultitrack);
            this.Controls.Add(this.flpNetworkConnection);
            this.Controls.Add(this.btnDeleteChannel);
            this.Controls.Add(this.flpStreamDelay);
            this.Controls.Add(this.rtmp1ch);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.chkRecordStream);
            this.Controls.Add(this.grpChannel);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pnlMainBorder);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "CustomRtmpProps";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Custom Stream Properties";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmChannelProps_FormClosing);
            this.grpVideoEncoding.ResumeLayout(false);
            this.grpVideoEncoding.PerformLayout();
            this.pnlNFPS.ResumeLayout(false);
            this.pnlNFPS.PerformLayout();
            this.pnlNConfigure.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlNExtra.ResumeLayout(false);
            this.pnlNExtra.PerformLayout();
            this.pnlNBuffer.ResumeLayout(false);
            this.pnlNBuffer.PerformLayout();
            this.pnlNResolution.ResumeLayout(false);
            this.pnlNResolution.PerformLayout();
            this.pnlNPreset.ResumeLayout(false);
            this.pnlNPreset.PerformLayout();
            this.pnlNMaxKeyint.ResumeLayout(false);
            this.pnlNMaxKeyint.PerformLayout();
            this.pnlNQuality.ResumeLayout(false);
            this.pnlNQuality.PerformLayout();
            this.pnlStrictCBR.ResumeLayout(false);
            this.pnlStrictCBR.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxBitrate)).EndInit();
            this.grpAudioEncoding.ResumeLayout(false);
            this.grpAudioEncoding.PerformLayout();
            this.grpChannel.ResumeLayout(false);
            this.grpChannel.PerformLayout();
            this.pnlBwTest.ResumeLayout(false);
            this.pnlMainBorder.ResumeLayout(false);
            this.grpNetworkConnection.ResumeLayout(false);
            this.flpStreamDelay.ResumeLayout(false);
            this.flpStreamDelay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStreamDelay)).EndInit();
            this.flpNetworkConnection.ResumeLayout(false);
            this.flpNetworkConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbNetworkConnection)).EndInit();
            this.flpMultitrack.ResumeLayout(false);
            this.flpMultitrack.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultitrack)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components;
        Button btnCancel;
        Button btnOK;
        GroupBox grpVideoEncoding;
        private ToolTip toolTip1;
        Label lblNCodec;
        /// <summary>
        /// Bitrate in kbps; the designer sets Increment 50 and Minimum2 150, and code resets
        /// Maximum and Minimum2 per codec and mode.
        /// </summary>
        NumericUpDownEx2 numMaxBitrate;
        Label lblNMaxBitrate;
        GroupBox grpAudioEncoding;
        private ComboBox cboAudioFormat;
        private Label lblNAudioFormat;
        private ComboBox cboAudioBitrate;
        private Label lblNAudioBitrate;
        /// <summary>
        /// Interleave option, stored inverted as rtmp_2ch and enabled only for RTMP.
        /// </summary>
        protected CheckBox rtmp1ch;
        /// <summary>
        /// Hidden and disabled in the designer.
        /// </summary>
        TextBox txtBufferSize;
        GroupBox grpChannel;
        private ComboBox cboFlashUserAgent;
        private Label lblNFlashUserAgent;
        Label lblNStreamName;
        Label lblNName;
        BorderlessTextField txtName;
        Label lblNDescription;
        BorderlessTextField txtLink;
        BorderlessTextField txtDescription;
        Label lblNLink;
        Label lblNRtmpUrl;
        BorderlessTextField txtStreamName;
        BorderlessTextField txtRtmpUrl;
        Panel pnlBwTest;
        Label lblTestBW;
        Label lblVideoEncoding;
        Label lblAudioEncoding;
        Label lblChannel;
        Label lblQMode;
        CheckBox chkRecordStream;
        ComboBoxEx2 cboAudioCodec;
        Label lblNACodec;
        Panel pnlMainBorder;
        Panel pnlStrictCBR;
        Label lblStrictCBR;
        Label lblVStrictCBR;
        Panel pnlNQuality;
        Label lblNVQuality;
        Label lblNQuality;
        Panel pnlNMaxKeyint;
        Label lblNVKeyint;
        Label lblNMaxKeyint1;
        Label lblNMaxKeyint2;
        Panel pnlNPreset;
        Label lblNVPreset;
        Label lblNPreset;
        Panel pnlNBuffer;
        Label lblNBuffer2;
        Label lblNVBuffer;
        Label lblNBuffer1;
        Panel pnlNExtra;
        Label lblNVExtra;
        Label lblNExtra;
        Panel pnlNConfigure;
        /// <summary>
        /// Holds "CBR" and "VBR"; code selects an item by setting Text.
        /// </summary>
        ComboBox cboMode;
        /// <summary>
        /// Settings icon that opens the encoding dialog.
        /// </summary>
        private PictureBox pictureBox1;
        Panel pnlNResolution;
        Label lblNVResolution;
        Label lblNResolution;
        Label lblVersion;
        /// <summary>
        /// Assigned to the base cboCodec field in the constructor.
        /// </summary>
        ComboBox cboCodec1;
        protected FlowLayoutPanelEx flpStreamDelay;
        protected CheckBox chkStreamDelay;
        /// <summary>
        /// Delay in whole seconds, 0 to 999; Save stores it times 1000 as rtmp_delay.
        /// </summary>
        protected NumericUpDownEx2 numStreamDelay;
        protected Label lblStreamDelay;
        private Panel pnlNFPS;
        private Label lblNVFPS;
        private Label lblNFPS;
        
        #region updated ui defs
        /// <summary>
        /// Visible only in mode "2", as set by ResetVESTable.
        /// </summary>
        protected Label lblVAdaptiveCBR;
        #endregion

        protected CheckBox chkSpecifyCredentials;

        protected GroupBox grpNetworkConnection;
        /// <summary>
        /// Network adapter; enabled only when the host allows a custom adapter, and its choice is
        /// stored under ProfileId2.
        /// </summary>
        protected ComboBoxEx2 cboAdapter;
        protected Label lblAdapter;
        
        protected Button btnDeleteChannel;
        protected FlowLayoutPanel flpNetworkConnection;
        private Label lblNetworkConnection;
        public PictureBox pbNetworkConnection;
        protected FlowLayoutPanelEx flpMultitrack;
        protected CheckBox chkMultitrack;
        public PictureBox pbMultitrack;
        private Label lblNServiceType;
        /// <summary>
        /// Service type; its value strings decide where the URL is stored and which options are
        /// enabled.
        /// </summary>
        private ComboBox cboServiceType;
    }
}
