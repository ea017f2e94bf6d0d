// Stand-in for the Unity engine's Application, Screen, SystemInfo and SceneManager (UnityEngine): levels and device values set by the host.
using System;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public class Application
    {
        internal static int level;
        internal static string levelName = "", pending;
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int loadedLevel { get { return level; } }
        public static NetworkReachability internetReachability { get { return reachability; } }
        public static void LoadLevel(string name) { pending = name; }
        /// <summary>
        /// Writes the URL to the console instead of opening it, unlike Unity, which opens it in the
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public sealed class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public sealed class SystemInfo
    {
        public static int systemMemorySize { get; internal set; } = 4096;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Application.level, name = Application.levelName }; }
    }
}
