// Stand-in for the Adjust analytics SDK for Unity (namespace com.adjust.sdk): the members the client calls, all no-ops.
using System;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }
    public enum AdjustLogLevel { Verbose = 1, Debug, Info, Warn, Error, Assert, Suppress }

    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment) { }
        public void setLogLevel(AdjustLogLevel logLevel) { }
        public void setLogDelegate(Action<string> logDelegate) { }
        public void setSendInBackground(bool sendInBackground) { }
        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink) { }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { }
        public void setRevenue(double amount, string currency) { }
    }

    public static class Adjust
    {
        /// <summary>
        /// Both do nothing here, unlike the Adjust SDK, which starts tracking and sends the event.
        /// </summary>
        public static void start(AdjustConfig adjustConfig) { }
        public static void trackEvent(AdjustEvent adjustEvent) { }
    }
}
