// Stand-in for UnityEngine's assets and media: WWW, Texture, Texture2D, TextAsset, Animation,
// ParticleSystem, AudioSource and AudioClip.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Files (plain paths or file://) are read at once; http(s) loads in the background.
    public sealed class WWW : IDisposable
    {
        readonly Task download;
        byte[] data;
        string failure;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                download = Fetch(url);
                return;
            }
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (path.StartsWith("//")) path = path.TrimStart('/').Insert(0, "/");
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        async Task Fetch(string url)
        {
            try
            {
                // A client per download, so that it takes the proxy set at that time.
                using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
                using (HttpResponseMessage response = await http.GetAsync(url))
                {
                    if (response.IsSuccessStatusCode) data = await response.Content.ReadAsByteArrayAsync();
                    else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        public bool isDone { get { return download == null || download.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public int bytesDownloaded { get { return bytes.Length; } }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        // A new texture named after the URL's file.
        public Texture2D texture
        {
            get { return data == null || !isDone ? null : new Texture2D { name = Path.GetFileName(url.Split('?')[0]) }; }
        }

        // Lets the downloaded bytes go.
        public void Dispose()
        {
            data = null;
        }
    }

    public class Texture : Object
    {
    }

    // The image is not kept: a texture is its name.
    public class Texture2D : Texture
    {
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    // Clips are art, not here: it records what was last played. As in Unity, an inactive object plays nothing.
    public class Animation : Behaviour
    {
        public string lastPlayed { get; private set; }
        public bool isPlaying { get; private set; }

        public bool Play() { return Play(""); }

        public bool Play(string clip)
        {
            if (!gameObject.activeInHierarchy) return false;
            lastPlayed = clip;
            isPlaying = true;
            return true;
        }

        // Without a timeline, rewinding a playing clip starts it again.
        public void Rewind()
        {
            if (isPlaying) Play(lastPlayed);
        }
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
    }

    public class AudioClip : Object
    {
        // Sample data is not kept: nothing here plays sound, a clip is its name.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            else if (!enabled || !gameObject.activeInHierarchy) Debug.LogWarning("Can not play a disabled audio source");
            else Engine.Out.WriteLine("[sound] " + clip.name);
        }
    }
}
