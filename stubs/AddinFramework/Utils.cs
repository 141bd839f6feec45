// Stand-in for the streaming host's framework helpers (Utils) and its switches (StaticClass).
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public static class Utils
    {
        /// <summary>The characters a file name may not hold on the host's platform, escaped for a regex character class.</summary>
        public static readonly string InvalidPathChars = Regex.Escape("\\/:*?\"<>|");

        public static readonly bool IsGopSupported = true;

        public static readonly string CoreAssemblyTitle = "Streaming Host";

        private static float? _dpiScaleX;

        public static float DpiScaleX
        {
            get
            {
                if (!_dpiScaleX.HasValue)
                {
                    using (var bitmap = new Bitmap(1, 1))
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        _dpiScaleX = graphics.DpiX / 96f;
                    }
                }

                return _dpiScaleX.Value;
            }
        }

        /// <summary>The host's file version.</summary>
        public static string AssemblyFileVersion
        {
            get { return FileVersionInfo.GetVersionInfo(typeof(Utils).Assembly.Location).FileVersion; }
        }

        public static Channel GetClone(Channel channel)
        {
            return channel == null ? null : channel.Clone();
        }

        public static string SafeEscapeDataString(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }

        public static void WriteToDebugView(string message)
        {
            Trace.WriteLine(message);
        }
    }
}

namespace SplitMediaLabs.Xsplit.AddinFramework.Classes
{
    public static class StaticClass
    {
        public static bool RestructureMainMenuForXbc5003 = true;
        public static bool ShareOutputWithRecording = true;
        public static bool StreamBWAutoAdjust = true;
        public static bool EnableVbvBufferUIForNvenc = true;
        public static bool KeepMainWindowAlwaysOnTop = false;

        /// <summary>The environment variable, else the application setting, else the fallback.</summary>
        public static T CheckConfig<T>(string environmentName, string configName, T fallback)
        {
            var value = Environment.GetEnvironmentVariable(environmentName);
            if (string.IsNullOrEmpty(value))
            {
                value = ConfigurationManager.AppSettings[configName];
            }

            if (string.IsNullOrEmpty(value))
            {
                return fallback;
            }

            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
        }
    }
}
