// Stand-in for the streaming host's output settings (Channel): the properties and the extra
// "rtmp config" entries that the add-in reads and writes, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public class Channel
    {
        internal static readonly string[] X264PresetNames = { "ultrafast", "superfast", "veryfast", "faster", "fast", "medium", "slow", "slower", "veryslow", "placebo" };
        internal static readonly string[] NvencPresetNames = { "DEFAULT", "HQ", "HP", "LOW_LATENCY", "LOW_LATENCY_HQ", "LOW_LATENCY_HP" };

        private Dictionary<string, string> _extraConfig = new Dictionary<string, string>();

        public string ABitRate { get; set; }
        public string ACodec { get; set; }
        public string AspectMode { get; set; }
        public string AudioFormat { get; set; }
        public string BFrames { get; set; }
        public string BufferSize { get; set; }
        public string CBR { get; set; }
        public string CodecCommands { get; set; }
        public string Description { get; set; }
        public string File { get; set; }
        public string FlashUserAgent { get; set; }
        public string Framerate { get; set; }
        public string Frametime { get; set; }
        public string KeyInt { get; set; }
        public string Link { get; set; }
        public string LookAhead { get; set; }
        public string MaxBitrate { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string Preset { get; set; }
        public string Quality { get; set; }
        public string RecordingFileType { get; set; }
        public string RtmpUrl { get; set; }
        public string ServerUrl { get; set; }
        public string ServiceName { get; set; }
        public string ServiceType { get; set; }
        public string SpatialAQ { get; set; }
        public string StreamName { get; set; }
        public string TemporalAQ { get; set; }
        public string TwoPass { get; set; }
        public string Username { get; set; }
        public string VCodec { get; set; }
        public bool AdaptiveBR { get; set; }
        public bool DontUseDefaultMixerFPS { get; set; }
        public bool DontUseDefaultMixerResolution { get; set; }
        public bool RecordStream { get; set; }
        public bool? Multitrack { get; set; }
        public int Delay { get; set; }
        public int VideoWidth { get; set; }
        public int VideoHeight { get; set; }

        /// <summary>The name the host shows for the output.</summary>
        public string DisplayName
        {
            get { return Name; }
        }

        /// <summary>The x264 preset names that the channel's preset holds.</summary>
        public string[] X264Presets
        {
            get { return PresetNames(X264PresetNames); }
        }

        /// <summary>The NVENC preset names that the channel's preset holds.</summary>
        public string[] NVENCPresets
        {
            get { return PresetNames(NvencPresetNames); }
        }

        public bool IsWhipServiceTypeNow
        {
            get { return IsWhipServiceType(ServiceType); }
        }

        internal IDictionary<string, string> ExtraConfig
        {
            get { return _extraConfig; }
        }

        public static bool IsWhipServiceType(object serviceType)
        {
            return "whip".Equals(serviceType as string, StringComparison.OrdinalIgnoreCase);
        }

        public string GetRtmpConfig(string key)
        {
            string value;
            return _extraConfig.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>Sets an extra setting; null removes it.</summary>
        public void SetRtmpConfig(string key, string value)
        {
            if (value == null)
            {
                _extraConfig.Remove(key);
            }
            else
            {
                _extraConfig[key] = value;
            }
        }

        public Channel Clone()
        {
            var clone = (Channel)MemberwiseClone();
            clone._extraConfig = new Dictionary<string, string>(_extraConfig);
            return clone;
        }

        private string[] PresetNames(string[] known)
        {
            return (Preset ?? "").Split('&').Where(p => known.Contains(p)).ToArray();
        }
    }
}
