using System;
using System.IO;
using com.renrebex.talkingtomcandyrun;
using com.unity3d.player;

namespace VALVATOR.Tests
{
    /// <summary>
    /// Each test starts the native side anew from the tests' own configuration, with PlayerPrefs
    /// in a folder of their own.
    /// </summary>
    public abstract class NativeTests
    {
        static NativeTests()
        {
            Environment.SetEnvironmentVariable(NativeSdk.ConfigSetting, Path.Combine(AppContext.BaseDirectory, "native-config.json"));
            Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Path.Combine(Path.GetTempPath(), "valvator-tests-" + Guid.NewGuid()));
        }

        protected NativeTests()
        {
            // Delivers what an earlier test left queued, then starts afresh.
            Frame();
            NativeSdk.Reset();
        }

        protected static void Frame()
        {
            UnityPlayer.RunFrame();
        }
    }
}
