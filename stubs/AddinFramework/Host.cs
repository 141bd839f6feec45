// Stand-in for the streaming host's add-in contracts: the host interface, the stream-start
// handler base (OAuth), its arguments and the small types that travel with them.
using System;
using System.Windows.Forms;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    /// <summary>What the host offers an add-in.</summary>
    public interface IAddinHost
    {
        bool AllowCustomNIC { get; }

        bool EnableVBRforHW { get; }

        /// <summary>A host value such as "framerate", "resolution" ("w,h") or "subscription:NAME" ("1" when paid).</summary>
        string GetProperty(string name);

        void ShowPrompt(string title, string text);

        void DeleteChannel(Channel channel, bool save);

        /// <summary>Runs a host function by name: "startbwtest" (StartStreamArgs, Action&lt;string&gt; status) and "stopbwtest".</summary>
        object CallFunction2(string name, params object[] args);
    }

    public interface IAuth
    {
        bool CheckRtmp(StartStreamArgs streamArgs);
    }

    /// <summary>The handler the host asks for the server address and stream name when a broadcast starts.</summary>
    public abstract class OAuth : IAuth
    {
        public virtual bool CheckRtmp()
        {
            return true;
        }

        public virtual bool CheckRtmp(StartStreamArgs streamArgs)
        {
            return GetRtmp(streamArgs);
        }

        public abstract bool GetRtmp(out string rtmpUrl, out string streamName);

        /// <summary>Fills the arguments with the server address and stream name of the add-in.</summary>
        public virtual bool GetRtmp(StartStreamArgs streamArgs)
        {
            string rtmpUrl, streamName;
            var isOk = GetRtmp(out rtmpUrl, out streamName);
            streamArgs.RtmpUrl = rtmpUrl;
            streamArgs.StreamName = streamName;
            return isOk;
        }
    }

    public class StartStreamArgs : EventArgs
    {
        public StartStreamArgs(Channel channel, bool isBroadcast)
        {
            Channel = channel;
            IsBroadcast = isBroadcast;
        }

        public Channel Channel { get; private set; }

        /// <summary>True when a real broadcast starts, false for a test connection.</summary>
        public bool IsBroadcast { get; private set; }

        public string FlashUserAgent { get; set; }

        public bool SkipPostStartStreamPortCheck { get; set; }

        public string RtmpUrl { get; set; }

        public string StreamName { get; set; }
    }

    /// <summary>An error whose message the host shows to the user.</summary>
    public class ShowMessageException : Exception
    {
        public ShowMessageException(string message)
            : base(message)
        {
        }
    }

    public class TestBandwidthEventArgs : EventArgs
    {
        public TestBandwidthEventArgs(Channel channel, double kbps, string error)
        {
            Channel = channel;
            Kbps = kbps;
            Error = error;
        }

        public Channel Channel { get; private set; }

        /// <summary>The measured upload rate in kbit/s.</summary>
        public double Kbps { get; private set; }

        public string Error { get; private set; }
    }

    [Flags]
    public enum BitrateEncoding : byte
    {
        CfrVbr = 0,
        CrfCbr = 1,
        StrictCbr = 2,
        AverMedia = 4,
    }

    public static class Win32
    {
        /// <summary>Answers from the window behind the handle, since there is no user32 here.</summary>
        public static bool IsWindowTopMost(IntPtr handle)
        {
            var form = Control.FromHandle(handle) as Form;
            return form != null && form.TopMost;
        }
    }
}
