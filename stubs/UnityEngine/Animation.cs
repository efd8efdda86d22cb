// Stand-in for the Unity engine: ParticleSystem, Animation and Animator (timing and animation events only).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays particles, animations and animator states as timers against Time.clock and
    /// Time.deltaTime and draws nothing. Unlike Unity, where an Animator's states come from its
    /// controller asset, the states and their events here are lists set on the component.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        bool playing;
        double startedAt;

        public bool isPlaying => playing && (loop || Time.clock < startedAt + duration);
        public void Play() { playing = true; startedAt = Time.clock; }
        public void Stop() => playing = false;
    }

    public class Animation : Behaviour
    {
        public float length = 1;
        public bool loop;
        bool playing;
        double startedAt;

        public bool isPlaying => playing && (loop || Time.clock < startedAt + length);
        public bool Play() { playing = true; startedAt = Time.clock; return true; }
        public void Stop() => playing = false;
    }

    [System.Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    [System.Serializable]
    public class AnimatorState
    {
        public string name;
        public float length = 1;
        public bool loop;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    /// <summary>Plays named states; as a state's time passes an event's time, sends its functionName to the object.</summary>
    public class Animator : Behaviour
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        AnimatorState current;
        float stateTime;
        bool fresh, playing;
        int plays;

        public string CurrentStateName => current?.name;

        public void Play(string stateName)
        {
            var state = states.Find(s => s != null && s.name == stateName);
            if (state == null) return;
            current = state;
            stateTime = 0;
            fresh = playing = true;
            plays++;
        }

        void Update()
        {
            var state = current;
            if (state == null || !playing) return;
            float prev = stateTime, now = prev + Time.deltaTime;
            bool from = fresh;
            int play = plays;
            fresh = false;
            if (!state.loop || state.length <= 0) now = Mathf.Min(now, state.length);
            var events = new List<AnimationEvent>(state.events);
            events.Sort((a, b) => a.time.CompareTo(b.time));
            float cycleStart = state.loop && state.length > 0 ? Mathf.FloorToInt(prev / state.length) * state.length : 0;
            while (cycleStart <= now)
            {
                foreach (var e in events)
                {
                    float at = cycleStart + e.time;
                    if ((prev < at || (from && at == prev)) && at <= now)
                    {
                        SendMessage(e.functionName);
                        if (plays != play || !playing) return;
                    }
                }
                if (!state.loop || state.length <= 0) break;
                cycleStart += state.length;
            }
            if (state.loop && state.length > 0) now %= state.length;
            else if (now >= state.length) playing = false;
            stateTime = now;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// Here this only stores the flag; in Unity, clearing it stops the renderer from drawing.
        /// </summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// Here this only stores the flag; in Unity, a disabled collider takes no part in
        /// collisions or raycasts.
        /// </summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }
}
