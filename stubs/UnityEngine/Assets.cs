// Stand-in for the Unity engine's assets: Resources, Texture2D, Sprite, TextAsset, WWW, AudioClip, AudioSource (no pixels, no sound).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3 }

	/// <summary>Only the size is kept.</summary>
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		/// <summary>Reads a PNG's size from its header; other data returns false and keeps the size.</summary>
		public bool LoadImage(byte[] data)
		{
			byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
			// JPEG data also returns false here, while Unity's LoadImage decodes JPEG as well as
			// PNG.
			if (data == null || data.Length < 24) return false;
			for (int i = 0; i < 8; i++) if (data[i] != sig[i]) return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		/// <summary>
		/// Both methods are empty, so ReadPixels copies nothing from the screen and Apply uploads
		/// nothing, unlike Unity.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public class TextAsset : Object
	{
		internal byte[] data;
		public string text { get { return WWW.Decode(data); } }
	}

	public sealed class AudioClip : Object { }

	/// <summary>Logs what it plays: "[audio] play NAME vol V" and "[audio] stop NAME" (nothing while muted).</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null) return;
			// isPlaying stays true until Stop, even for a clip that does not loop, whereas Unity
			// clears it when such a clip ends.
			isPlaying = true;
			if (!mute) Debug.Log("[audio] play " + clip.name + " vol " + volume.ToString(CultureInfo.InvariantCulture));
		}

		public void Stop()
		{
			if (isPlaying && clip != null && !mute) Debug.Log("[audio] stop " + clip.name);
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null && !mute) Debug.Log("[audio] play " + clip.name + " vol " + (volume * volumeScale).ToString(CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// Prefabs registered by the host, else files under EngineHost.ResourcesPath: text (TextAsset),
	/// .png (Sprite or Texture2D), .wav/.ogg/.mp3 (AudioClip). Missing gives null. Assets are cached like Unity's.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance;
			if ((t == typeof(Object) || t == typeof(GameObject)) && EngineHost.prefabs.ContainsKey(path)) return EngineHost.LoadPrefab(path);
			string key = t.Name + ":" + path;
			if (EngineHost.resourceCache.TryGetValue(key, out Object cached)) return cached;
			string file = Find(path);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileName(path);
			bool image = ext == ".png", audio = ext == ".wav" || ext == ".ogg" || ext == ".mp3";
			Object result = null;
			if (audio && (t == typeof(Object) || t == typeof(AudioClip))) result = new AudioClip { name = name };
			else if (image && (t == typeof(Object) || t == typeof(Texture2D) || t == typeof(Sprite)))
			{
				Texture2D tex = new Texture2D(2, 2) { name = name };
				tex.LoadImage(File.ReadAllBytes(file));
				result = t == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
			}
			else if (!image && !audio && (t == typeof(Object) || t == typeof(TextAsset))) result = new TextAsset { name = name, data = File.ReadAllBytes(file) };
			if (result != null) EngineHost.resourceCache[key] = result;
			return result;
		}

		static string Find(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(EngineHost.ResourcesPath, path));
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta")) return f;
			return null;
		}
	}

	public enum ThreadPriority { Normal = 2, High = 4 }

	/// <summary>
	/// "file://" URLs and plain paths are read at once; http(s) URLs load in the background (isDone when finished).
	/// A missing file sets error; the texture is then a blank 8x8.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data;
		string err;

		public string url { get; private set; }
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
		public bool isDone { get { return done; } }
		public string error { get { return err; } }
		public string text { get { return Decode(data); } }
		public Texture2D textureNonReadable { get { return MakeTexture(); } }

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				Task.Run(async () =>
				{
					try
					{
						using (HttpResponseMessage r = await client.GetAsync(url))
						{
							data = await r.Content.ReadAsByteArrayAsync();
							if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
						}
					}
					catch (Exception e) { err = e.Message; }
					done = true;
				});
				return;
			}
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) data = File.ReadAllBytes(path);
			else err = "Couldn't open file " + path;
			done = true;
		}

		Texture2D MakeTexture()
		{
			Texture2D t = new Texture2D(8, 8) { name = Path.GetFileName(url) };
			t.LoadImage(data);
			return t;
		}

		internal static string Decode(byte[] b)
		{
			if (b == null) return "";
			string s = Encoding.UTF8.GetString(b);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}
	}
}
