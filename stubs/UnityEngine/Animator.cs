// Stand-in for the game engine (Unity): the Animator. It plays no animation; it keeps the current
// state and sends the animation events the scene gave a state or trigger, after
// their delay, as messages to its object, or shows or hides the objects the scene gave it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        [Serializable]
        public class AnimationEvent
        {
            public string state;
            public string method;
            public float delay;
            public GameObject target;
            public bool active;
        }

        internal class Pending
        {
            public Animator animator;
            public AnimationEvent evt;
            public float remaining;
        }

        [SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();
        [SerializeField] List<string> m_LengthStates = new List<string>();
        [SerializeField] List<float> m_Lengths = new List<float>();

        public const string EntryState = "Entry";

        public string currentState { get; private set; }

        // Set by the scene: entering `state` (a trigger or a played state) sends `method` after `delay` seconds.
        public void AddEvent(string state, string method, float delay)
        {
            m_Events.Add(new AnimationEvent { state = state, method = method, delay = delay });
        }

        // Set by the scene: entering `state` shows or hides `target` after `delay` seconds.
        public void AddEvent(string state, GameObject target, bool active, float delay)
        {
            m_Events.Add(new AnimationEvent { state = state, target = target, active = active, delay = delay });
        }

        // Set by the scene: the length in seconds of `state`'s animation (other states last 1 s).
        public void SetLength(string state, float length)
        {
            m_LengthStates.Add(state);
            m_Lengths.Add(length);
        }

        public void SetTrigger(string name)
        {
            Enter(name);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0.0f)
        {
            Enter(stateName);
        }

        public void SetFloat(string name, float value)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            int i = m_LengthStates.IndexOf(currentState);
            return new AnimatorStateInfo { length = i < 0 ? 1.0f : m_Lengths[i] };
        }

        // Switched on again, an animator starts over in its entry state, which any trigger leaves.
        void OnEnable()
        {
            Enter(EntryState);
        }

        // An inactive animator ignores triggers, as the engine's does; a state with events of its
        // own ends the events still pending from the state before it.
        void Enter(string name)
        {
            if (!isActiveAndEnabled)
                return;
            currentState = name;
            Engine.animatorEvents.RemoveAll(p => p.animator == this && p.evt.state == EntryState);
            List<AnimationEvent> matching = m_Events.FindAll(e => e.state == name);
            if (matching.Count == 0)
                return;
            Engine.animatorEvents.RemoveAll(p => p.animator == this);
            foreach (AnimationEvent e in matching)
                Engine.animatorEvents.Add(new Pending { animator = this, evt = e, remaining = e.delay });
        }

        internal static void RunEvents(float deltaTime)
        {
            foreach (Pending p in Engine.animatorEvents.ToArray())
            {
                if (p.animator.isDestroyed || !p.animator.gameObject.IsLive)
                {
                    Engine.animatorEvents.Remove(p);
                    continue;
                }
                if (!p.animator.enabled)
                    continue;
                p.remaining -= deltaTime;
                if (p.remaining > 0.0f)
                    continue;
                Engine.animatorEvents.Remove(p);
                if (p.evt.method == null)
                    p.evt.target.SetActive(p.evt.active);
                else
                    p.animator.gameObject.SendMessage(p.evt.method, null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
