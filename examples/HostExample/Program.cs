/*
 * Drives CustomRtmpProps the way the streaming host would, from a console program that shows the
 * WinForms dialog modally. After printing the output type's static description, it loops: the
 * first pass opens the dialog in adding mode with no channel, and later passes reopen it on the
 * last saved channel. Each OK result replaces the previous channel in the host's channel list,
 * prints its settings and runs the stream-start check through the dialog's auth object while the
 * dialog is still open. The loop ends when the dialog takes the channel out of the host, closes
 * with anything but OK, or leaves no channel.
 */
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
                // isAdding is true only on the first pass, when Channel is also null;
                // ChannelProps.OnLoad sets adding mode for a null channel anyway.
                using (var dialog = new CustomRtmpProps { Host = host, Channel = channel, isAdding = channel == null })
                {
                    var result = dialog.ShowDialog();
                    // This is checked before the dialog result. A dialog that deletes the saved
                    // output takes it out of host.Channels, and that ends the run whichever button
                    // closed the dialog.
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

                    // The old channel is taken out before the new one is added, so the host keeps
                    // one output from this loop at a time.
                    host.Channels.Remove(channel);
                    channel = dialog.Channel;
                    host.Channels.Add(channel);
                    Print(channel);
                    // This runs inside the using block, so the dialog and its OAuth object are not
                    // disposed yet.
                    StartBroadcast(dialog, channel);
                }
            }
        }

        private static void Print(Channel c)
        {
            Console.WriteLine("Saved channel:");
            // The settings are name/value pairs flattened into one string array, and the loop
            // below reads them two at a time, so the count must stay even. The password prints
            // only as "(set)" or empty. A null Multitrack prints as an empty string, because
            // Nullable.ToString gives "" when there is no value.
            var settings = new[]
            {
                "Name", c.Name, "Description", c.Description, "Link", c.Link, "ServiceType", c.ServiceType,
                "RtmpUrl", c.RtmpUrl, "ServerUrl", c.ServerUrl, "StreamName", c.StreamName,
                "Username", c.Username, "Password", string.IsNullOrEmpty(c.Password) ? "" : "(set)",
                "VCodec", c.VCodec, "Preset", c.Preset, "CodecCommands", c.CodecCommands, "Quality", c.Quality, "KeyInt", c.KeyInt,
                "MaxBitrate", c.MaxBitrate, "BufferSize", c.BufferSize, "CBR", c.CBR, "AdaptiveBR", c.AdaptiveBR.ToString(),
                "VideoWidth", c.VideoWidth.ToString(), "VideoHeight", c.VideoHeight.ToString(), "Framerate", c.Framerate, "Frametime", c.Frametime, "AspectMode", c.AspectMode,
                "ACodec", c.ACodec, "AudioFormat", c.AudioFormat, "ABitRate", c.ABitRate,
                "RecordStream", c.RecordStream.ToString(), "Multitrack", c.Multitrack.ToString(),
                "Delay", c.Delay.ToString(), "rtmp_delay", c.GetRtmpConfig("rtmp_delay"), "rtmp_2ch", c.GetRtmpConfig("rtmp_2ch"),
            };
            for (var i = 0; i < settings.Length; i += 2)
            {
                Console.WriteLine("  {0}: {1}", settings[i], settings[i + 1]);
            }
        }

        private static void StartBroadcast(CustomRtmpProps dialog, Channel channel)
        {
            var args = new StartStreamArgs(channel, true);
            try
            {
                var ok = dialog.OAuth.CheckRtmp(args);
                // RtmpUrl and StreamName are read from args after CheckRtmp, so they show whatever
                // the check left there.
                Console.WriteLine("Stream start: {0} {1} -> {2} (skip port check: {3})", args.RtmpUrl, args.StreamName, ok ? "ok" : "failed", args.SkipPostStartStreamPortCheck);
            }
            catch (ShowMessageException ex)
            {
                // A refused start arrives as ShowMessageException. Its message is printed, and
                // Main's loop goes on to reopen the dialog.
                Console.WriteLine("Stream start refused: {0}", ex.Message);
            }
        }
    }
}
