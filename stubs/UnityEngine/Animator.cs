// Stand-in for the Unity engine's Animator (UnityEngine): keeps its parameters, plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Bools, triggers, ints and floats by name; a set trigger reads back true through GetBool.
        Dictionary<string, float> parameters;
        Dictionary<string, float> Parameters { get { return parameters ??= new Dictionary<string, float>(); } }

        float Get(string name) { return Parameters.TryGetValue(name, out float v) ? v : 0f; }

        public void SetTrigger(string name) { Parameters[name] = 1f; }
        public bool GetBool(string name) { return Get(name) != 0f; }
        public void SetBool(string name, bool value) { Parameters[name] = value ? 1f : 0f; }
        public float GetFloat(string name) { return Get(name); }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
    }
}
