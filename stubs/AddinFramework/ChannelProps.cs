// Stand-in for the streaming host's base form of an output's properties dialog (ChannelProps):
// defaults for a new output, the codec, audio, preset, resolution and adapter lists, the
// in-memory profile data, English texts for the host's tokens, and the load-time hooks.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using XSplit.ControlLibrary;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public class VideoResolution
    {
        public VideoResolution(int width, int height, string longDesc)
        {
            Width = width;
            Height = height;
            LongDesc = longDesc;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public string LongDesc { get; private set; }
    }

    public class ChannelProps : Form
    {
        private const string SoftwareCodec = "libx264ext";
        private const string CapturecardCodec = "libh264avermediaext";
        private const string QuickSyncCodec = "libh264qsext";
        private const string VceCodec = "libh264vceext";
        private const string NvencCodec = "libh264nvext";

        private static readonly KeyValuePair<string, string>[] Codecs =
        {
            new KeyValuePair<string, string>(SoftwareCodec, "x264 (software)"),
            new KeyValuePair<string, string>(CapturecardCodec, "AVerMedia H.264 (hardware)"),
            new KeyValuePair<string, string>(QuickSyncCodec, "Intel Quick Sync H.264"),
            new KeyValuePair<string, string>(VceCodec, "AMD VCE H.264"),
            new KeyValuePair<string, string>(NvencCodec, "NVIDIA NVENC H.264"),
        };

        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "ChannelNameIsEmpty", "Please enter a name for this output." },
            { "ServerUrlIsEmpty", "Please enter the server URL." },
            { "ServerUrlIsInvalid", "The server URL is not valid for the selected service type." },
            { "StreamNameIsEmpty", "Please enter the stream name." },
            { "ShareLinkIsInvalid", "The share link must be an http(s) address or a valid server URL." },
            { "msgInvalidCredentials", "Could not connect to the server. Check the server URL, the stream name and the credentials." },
            { "msgMaxBitrateIsTooLow_CBR", "The bitrate must be at least {0} kbps in CBR mode." },
            { "msgMaxBitrateIsTooLow_VBR", "The bitrate must be at least {0} kbps, or not set, in VBR mode." },
            { "msgSaveBeforeCloseConfirmation", "You have unsaved changes. Save them before closing?" },
            { "msgDefaultStageResolutionWarning", "Resolution and frame rate follow the stage. Choosing one here sets it for this output only." },
            { "lblNVExtra_WithData", "Set" },
            { "lblNVExtra_NoData", "None" },
            { "titleDeleteChannel", "Remove output" },
            { "titleTestBandwidth", "Test bandwidth" },
            { "msgTestBandwidthSuccess", "Measured upload bandwidth: {0:0} kbps." },
            { "msgTestBandwidthFailure", "The bandwidth test failed: {0}" },
            { "msgLicenseOffer", "\"{0}\" needs a licence that this installation does not have." },
        };

        private static readonly Dictionary<string, object> ProfileData = new Dictionary<string, object>();

        private Channel _channel;

        protected ComboBox cboCodec;
        protected string _codec;
        protected bool _changed;
        protected bool _averAllowed;
        protected bool _qsAllowed;
        protected bool _vceAllowed;
        protected bool _nvAllowed;
        protected string _bframes;
        protected string _twopass;
        protected string _lookahead;
        protected string _spatialaq;
        protected string _temporalaq;
        protected string[] _customPreset = new string[Codecs.Length];

        /// <summary>Set by the host: true when the dialog opens to add an output.</summary>
        public bool isAdding;

        public ChannelProps()
        {
            ChannelDefaults = CreateDefaults();
            ChannelDefaults2 = CreateDefaults();
            AudioCodecs = null;
        }

        public IAddinHost Host { get; set; }

        public Channel ChannelDefaults { get; set; }

        public Channel ChannelDefaults2 { get; set; }

        public virtual Channel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        internal virtual IAuth OAuth
        {
            get { return null; }
        }

        protected internal virtual string FlashUserAgent
        {
            get { return "FMLE/3.0 (compatible; FMSc/1.0)"; }
        }

        protected virtual bool UseKbitAudioRate
        {
            get { return false; }
        }

        protected bool UseDefaultStageResolution { get; set; }
        protected bool UseDefaultStageFPS { get; set; }
        protected bool HideFramerateSetting { get; set; }
        protected bool HideResolutionSetting { get; set; }
        protected ToolTip TooltipControl { get; set; }
        protected List<KeyValuePair<string, string>> AudioCodecs { get; set; }
        protected string DefaultAudioCodec { get { return "libw7aac"; } }
        protected bool OpusEnabled { get; set; }
        protected decimal MaxBitrateToBufferSizeMultiplier { get { return 2; } }

        protected string FileVersion
        {
            get { return FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).FileVersion; }
        }

        /// <summary>The key of the output's profile data.</summary>
        protected string ProfileId2
        {
            get { return "output:" + (Channel == null ? "" : Channel.Name); }
        }

        protected string vCodecKey
        {
            get { return SelectedCodec.Key ?? SoftwareCodec; }
        }

        protected string cboCodecText
        {
            get { return SelectedCodec.Value ?? ""; }
        }

        private KeyValuePair<string, string> SelectedCodec
        {
            get { return cboCodec != null && cboCodec.SelectedItem is KeyValuePair<string, string> ? (KeyValuePair<string, string>)cboCodec.SelectedItem : default(KeyValuePair<string, string>); }
        }

        protected bool isHw { get { return vCodecKey == CapturecardCodec; } }
        protected bool isQS { get { return false; } }
        protected bool isQS2 { get { return vCodecKey == QuickSyncCodec; } }
        protected bool isQS2Hevc { get { return false; } }
        protected bool isVCE2 { get { return vCodecKey == VceCodec; } }
        protected bool isVceHevc { get { return false; } }
        protected bool isNV { get { return vCodecKey == NvencCodec; } }
        protected bool isNV2 { get { return vCodecKey == NvencCodec; } }
        protected bool isNVHevc { get { return false; } }
        protected bool isAV1 { get { return false; } }
        protected bool isAV1NV { get { return false; } }
        protected bool isAV1AMD { get { return false; } }
        protected bool isAdvanced { get { return false; } }

        protected List<KeyValuePair<string, string>> AspectModeList
        {
            get
            {
                return new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("letterbox", "Letterbox"),
                    new KeyValuePair<string, string>("stretch", "Stretch"),
                    new KeyValuePair<string, string>("crop", "Crop"),
                };
            }
        }

        internal static Channel CreateDefaults()
        {
            return new Channel
            {
                Name = "", Description = "", Link = "", RtmpUrl = "", ServerUrl = "", StreamName = "",
                ServiceName = "", ServiceType = "", AspectMode = "", CodecCommands = "",
                VCodec = SoftwareCodec, Preset = "veryfast", Quality = "25", KeyInt = "default", CBR = "1",
                MaxBitrate = "1500k", BufferSize = "3000k", ACodec = "libw7aac", AudioFormat = "48000", ABitRate = "128000",
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            if (Channel == null)
            {
                isAdding = true;
            }

            // Size and frame rate follow the stage unless the output has its own.
            UseDefaultStageResolution = Channel == null || !Channel.DontUseDefaultMixerResolution;
            UseDefaultStageFPS = Channel == null || !Channel.DontUseDefaultMixerFPS;

            // The host lets the dialog adjust the channel before it fixes the channel's settings.
            OnBeforeFixChannelSettings(!isAdding);
            OnBeforeFixChannelSettings(!isAdding, isAdding);
            base.OnLoad(e);
        }

        protected virtual void OnBeforeFixChannelSettings(bool isEditing)
        {
        }

        protected virtual void OnBeforeFixChannelSettings(bool isEditing, bool isAdding)
        {
        }

        /// <summary>Fills empty extra settings from the defaults; with nullIfEqualsDefault, drops those equal to them.</summary>
        protected void SetChannelDefaults(bool nullIfEqualsDefault)
        {
            if (Channel == null)
            {
                return;
            }

            foreach (var pair in ChannelDefaults.ExtraConfig.ToList())
            {
                var value = Channel.GetRtmpConfig(pair.Key);
                if (nullIfEqualsDefault && value == pair.Value)
                {
                    Channel.SetRtmpConfig(pair.Key, null);
                }
                else if (!nullIfEqualsDefault && string.IsNullOrEmpty(value))
                {
                    Channel.SetRtmpConfig(pair.Key, pair.Value);
                }
            }
        }

        protected internal string GetLocalizedText(string token)
        {
            return GetLocalizedText(token, "");
        }

        protected internal string GetLocalizedText(string token, string fallback)
        {
            string text;
            return Texts.TryGetValue(token, out text) ? text : fallback;
        }

        protected void ApplyCulture()
        {
            // The texts of the controls are English already.
        }

        protected void ApplyTheme()
        {
            // The dialog is drawn in the host's dark theme by its designer colours.
        }

        protected T GetProfileData<T>(string id, string key)
        {
            object value;
            return ProfileData.TryGetValue(id + "\n" + key, out value) && value is T ? (T)value : default(T);
        }

        /// <summary>Keeps a value for the profile for the life of the host; null removes it.</summary>
        protected void SetProfileData(string id, string key, object value)
        {
            if (value == null)
            {
                ProfileData.Remove(id + "\n" + key);
            }
            else
            {
                ProfileData[id + "\n" + key] = value;
            }
        }

        protected void GetCustomProfileData()
        {
            for (int i = 0; i < Codecs.Length; i++)
            {
                _customPreset[i] = GetProfileData<string>(ProfileId2, "custom_preset_" + Codecs[i].Key) ?? "";
            }
        }

        protected void SetCustomProfileData()
        {
            for (int i = 0; i < Codecs.Length; i++)
            {
                SetProfileData(ProfileId2, "custom_preset_" + Codecs[i].Key, string.IsNullOrEmpty(_customPreset[i]) ? null : _customPreset[i]);
            }
        }

        protected void FillAdapterList(ComboBox cbo)
        {
            var adapters = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("", "Default") };
            adapters.AddRange(NetworkInterface.GetAllNetworkInterfaces().Select(n => new KeyValuePair<string, string>(n.Id, n.Name)));
            Bind(cbo, adapters);
        }

        protected void InitializeCodecs()
        {
            cboCodec.DisplayMember = "Value";
            cboCodec.Items.Clear();
            cboCodec.Items.AddRange(Codecs.Cast<object>().ToArray());
            var index = Array.FindIndex(Codecs, c => Channel != null && c.Key == Channel.VCodec);
            cboCodec.SelectedIndex = Math.Max(0, index);
        }

        protected bool IsCbrLockedForCodec(string key)
        {
            return key != SoftwareCodec;
        }

        protected void PromptLicenseOffer(string feature)
        {
            if (Host != null)
            {
                Host.ShowPrompt(Utils.CoreAssemblyTitle, string.Format(GetLocalizedText("msgLicenseOffer"), feature));
            }
        }

        protected void PromptLicenseOfferForAvermedia()
        {
            PromptLicenseOffer(CapturecardCodec);
        }

        protected string CombinePresetsAndCommandsFiles(Channel channel)
        {
            var preset = channel.Preset ?? "";
            return string.IsNullOrEmpty(channel.CodecCommands) ? preset : preset + "&" + channel.CodecCommands;
        }

        protected void SplitPresetsAndCommandsFiles(string presetAndCommands, Channel channel)
        {
            var parts = (presetAndCommands ?? "").Split(new[] { '&' }, 2);
            channel.Preset = parts[0];
            channel.CodecCommands = parts.Length > 1 ? parts[1] : "";
        }

        /// <summary>Keeps a preset that the codec offers, else puts the default's; false when the codec has no presets.</summary>
        protected bool GetDefaultPreset(ref string preset, Channel defaults)
        {
            if (vCodecKey != SoftwareCodec)
            {
                preset = "";
                return false;
            }

            if (!Channel.X264PresetNames.Contains(preset))
            {
                preset = defaults.Preset;
            }

            return true;
        }

        protected string GetDefaultPreset2(Channel defaults)
        {
            return defaults.Preset;
        }

        /// <summary>Accepts "preset" or "preset&amp;name=value ..." with a preset of the list.</summary>
        protected bool CheckPresetsInput(string presetAndCommands, out string error)
        {
            var parts = presetAndCommands.Split(new[] { '&' }, 2);
            if (parts[0].Length > 0 && !Channel.X264PresetNames.Contains(parts[0]) && !Channel.NvencPresetNames.Contains(parts[0]))
            {
                error = string.Format("Unknown preset \"{0}\".", parts[0]);
                return false;
            }

            var commands = parts.Length > 1 ? parts[1] : "";
            foreach (var command in commands.Split(new[] { ' ', ':', ',', '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Regex.IsMatch(command, @"^[A-Za-z0-9_-]+=[^=]+$"))
                {
                    error = string.Format("Invalid extra parameter \"{0}\": use name=value.", command);
                    return false;
                }
            }

            error = null;
            return true;
        }

        protected void FillPresetList(ComboBox cbo)
        {
            cbo.Items.Clear();
            cbo.Items.AddRange(Channel.X264PresetNames);
        }

        protected void FillFpsList(ComboBox cbo)
        {
            var list = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("", "Current") };
            list.AddRange(new[] { "10", "15", "20", "24", "25", "29.97", "30", "50", "59.94", "60" }.Select(f => new KeyValuePair<string, string>(f, f)));
            Bind(cbo, list);
        }

        protected void FillAspectModeList(ComboBox cbo)
        {
            Bind(cbo, AspectModeList);
        }

        /// <summary>Index 0 is the mixer's own size (0 x 0).</summary>
        protected List<VideoResolution> GetSupportedResolutions(string codecText)
        {
            var mixer = Host == null ? "1920,1080" : Host.GetProperty("resolution");
            var list = new List<VideoResolution> { new VideoResolution(0, 0, string.Format("Current ({0})", mixer.Replace(",", " x "))) };
            foreach (var size in new[] { new Size(1920, 1080), new Size(1600, 900), new Size(1280, 720), new Size(960, 540), new Size(854, 480), new Size(640, 360) })
            {
                list.Add(new VideoResolution(size.Width, size.Height, string.Format("{0} x {1}", size.Width, size.Height)));
            }

            return list;
        }

        protected void PresetComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var cbo = (ComboBox)sender;
            e.DrawBackground();
            if (e.Index >= 0)
            {
                TextRenderer.DrawText(e.Graphics, cbo.GetItemText(cbo.Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }

            e.DrawFocusRectangle();
        }

        protected void PresetComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ((Control)sender).Invalidate();
        }

        protected void FillAudioCodecList(ComboBox cbo)
        {
            if (AudioCodecs == null)
            {
                AudioCodecs = OpusEnabled
                    ? new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("libopus", "Opus") }
                    : new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("libw7aac", "AAC") };
            }

            Bind(cbo, AudioCodecs);
        }

        protected void RebindAudioFormatList(ComboBox cbo, string codec)
        {
            var rates = codec == "libopus" ? new[] { 48000 } : new[] { 48000, 44100 };
            Bind(cbo, rates.Select(rate => new KeyValuePair<string, string>(rate + "|2", string.Format("{0:0.#} kHz stereo", rate / 1000.0))).ToList());
        }

        protected void RebindAudioFormatListEx(ComboBox cbo, string codec)
        {
            RebindAudioFormatList(cbo, codec);
        }

        /// <summary>Bitrates in bit/s; shown in kbit when UseKbitAudioRate is set.</summary>
        protected void RebindAudioBitrateList(ComboBox cbo, string codec, int format)
        {
            var kbits = codec == "libopus" ? new[] { 64, 96, 128, 160, 192, 256 } : new[] { 64, 96, 128, 160, 192, 256, 320 };
            cbo.Format -= FormatKbit;
            if (UseKbitAudioRate)
            {
                cbo.Format += FormatKbit;
            }

            cbo.DataSource = null;
            cbo.Items.Clear();
            cbo.Items.AddRange(kbits.Select(k => (object)(k * 1000)).ToArray());
            cbo.SelectedIndex = Array.IndexOf(kbits, 128);
        }

        protected virtual void OnAudioCodecChanged(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnAudioFormatChanged(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnAudioBitrateChanged(object sender, CancelEventArgs e)
        {
        }

        protected void OnTestBwSuccess(TestBandwidthEventArgs e)
        {
            frmMessageBox.Show(this, string.Format(GetLocalizedText("msgTestBandwidthSuccess"), e.Kbps), GetLocalizedText("titleTestBandwidth"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected void OnTestBwFailure(TestBandwidthEventArgs e)
        {
            frmMessageBox.Show(this, string.Format(GetLocalizedText("msgTestBandwidthFailure"), e.Error), GetLocalizedText("titleTestBandwidth"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private static void FormatKbit(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem is int)
            {
                e.Value = ((int)e.ListItem / 1000).ToString();
            }
        }

        private static void Bind(ComboBox cbo, List<KeyValuePair<string, string>> items)
        {
            cbo.DataSource = null;
            cbo.DisplayMember = "Value";
            cbo.ValueMember = "Key";
            cbo.DataSource = items;
        }
    }
}
