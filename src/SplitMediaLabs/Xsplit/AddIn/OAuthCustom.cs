/*
 * Supplies the RTMP target for a custom channel and, when configuration enables it, probes the
 * server before streaming. CheckRtmp(StartStreamArgs) first builds the URL and stream name through
 * GetRtmp, then starts a host bandwidth test whose callback, OnRtmpCmdRecv, records connection and
 * publish outcomes in nullable flags and signals a ManualResetEvent. CheckRtmp polls that event
 * until a result arrives or the timeout passes, stops the test and reports whether the connection
 * succeeded. The flags and event are instance state shared between the waiting call and the
 * callback, so ResetRtmpStatus must run before each test.
 */
namespace SplitMediaLabs.Xsplit.AddIn
{
    using System;
    using System.Text.RegularExpressions;
    using System.Threading;
    using SplitMediaLabs.Xsplit.AddinFramework;
    using SplitMediaLabs.Xsplit.AddinFramework.Classes;

    public class OAuthCustom : OAuth
    {
        private const string BroadcastConnectFailedPattern = @"NetConnection.Connect.(Rejected|Failed)";
        private const string NetConnectionConnectSuccess = @"NetConnection.Connect.Success";
        private const string NetStreamPublishStart = @"NetStream.Publish.Start";
        private const string NetStreamPublishRejected = @"NetStream.Publish.(Rejected|Denied|BadName)";
        private CustomRtmpProps _parent;
        private IAddinHost host;
        private ManualResetEvent mre;
        private bool isBwtStarted;

        /// <summary>
        /// Each flag stays null until a matching host message is seen and is then set to true;
        /// nothing here sets them to false, so HasValue means the event occurred.
        /// </summary>
        internal bool? _connectionRejected, _connectSuccess, _connectAuthSuccess, _connectAuthRejected;

        /// <summary>
        /// Lazily cached settings: each property below reads its value through
        /// StaticClass.CheckConfig on first use, passing the shown default, and never rereads it
        /// because the fields are static.
        /// </summary>
        private static bool? skipPostStartStreamPortCheck;
        private static bool? validateRtmpConnection;
        private static long? validateRtmpConnectionTimeout;

        internal static bool SkipPostStartStreamPortCheck
        {
            get
            {
                if (!skipPostStartStreamPortCheck.HasValue)
                {
                    skipPostStartStreamPortCheck = StaticClass.CheckConfig<bool>("SKIPPOSTSTARTSTREAMPORTCHECKONCUSTOMRTMP", "skippoststartstreamportcheckoncustomrtmp", false);
                }

                return skipPostStartStreamPortCheck.Value;
            }
        }

        internal static bool ValidateRtmpConnection
        {
            get
            {
                if (!validateRtmpConnection.HasValue)
                {
                    validateRtmpConnection = StaticClass.CheckConfig<bool>("VALIDATECUSTOMRTMPCONNECTION", "validatecustomrtmpconnection", true);
                }

                return validateRtmpConnection.Value;
            }
        }

        /// <summary>
        /// Timeout in milliseconds for the probe loop in CheckRtmp, which counts in 200 ms steps;
        /// with the default 3000 the loop makes at most 15 waits.
        /// </summary>
        internal static long ValidateRtmpConnectionTimeout
        {
            get
            {
                if (!validateRtmpConnectionTimeout.HasValue)
                {
                    validateRtmpConnectionTimeout = StaticClass.CheckConfig<long>("VALIDATECUSTOMRTMPCONNECTIONTIMEOUT", "validatecustomrtmpconnectiontimeout", 3000);
                }

                return validateRtmpConnectionTimeout.Value;
            }
        }

        public OAuthCustom(CustomRtmpProps parent)
        {
            this._parent = parent;
        }

        /// <summary>
        /// This overload passes unconditionally; only the overload taking StartStreamArgs probes
        /// the server.
        /// </summary>
        public override bool CheckRtmp()
        {
            return true;
        }

        public override bool CheckRtmp(StartStreamArgs streamArgs)
        {
            var isOk = this.GetRtmp(streamArgs);
            // Probing happens only when GetRtmp succeeds and validation is enabled; otherwise, or
            // when the parent has no host, the GetRtmp result is returned as is.
            if (isOk && ValidateRtmpConnection)
            {
                this.host = this._parent.Host;
                if (this.host != null)
                {
                    // Flags must be cleared first because the wait loop ends as soon as a success
                    // or rejection flag has a value; values left from a previous check would end
                    // it at once.
                    this.ResetRtmpStatus();

                    // An event left from an earlier call is closed before being replaced.
                    if (this.mre != null)
                    {
                        this.mre.Close();
                    }

                    try
                    {
                        this.mre = new ManualResetEvent(false);

                        this.startBwTest(streamArgs);

                        // Waits in 200 ms slices so messages are pumped between waits and the
                        // elapsed time is tracked. Example: timeout 3000 gives waitFor 200, 400,
                        // up to 3000, so at most 15 waits before giving up.
                        long waitFor = 0;
                        do
                        {
                            if (this.mre.WaitOne(200))
                            {
                                break;
                            }

                            waitFor += 200;
                        } while (waitFor < ValidateRtmpConnectionTimeout 
                                && !this._connectSuccess.HasValue 
                                && !this._connectionRejected.HasValue 
                                && !this._connectAuthRejected.HasValue
                                && !XSplit.ControlLibrary.Utils.DoEvents()); // Also need to accomplish message processing somewhere

                        // The test is stopped only if startBwTest reported that it started.
                        this.stopBwTest(true);
                    }
                    finally
                    {
                        // Reset and close anyway
                        this.mre.Close();
                        // Nulling the field makes late OnRtmpCmdRecv calls skip Set on the closed
                        // event.
                        this.mre = null;
                    }

                    // True only if a connect success message was recorded; a timeout or a
                    // rejection before it yields false. The publish outcome flags do not affect
                    // the result.
                    return this._connectSuccess.GetValueOrDefault(false);
                }
            }

            return isOk;
        }

        /// <summary>
        /// With checkIfNeeded false the host is told to stop even if no test is recorded as
        /// running.
        /// </summary>
        private void stopBwTest(bool checkIfNeeded = true)
        {
            if (!checkIfNeeded || this.isBwtStarted)
            {
                this.host.CallFunction2("stopbwtest");
                this.isBwtStarted = false;
            }
        }

        private void startBwTest(StartStreamArgs streamArgs)
        {
            // The host's return value, cast to bool, records whether the test started;
            // OnRtmpCmdRecv is handed over as the callback for each RTMP status message.
            this.isBwtStarted = (bool)this.host.CallFunction2("startbwtest", streamArgs, new Action<string>(this.OnRtmpCmdRecv));
        }

        /// <summary>
        /// Matches each host message case-insensitively against the status patterns, setting a flag
        /// only the first time it matches. Either rejection wakes the waiting CheckRtmp
        /// immediately, and connect success does too. A message such as NetStream.Publish.Start
        /// sets _connectAuthSuccess but wakes no one.
        /// </summary>
        private void OnRtmpCmdRecv(string cmd)
        {
            SplitMediaLabs.Xsplit.AddinFramework.Utils.WriteToDebugView(cmd);
            if ((!this._connectionRejected.HasValue) && Regex.IsMatch(cmd, BroadcastConnectFailedPattern, RegexOptions.IgnoreCase))
            {
                this._connectionRejected = true;
            }
            if (!this._connectSuccess.HasValue && Regex.IsMatch(cmd, NetConnectionConnectSuccess, RegexOptions.IgnoreCase))
            {
                this._connectSuccess = true;
            }
            if (!this._connectAuthSuccess.HasValue && Regex.IsMatch(cmd, NetStreamPublishStart, RegexOptions.IgnoreCase))
            {
                this._connectAuthSuccess = true;
            }
            if (!this._connectAuthRejected.HasValue && Regex.IsMatch(cmd, NetStreamPublishRejected, RegexOptions.IgnoreCase))
            {
                this._connectAuthRejected = true;
            }

            if (this._connectionRejected.GetValueOrDefault(false) || this._connectAuthRejected.GetValueOrDefault(false))
            {
                // The event is null outside a running check, so messages arriving then only update
                // flags.
                if (this.mre != null)
                {
                    this.mre.Set();
                }
                return;
            }

            if (this._connectSuccess.GetValueOrDefault(false))
            {
                if (this.mre != null)
                {
                    this.mre.Set();
                }
            }
        }

        private void ResetRtmpStatus()
        {
            this._connectSuccess = this._connectAuthRejected = this._connectAuthSuccess = this._connectionRejected = null;
        }

        /// <summary>
        /// Fills the URL and stream name from the parent's channel and always returns true;
        /// problems are reported by throwing ShowMessageException. With no parent or channel both
        /// outputs stay null.
        /// </summary>
        public override bool GetRtmp(out string rtmpUrl, out string streamName)
        {
            rtmpUrl = streamName = null;
            if (this._parent != null)
            {
                var channel = this._parent.Channel;
                if (channel != null)
                {
                    rtmpUrl = channel.RtmpUrl;
                    streamName = channel.StreamName;
                    // ValidateServerUrl receives rtmpUrl by reference and may change it, so the
                    // emptiness check comes after it.
                    this._parent.ValidateServerUrl(ref rtmpUrl, channel);

                    if (string.IsNullOrEmpty(rtmpUrl))
                    {
                        throw new ShowMessageException(this._parent.GetLocalizedText("ServerUrlIsEmpty"));
                    }

                    // WHIP special handling
                    if (channel.IsWhipServiceTypeNow)
                    {
                        // No recording
                        channel.RecordStream = false;
                    }
                    else if ("srt".Equals(channel.ServiceType) || "rtsp".Equals(channel.ServiceType))
                    {
                        // No delay
                        channel.Delay = 0;
                    }
                    else if (!rtmpUrl.StartsWith("rtp://", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // RTMP or RTMPE
                        if (string.IsNullOrEmpty(streamName))
                        {
                            throw new ShowMessageException(this._parent.GetLocalizedText("StreamNameIsEmpty"));
                        }

                        // Credentials are set only when both are non-empty; otherwise both
                        // settings are given null, so a lone username or password is not set on
                        // its own.
                        if (!string.IsNullOrEmpty(channel.Username) && !string.IsNullOrEmpty(channel.Password))
                        {
                            channel.SetRtmpConfig("rtmp_user", channel.Username);
                            channel.SetRtmpConfig("rtmp_pwd", channel.Password);
                        }
                        else
                        {
                            channel.SetRtmpConfig("rtmp_user", null);
                            channel.SetRtmpConfig("rtmp_pwd", null);
                        }
                    }
                }
            }

            return true;
        }

        public override bool GetRtmp(StartStreamArgs streamArgs)
        {
            // The flag is only raised here, never cleared, so a true already on streamArgs is
            // kept.
            if (SkipPostStartStreamPortCheck)
            {
                streamArgs.SkipPostStartStreamPortCheck = true;
            }

            return base.GetRtmp(streamArgs);
        }
    }
}
