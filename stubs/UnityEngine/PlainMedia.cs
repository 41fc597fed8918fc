// Stand-in for UnityEngine's audio, particles and Handheld (Unity is not here): plain and invisible; a source logs what it plays.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }

        public void Play() { Debug.Log("[Audio] " + name + " plays " + clip?.name + (mute ? " (muted)" : "")); }
        public void PlayOneShot(AudioClip _clip) { Debug.Log("[Audio] " + name + " plays " + _clip.name); }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
