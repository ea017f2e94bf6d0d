// Stand-in for the Unity player's own loop, which Unity has no API for: scenes by name, frames, input and device values, reset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EngineHost
{
    public static class Host
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static double fixedTime;

        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) throw new ArgumentException("No scene named " + name);
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g.transform.parent is null && !g.dontDestroy) Engine.DestroyNow(g);
            Application.level = index;
            Application.levelName = name;
            Engine.hold++;
            try { scenes[index].Value(); }
            finally { Engine.hold--; }
            foreach (var g in Engine.objects.ToArray())
                foreach (var c in g.comps.ToArray())
                    Engine.Sync(c);
        }

        public static void Step(float deltaTime = 0.02f)
        {
            Time.frameCount++;
            Input.BeginFrame();
            float scaled = deltaTime * Time.timeScale;
            Time.real += deltaTime;
            Time.now += scaled;
            Time.deltaTime = scaled;
            Starts();
            fixedTime += scaled;
            // Every fixed step that the scaled time covers runs, however long the step is; Unity
            // caps each frame's time at Time.maximumDeltaTime, which limits how many fixed steps
            // run.
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.fixedSteps++;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.inFixed = true;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
                Coroutine.RunFixed();
            }
            Time.deltaTime = scaled;
            Starts();
            Each("Update");
            Coroutine.RunFrame();
            Each("LateUpdate");
            Engine.EndOfFrame();
            var load = Application.pending;
            Application.pending = null;
            if (load != null) LoadScene(load);
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4); n > 0; n--) Step(deltaTime);
        }

        static void Starts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (var b in Engine.Behaviours())
                    if (!b.started && !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy)
                    {
                        b.started = again = true;
                        Engine.Send(b, "Start");
                    }
            }
        }

        static void Each(string message)
        {
            foreach (var b in Engine.Behaviours())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Engine.Send(b, message);
        }

        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

        public static void Tap(float x, float y)
        {
            Input.tapPending = true;
            Input.tapX = x;
            Input.tapY = y;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetMemory(int megabytes) { SystemInfo.systemMemorySize = megabytes; }
        public static void SetReachability(NetworkReachability value) { Application.reachability = value; }
        public static IEnumerable<GameObject> AllObjects() { return Engine.objects.Where(g => !g.destroyed).ToList(); }

        public static void Reset()
        {
            Engine.hold = 0;
            for (int round = 0; round < 3 && Engine.objects.Count > 0; round++)
                foreach (var g in Engine.objects.ToArray())
                    if (g.transform.parent is null) Engine.DestroyNow(g);
            foreach (var g in Engine.objects) g.destroyed = true;
            Engine.objects.Clear();
            Engine.pending.Clear();
            Coroutine.all.Clear();
            Physics.contacts.Clear();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            scenes.Clear();
            Application.pending = null;
            Application.level = 0;
            Application.levelName = "";
            Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.DeleteAll();
            Time.Reset();
            fixedTime = 0;
            // Seeds Random with 0, so each reset repeats the same numbers, unlike the Unity
            // player, which picks a random seed at start-up.
            UnityEngine.Random.InitState(0);
            Input.Reset();
            SetScreen(1280, 720);
            SetMemory(4096);
        }
    }
}
