// Stand-in for the Unity engine's API (UnityEngine.ParticleSystem, Animator): play state only; no particles or animation are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            Set(withChildren, true);
        }

        public void Stop(bool withChildren = true)
        {
            Set(withChildren, false);
        }

        private void Set(bool withChildren, bool playing)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                ps.isPlaying = playing;
            }
        }
    }

    public class Animator : Behaviour
    {
        // Host API (stand-in only): the state last given to Play.
        public string playedState { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            playedState = stateName;
        }
    }
}
