// Stand-in for the Android app that hosts the view: the static methods of its Java class
// com.example.welratra.worldgo.ARTools.GameUtils, which CommInterface calls. Each call is printed
// and kept; QuitUnityView closes the view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class AndroidApp
    {
        public static readonly List<string> calls = new List<string>();
        public static bool viewClosed;

        public static void CallStatic(string className, string methodName, object[] args)
        {
            string line = className.Substring(className.LastIndexOf('.') + 1) + "." + methodName + "(" + string.Join(", ", args.Select(Describe)) + ")";
            calls.Add(line);
            Console.WriteLine(line);
            if (methodName == "QuitUnityView") viewClosed = true;
        }

        static string Describe(object arg)
        {
            if (!(arg is byte[] b)) return Convert.ToString(arg);
            bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            return b.Length + " bytes" + (png ? string.Format(", PNG {0}x{1}", b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) : "");
        }
    }
}
