using System;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using SplitMediaLabs.Xsplit.AddinFramework;
using StandInHost;

namespace HostExample
{
    /// <summary>
    /// Does what the streaming host does with the add-in: lists the output type, opens the
    /// properties dialog to add an output, prints what was saved, starts the broadcast's
    /// stream-start check, and opens the dialog again on the saved output until Cancel.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Console.WriteLine("Output type: {0} ({1}, {2}), icon {3}x{4}", CustomRtmpProps.MenuName, CustomRtmpProps.ServiceName, CustomRtmpProps.ServiceId, CustomRtmpProps.ServiceIcon.Width, CustomRtmpProps.ServiceIcon.Height);

            var host = new AddinHost();
            Channel channel = null;
            while (true)
            {
                using (var dialog = new CustomRtmpProps { Host = host, Channel = channel, isAdding = channel == null })
                {
                    var result = dialog.ShowDialog();
                    if (channel != null && !host.Channels.Contains(channel))
                    {
                        Console.WriteLine("Output removed: {0}", channel.Name);
                        return;
                    }

                    if (result != DialogResult.OK || dialog.Channel == null)
                    {
                        Console.WriteLine("Cancelled: no channel.");
                        return;
                    }

                    host.Channels.Remove(channel);
                    channel = dialog.Channel;
                    host.Channels.Add(channel);
                    Print(channel);
                    StartBroadcast(dialog, channel);
                }
            }
        }

        private static void Print(Channel c)
        {
            Console.WriteLine("Saved channel:");
            Console.WriteLine("  Name: {0}", c.Name);
            Console.WriteLine("  Description: {0}", c.Description);
            Console.WriteLine("  Link: {0}", c.Link);
            Console.WriteLine("  ServiceType: {0}", c.ServiceType);
            Console.WriteLine("  RtmpUrl: {0}", c.RtmpUrl);
            Console.WriteLine("  ServerUrl: {0}", c.ServerUrl);
            Console.WriteLine("  StreamName: {0}", c.StreamName);
            Console.WriteLine("  Username: {0}  Password: {1}", c.Username, string.IsNullOrEmpty(c.Password) ? "" : "(set)");
            Console.WriteLine("  VCodec: {0}  Preset: {1}  CodecCommands: {2}", c.VCodec, c.Preset, c.CodecCommands);
            Console.WriteLine("  MaxBitrate: {0}  BufferSize: {1}  CBR: {2}  AdaptiveBR: {3}", c.MaxBitrate, c.BufferSize, c.CBR, c.AdaptiveBR);
            Console.WriteLine("  Quality: {0}  KeyInt: {1}  Size: {2}x{3}  Framerate: {4}  Frametime: {5}  AspectMode: {6}", c.Quality, c.KeyInt, c.VideoWidth, c.VideoHeight, c.Framerate, c.Frametime, c.AspectMode);
            Console.WriteLine("  ACodec: {0}  AudioFormat: {1}  ABitRate: {2}", c.ACodec, c.AudioFormat, c.ABitRate);
            Console.WriteLine("  RecordStream: {0}  Multitrack: {1}", c.RecordStream, c.Multitrack);
            Console.WriteLine("  Delay: {0}  rtmp_delay: {1}  rtmp_2ch: {2}", c.Delay, c.GetRtmpConfig("rtmp_delay"), c.GetRtmpConfig("rtmp_2ch"));
        }

        private static void StartBroadcast(CustomRtmpProps dialog, Channel channel)
        {
            var args = new StartStreamArgs(channel, true);
            try
            {
                var ok = dialog.OAuth.CheckRtmp(args);
                Console.WriteLine("Stream start: {0} {1} -> {2} (skip port check: {3})", args.RtmpUrl, args.StreamName, ok ? "ok" : "failed", args.SkipPostStartStreamPortCheck);
            }
            catch (ShowMessageException ex)
            {
                Console.WriteLine("Stream start refused: {0}", ex.Message);
            }
        }
    }
}
