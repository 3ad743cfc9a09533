// Stand-in for Unity's Debug: writes to the console and to the host's log (Engine.Log). Debug.DrawRay and
// Gizmos draw in the editor only: nothing is drawn here.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// The level survives only as a text prefix, which Unity does not add, and every context
        /// argument below is ignored, so no logged line is linked to an object as it is in Unity.
        /// </summary>
        static void Write(string level, object message)
        {
            string line = level + Convert.ToString(message);
            Engine.Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
