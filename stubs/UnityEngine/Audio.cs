// Stand-in for Unity's AudioClip, AudioSource, MovieTexture and GUITexture: they play and draw nothing, but know how long they play.
using System;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; read-only in Unity, set here from the WAV header or by whoever builds the clip.
        public float length { get; set; }

        // Reads the length from a RIFF/WAVE header: the "fmt " chunk and the size of the "data" chunk.
        internal static AudioClip FromWav(byte[] wav)
        {
            AudioClip clip = new AudioClip();
            if (wav.Length < 12 || Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || Encoding.ASCII.GetString(wav, 8, 4) != "WAVE")
            {
                Debug.LogWarning("AudioClip: not a WAV file.");
                return clip;
            }
            int blockAlign = 0;
            int frequency = 0;
            int pos = 12;
            while (pos + 8 <= wav.Length)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                int body = pos + 8;
                if (id == "fmt " && body + 16 <= wav.Length)
                {
                    frequency = BitConverter.ToInt32(wav, body + 4);
                    blockAlign = BitConverter.ToInt16(wav, body + 12);
                }
                else if (id == "data")
                {
                    int dataSize = Math.Min(size, wav.Length - body);
                    if (blockAlign > 0 && frequency > 0)
                    {
                        clip.length = (float)(dataSize / blockAlign) / frequency;
                    }
                    break;
                }
                if (size < 0)
                {
                    break;
                }
                pos = body + size + (size & 1);
            }
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_playing;
        float m_startTime;
        bool m_oneShot;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public int priority = 128;

        // From Play() until the clip's length has passed in real time (audio ignores timeScale).
        public bool isPlaying
        {
            get
            {
                if (!m_playing || clip == null || !isActiveAndEnabled)
                {
                    return false;
                }
                return loop || Time.realtimeSinceStartup - m_startTime < clip.length;
            }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.realtimeSinceStartup;
        }

        // As Unity: a temporary "One shot audio" object that plays the clip and goes away.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null)
            {
                return;
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.m_oneShot = true;
            source.Play();
        }

        // Called by the host once a frame: one-shot objects go when their clip has ended.
        internal static void UpdateAll()
        {
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                AudioSource source = go.GetComponent<AudioSource>();
                if (source != null && source.m_oneShot && !source.isPlaying)
                {
                    Destroy(go);
                }
            }
        }
    }

    public class MovieTexture : Texture
    {
        bool m_playing;
        float m_startTime;

        public bool loop;

        // Read-only in Unity; set here by whoever builds the movie.
        public AudioClip audioClip { get; set; }
        public float duration { get; set; }

        // From Play() until its duration has passed in real time, unless it loops.
        public bool isPlaying
        {
            get { return m_playing && (loop || Time.realtimeSinceStartup - m_startTime < duration); }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                m_playing = true;
                m_startTime = Time.realtimeSinceStartup;
            }
        }
    }

    public sealed class GUITexture : Behaviour
    {
    }
}
