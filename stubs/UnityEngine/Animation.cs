// Stand-in for the Unity engine's legacy Animation, AnimationState and AnimationClip (UnityEngine): named clips of set lengths, evaluated from Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour
    {
        // Serialized like the inspector's clip list, so a clone keeps its clips.
        [SerializeField] internal List<AnimationClip> clipList = new List<AnimationClip>();
        [SerializeField] internal List<string> clipNames = new List<string>();
        [SerializeField] internal AnimationClip defaultClip;

        Dictionary<string, AnimationState> states;
        AnimationState current;
        float currentStart;
        readonly Queue<AnimationState> queued = new Queue<AnimationState>();

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new Dictionary<string, AnimationState>();
                    for (int i = 0; i < clipList.Count; i++)
                        states[clipNames[i]] = new AnimationState { name = clipNames[i], clip = clipList[i] };
                }
                return states;
            }
        }

        public AnimationState this[string name] { get { return States.TryGetValue(name, out AnimationState s) ? s : null; } }

        // The default clip, as the inspector sets it (the first added one unless set).
        public AnimationClip clip
        {
            get { return defaultClip; }
            set { defaultClip = value; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            clipList.Add(clip);
            clipNames.Add(newName);
            if (states != null) states[newName] = new AnimationState { name = newName, clip = clip };
            if (defaultClip == null) defaultClip = clip;
        }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            queued.Clear();
            Begin(s, Time.time);
            return true;
        }

        /// <summary>
        /// The fadeLength argument is ignored and the clip replaces the current one at once,
        /// whereas Unity blends the two over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            Evaluate();
            AnimationState s = this[animation];
            if (current == null) Begin(s, Time.time);
            else queued.Enqueue(s);
            return s;
        }

        public bool IsPlaying(string name)
        {
            Evaluate();
            return current != null && current.name == name;
        }

        void Begin(AnimationState s, float time)
        {
            current = s;
            currentStart = time;
        }

        // A clip plays for length / speed seconds; then the next queued one starts where it ended.
        void Evaluate()
        {
            while (current != null)
            {
                float speed = Mathf.Abs(current.speed);
                if (speed == 0f) return;
                float end = currentStart + current.length / speed;
                if (Time.time < end) return;
                current = null;
                if (queued.Count > 0) Begin(queued.Dequeue(), end);
            }
        }
    }
}
