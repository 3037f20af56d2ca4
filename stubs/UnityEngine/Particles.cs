// Stand-in for the Unity engine (not Unity's code): particle systems; the looks are not drawn, only hits are sent.
using System.Collections.Generic;

namespace UnityEngine
{
    // While playing, a system with a reach hits, once a frame, every live collider whose box comes within
    // reach (world units, in x and y) of its position, with the box centre within coneDegrees / 2 of its
    // transform.right: the way the player's body faces (PlayerHandler turns the body to the mouse by its
    // z angle; rolls and bombs go along transform.right), so a flame object that is a child of the body with
    // no rotation of its own points where the body does. Each hit object gets OnParticleCollision(this
    // system's GameObject). A system plays only after Play.
    public class ParticleSystem : Component
    {
        static List<ParticleSystem> systems = new List<ParticleSystem>();

        public float reach;
        public float coneDegrees;
        bool playing;

        public ParticleSystem()
        {
            systems.Add(this);
        }

        public float duration { get; set; } = 5f;

        public bool isPlaying { get { return playing; } }

        public void Play(bool withChildren = true)
        {
            SetPlaying(withChildren, true);
        }

        public void Stop(bool withChildren = true)
        {
            SetPlaying(withChildren, false);
        }

        // Fast-forwards the looks only: nothing to do here.
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
        }

        void SetPlaying(bool withChildren, bool value)
        {
            playing = value;
            if (withChildren)
                SetBelow(transform, value);
        }

        static void SetBelow(Transform t, bool value)
        {
            foreach (Transform child in t)
            {
                foreach (Component c in child.gameObject.components)
                    if (c is ParticleSystem)
                        ((ParticleSystem)c).playing = value;
                SetBelow(child, value);
            }
        }

        internal static void StepAll()
        {
            systems.RemoveAll(s => s == null);
            int count = systems.Count;
            for (int i = 0; i < count; i++)
            {
                ParticleSystem s = systems[i];
                if (!s.playing || s.reach <= 0f || s == null || !s.gameObject.activeInHierarchy)
                    continue;
                foreach (GameObject target in Physics.InCone(s.transform.position, s.transform.right, s.reach, s.coneDegrees, s.gameObject))
                    if (!(target == null) && target.activeInHierarchy)
                        Engine.Send(target, "OnParticleCollision", s.gameObject);
            }
        }

        internal static void ResetState()
        {
            systems.Clear();
        }
    }
}
