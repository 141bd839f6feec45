/*
 * Tests the connection check that runs when OK saves an RTMP output, and the URL and stream name
 * given when a stream starts. The check is switched by two environment variables. SetConfig sets
 * both variables and resets two private static fields of OAuthCustom by reflection, and WithConfig
 * restores the defaults in finally, even when the action throws. The stream-start test builds each
 * Channel by hand and calls CheckRtmp directly without showing the dialog.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using SplitMediaLabs.Xsplit.AddinFramework;
using Xunit;
using static CustomRTMP.Tests.DialogDriver;

namespace CustomRTMP.Tests
{
    public class StreamStartTests
    {
        private static CustomRtmpProps AddRtmp(DialogDriver driver, int port)
        {
            return driver.Run(null, d =>
            {
                FillRtmp(d, port);
                Click(d, "btnOK");
            });
        }

        /// <summary>Runs with the two switches set, clearing what OAuthCustom caches for the life of the process.</summary>
        internal static void WithConfig(string validate, string skipPortCheck, Action action)
        {
            SetConfig(validate, skipPortCheck);
            try
            {
                action();
            }
            finally
            {
                // Null removes both variables, so later tests run with the default behaviour.
                SetConfig(null, null);
            }
        }

        private static void SetConfig(string validate, string skipPortCheck)
        {
            Environment.SetEnvironmentVariable("VALIDATECUSTOMRTMPCONNECTION", validate);
            Environment.SetEnvironmentVariable("SKIPPOSTSTARTSTREAMPORTCHECKONCUSTOMRTMP", skipPortCheck);
            foreach (var name in new[] { "validateRtmpConnection", "skipPostStartStreamPortCheck" })
            {
                // Setting null clears the cached value; GetField returns null and this line throws
                // if a field of that name does not exist.
                typeof(OAuthCustom).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void ConnectionCheckOnOk_SavesWithAServerAndRefusesWithout()
        {
            var listener = Server();
            try
            {
                var driver = new DialogDriver();
                var dialog = AddRtmp(driver, Port(listener));
                Assert.Equal(DialogResult.OK, driver.Result);
                // No message box means the check passed without comment.
                Assert.Empty(driver.Messages);
                Assert.Equal("rtmp", dialog.Channel.ServiceType);
            }
            finally
            {
                listener.Stop();
            }

            var refused = new DialogDriver();
            var started = DateTime.UtcNow;
            AddRtmp(refused, ClosedPort());
            // A refused port must fail within 10 seconds.
            Assert.True(DateTime.UtcNow - started < TimeSpan.FromSeconds(10));
            // The refusal kept the dialog open, so the driver aborted it.
            Assert.Equal(DialogResult.Abort, refused.Result);
            Assert.Contains("Could not connect", refused.Messages[0]);
        }

        [Fact]
        public void ConfigurationSwitches_SkipTheCheckAndThePortCheck()
        {
            // With validation off and the port check skipped, OK saves even toward a closed port.
            WithConfig("false", "true", () =>
            {
                var driver = new DialogDriver();
                var dialog = AddRtmp(driver, ClosedPort());
                Assert.Equal(DialogResult.OK, driver.Result);

                var args = new StartStreamArgs(dialog.Channel, true);
                Assert.True(dialog.OAuth.CheckRtmp(args));
                // CheckRtmp carries the skip switch over into the start arguments.
                Assert.True(args.SkipPostStartStreamPortCheck);
            });
        }

        [Fact]
        public void StreamStart_GivesServerAndStreamNamePerServiceType()
        {
            Func<Action<Channel>, StartStreamArgs> start = change =>
            {
                // Base channel: rtmp with recording and delay on; each case changes only what it
                // tests.
                var channel = new Channel { ServiceType = "rtmp", RtmpUrl = "rtmp://127.0.0.1/live", ServerUrl = "", StreamName = "abc", RecordStream = true, Delay = 1 };
                change(channel);
                // Never shown and given no Host; only its OAuth object is used.
                var dialog = new CustomRtmpProps { Channel = channel };
                var args = new StartStreamArgs(channel, true);
                Assert.True(dialog.OAuth.CheckRtmp(args));
                return args;
            };

            var whip = start(c => { c.ServiceType = "whip"; c.ServerUrl = "example.invalid/whip"; });
            Assert.Equal("whip://example.invalid/whip", whip.RtmpUrl);
            Assert.False(whip.Channel.RecordStream);

            var srt = start(c => { c.ServiceType = "srt"; c.ServerUrl = "srt://127.0.0.1:9000"; });
            Assert.Equal("srt://127.0.0.1:9000", srt.RtmpUrl);
            // srt, and rtsp below, pass ServerUrl through unchanged and turn the delay off.
            Assert.Equal(0, srt.Channel.Delay);

            var rtsp = start(c => { c.ServiceType = "rtsp"; c.ServerUrl = "rtsp://127.0.0.1/live"; });
            Assert.Equal("rtsp://127.0.0.1/live", rtsp.RtmpUrl);
            Assert.Equal(0, rtsp.Channel.Delay);

            var rtmp = start(c => { c.Username = "alice"; c.Password = "secret"; });
            // With both name and password set, they are copied into the rtmp_user and rtmp_pwd
            // settings, and rtmp keeps its delay.
            Assert.Equal(new[] { "rtmp://127.0.0.1/live", "abc", "alice", "secret" }, new[] { rtmp.RtmpUrl, rtmp.StreamName, rtmp.Channel.GetRtmpConfig("rtmp_user"), rtmp.Channel.GetRtmpConfig("rtmp_pwd") });
            Assert.Equal(1, rtmp.Channel.Delay);

            // A user name with no password removes both settings, including an older rtmp_user
            // value.
            var onlyUser = start(c => { c.Username = "alice"; c.SetRtmpConfig("rtmp_user", "old"); });
            Assert.Null(onlyUser.Channel.GetRtmpConfig("rtmp_user"));
            Assert.Null(onlyUser.Channel.GetRtmpConfig("rtmp_pwd"));

            // A missing field throws ShowMessageException with a message that names the field.
            Assert.Contains("stream name", Assert.Throws<ShowMessageException>(() => start(c => c.StreamName = "")).Message);
            Assert.Contains("server URL", Assert.Throws<ShowMessageException>(() => start(c => c.RtmpUrl = "")).Message);
        }
    }
}
