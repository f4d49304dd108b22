// Stand-in for the native Android SDK's shared parts: the configuration that its server and the
// device would give, the record of every call that a server would receive, and the callbacks to
// C# through UnitySendMessage. The Java classes that the managers bind to are in NativeClasses.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.unity3d.player;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.renrebex.talkingtomcandyrun
{
    public static class NativeSdk
    {
        /// <summary>
        /// The environment variable that points at another configuration file.
        /// </summary>
        public const string ConfigSetting = "VALVATOR_NATIVE_CONFIG";

        public static readonly List<string> Records = new List<string>();

        private static JObject config;

        public static JObject Config
        {
            get
            {
                Load();
                return config;
            }
        }

        internal static void Load()
        {
            if (config == null)
            {
                Reset();
            }
        }

        /// <summary>
        /// Starts the SDK anew, as on a fresh install: reads the configuration again and forgets
        /// what the app set, what was recorded and that it started.
        /// </summary>
        public static void Reset()
        {
            var file = Environment.GetEnvironmentVariable(ConfigSetting)
                ?? Path.Combine(AppContext.BaseDirectory, "Android", "native-config.json");
            config = JObject.Parse(File.ReadAllText(file));
            Records.Clear();
            VALVATORHandler.Reset();
            VALVATORCountryCodeManager.Reset();
            VALVATORAgeGateManager.Reset();
            VALVATORGdprConsentManager.Reset();
            VALVATORPurchaseManager.Reset();
            VALVATORUserStateManager.Reset();
            VALVATORUtilityManager.Reset();
        }

        internal static void Record(string method, params object[] args)
        {
            var line = string.Format("{0}({1})", method, string.Join(", ", args.Select(arg =>
                arg is string[] items ? "[" + string.Join(", ", items) + "]" : arg is bool flag ? Text(flag) : arg == null ? "null" : arg.ToString())));
            Records.Add(line);
            Console.WriteLine("[native] " + line);
        }

        internal static void Send(string gameObjectName, string methodName, string message = "")
        {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, message);
        }

        internal static string Text(bool value)
        {
            return value ? "true" : "false";
        }

        internal static string Json(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? null : token.ToString(Formatting.None);
        }
    }

    /// <summary>
    /// Every Java class here; binding one (new AndroidJavaObject) loads the SDK the first time.
    /// </summary>
    public abstract class NativeClass
    {
        protected NativeClass()
        {
            NativeSdk.Load();
        }
    }
}
