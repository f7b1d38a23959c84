// Stand-in for the Unity engine's audio, which plays nothing: blank clips with a name and a length,
// and sources that are playing until their clip's length has passed; Play prints the clip's name.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float endTime = -1f;

        public bool isPlaying => clip != null && Time.realtimeSinceStartup < endTime;

        public void Play()
        {
            if (clip == null) return;
            endTime = Time.realtimeSinceStartup + clip.length;
            Debug.Log("Sound: " + clip.name);
        }
    }
}
