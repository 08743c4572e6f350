// Stand-in for UnityEngine.Application (Unity 4) as a web player: level loading through the levels the
// host registers with Engine.RegisterLevel (deferred to the end of the frame, as in Unity), and calls
// to the surrounding web page through Application.externalCallHandler.
using System;
using System.Text;

namespace UnityEngine
{

    public class Application
    {
        // Host-settable: receives ExternalCall(fn, args) (the web page). Unset, calls are logged.
        public static Action<string, object[]> externalCallHandler;

        internal static int s_loadedLevel;
        internal static string s_loadedLevelName = "";

        public static int loadedLevel
        {
            get { return s_loadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return s_loadedLevelName; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLevel(index);
        }

        public static void LoadLevel(string name)
        {
            int index = Engine.LevelIndex(name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.RequestLevel(index);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Action<string, object[]> handler = externalCallHandler;
            if (handler != null)
            {
                handler(functionName, args ?? new object[0]);
                return;
            }
            var sb = new StringBuilder();
            sb.Append("ExternalCall ").Append(functionName).Append("(");
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    sb.Append(i > 0 ? ", " : "").Append(args[i]);
                }
            }
            sb.Append(")");
            Debug.Log(sb.ToString());
        }
    }
}
