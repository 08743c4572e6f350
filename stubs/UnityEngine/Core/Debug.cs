// Stand-in for UnityEngine.Debug (Unity 4): the log. Lines go to Console.Out as "[Log] ...",
// "[Warning] ...", "[Error] ..." and "[Exception] ...", or to Debug.sink when the host sets one.
// Drawing calls draw nothing.
using System;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public class Debug
    {
        // Host-settable: receives each whole log line instead of Console.Out.
        public static Action<string> sink;

        static void Write(string kind, object message)
        {
            string text = "[" + kind + "] " + (message == null ? "Null" : message.ToString());
            Action<string> s = sink;
            if (s != null)
            {
                s(text);
            }
            else
            {
                Console.Out.WriteLine(text);
            }
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        /// <summary>
        /// The context argument is ignored in this stub. In Unity it names the object that the
        /// editor's console selects when the message is clicked.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        // Prints the exception's type, message and the top stack frame in the game's own code.
        public static void LogException(Exception exception, Object context)
        {
            while (exception is TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            string text = exception.GetType().Name + ": " + exception.Message;
            string where = TopFrame(exception);
            if (where != null)
            {
                text += " (at " + where + ")";
            }
            Write("Exception", text);
        }

        static string TopFrame(Exception exception)
        {
            StackFrame[] frames;
            try
            {
                frames = new StackTrace(exception, true).GetFrames();
            }
            catch (Exception)
            {
                return null;
            }
            if (frames == null || frames.Length == 0)
            {
                return null;
            }
            StackFrame pick = null;
            Assembly stubs = typeof(Debug).Assembly;
            foreach (StackFrame f in frames)
            {
                MethodBase m = f.GetMethod();
                if (m == null || m.DeclaringType == null)
                {
                    continue;
                }
                Assembly a = m.DeclaringType.Assembly;
                if (a != stubs && a != typeof(object).Assembly && !a.GetName().Name.StartsWith("System", StringComparison.Ordinal))
                {
                    pick = f;
                    break;
                }
            }
            if (pick == null)
            {
                pick = frames[0];
            }
            MethodBase method = pick.GetMethod();
            if (method == null)
            {
                return null;
            }
            string text = Describe(method);
            string file = pick.GetFileName();
            if (file != null)
            {
                text += " in " + System.IO.Path.GetFileName(file) + ":" + pick.GetFileLineNumber();
            }
            return text;
        }

        // "Type.Method", with compiler-made iterator and lambda classes shown as their method.
        static string Describe(MethodBase method)
        {
            Type t = method.DeclaringType;
            string name = method.Name;
            while (t.DeclaringType != null && t.Name.IndexOf('<') >= 0)
            {
                int a = t.Name.IndexOf('<');
                int b = t.Name.IndexOf('>');
                if (b > a + 1)
                {
                    name = t.Name.Substring(a + 1, b - a - 1);
                }
                t = t.DeclaringType;
            }
            return t.FullName + "." + name;
        }

        /// <summary>
        /// This stub's empty body draws nothing. Unity's Debug.DrawLine draws the line in the
        /// editor's Scene view, for one frame by default.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }
}
