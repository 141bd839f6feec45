// Stand-in for the streaming host program: its settings and properties, the outputs it keeps,
// its prompts, and a connection check and bandwidth test that open a plain TCP connection to
// the output's server. The host's streaming engine (RTMP and the rest) is not rebuilt.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddinFramework;
using XSplit.ControlLibrary;

namespace StandInHost
{
    public class AddinHost : IAddinHost
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>
        {
            { "framerate", "30" },
            { "resolution", "1920,1080" },
        };

        private TcpClient _testConnection;

        public AddinHost()
        {
            AllowCustomNIC = true;
            Channels = new List<Channel>();
        }

        public bool AllowCustomNIC { get; set; }

        public bool EnableVBRforHW { get; set; }

        /// <summary>The outputs the host keeps.</summary>
        public List<Channel> Channels { get; private set; }

        /// <summary>How long the bandwidth test writes, in milliseconds.</summary>
        public int TestBandwidthMilliseconds { get; set; } = 1000;

        public string GetProperty(string name)
        {
            string value;
            if (_properties.TryGetValue(name, out value))
            {
                return value;
            }

            // A subscription the user has not bought answers unpaid.
            return name.StartsWith("subscription:", StringComparison.Ordinal) ? "0" : "";
        }

        /// <summary>Marks a subscription as bought; only tests call this.</summary>
        public void SetSubscription(string name, bool paid)
        {
            _properties["subscription:" + name] = paid ? "1" : "0";
        }

        public void ShowPrompt(string title, string text)
        {
            frmMessageBox.Show(Form.ActiveForm, text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void DeleteChannel(Channel channel, bool save)
        {
            Channels.Remove(channel);
        }

        public object CallFunction2(string name, params object[] args)
        {
            switch (name)
            {
                case "startbwtest":
                    return StartTestConnection((StartStreamArgs)args[0], (Action<string>)args[1]);
                case "stopbwtest":
                    StopTestConnection();
                    return true;
                default:
                    return null;
            }
        }

        /// <summary>Connects to the channel's server, writes for a short time and reports the rate.</summary>
        public void TestBandwidth(Channel channel, Action<TestBandwidthEventArgs> success, Action<TestBandwidthEventArgs> failure)
        {
            try
            {
                using (var client = Connect(ServerUrl(channel, null)))
                {
                    var stream = client.GetStream();
                    stream.WriteTimeout = TestBandwidthMilliseconds;
                    var data = new byte[16 * 1024];
                    long sent = 0;
                    var watch = Stopwatch.StartNew();
                    while (watch.ElapsedMilliseconds < TestBandwidthMilliseconds)
                    {
                        stream.Write(data, 0, data.Length);
                        sent += data.Length;
                    }

                    success(new TestBandwidthEventArgs(channel, sent * 8 / watch.Elapsed.TotalMilliseconds, null));
                }
            }
            catch (Exception ex)
            {
                failure(new TestBandwidthEventArgs(channel, 0, ex.Message));
            }
        }

        private bool StartTestConnection(StartStreamArgs args, Action<string> status)
        {
            StopTestConnection();
            Uri uri;
            try
            {
                uri = ServerUrl(args.Channel, args.RtmpUrl);
            }
            catch (UriFormatException)
            {
                return false;
            }

            var client = new TcpClient();
            _testConnection = client;
            client.BeginConnect(uri.Host, Port(uri), result =>
            {
                try
                {
                    client.EndConnect(result);
                    status("NetConnection.Connect.Success");
                }
                catch (Exception)
                {
                    status("NetConnection.Connect.Failed");
                }
            }, null);
            return true;
        }

        private void StopTestConnection()
        {
            if (_testConnection != null)
            {
                _testConnection.Close();
                _testConnection = null;
            }
        }

        private static Uri ServerUrl(Channel channel, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                url = string.IsNullOrEmpty(channel.RtmpUrl) ? channel.ServerUrl : channel.RtmpUrl;
            }

            return new Uri(url);
        }

        /// <summary>The URL's port, or RTMP's 1935 when it names none.</summary>
        private static int Port(Uri uri)
        {
            return uri.IsDefaultPort || uri.Port < 0 ? 1935 : uri.Port;
        }

        private static TcpClient Connect(Uri uri)
        {
            return new TcpClient(uri.Host, Port(uri));
        }
    }
}
