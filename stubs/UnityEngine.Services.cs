// Stand-in for the Unity engine's services and built-in components: Time, Input, PlayerPrefs,
// Resources, Debug, Application, Screen, QualitySettings, RenderSettings, audio, particles, camera,
// collider, immediate-mode GUI and the inspector attributes. Not Unity: a plain replacement written
// from the game's calls. Nothing is drawn or played; state is kept so the game and host can read
// it, and PlayerPrefs in a file beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			deltaTime = seconds * timeScale;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
		}
	}

	public enum KeyCode { None, Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Space, Return }

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>Keys and touches are set by the host (the start and the tests), not by a device.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
		static Touch[] sTouches = new Touch[0];

		public static bool GetKey(KeyCode key) { return sHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sPressed.Contains(key); }
		public static int touchCount { get { return sTouches.Length; } }
		public static Touch GetTouch(int index) { return sTouches[index]; }

		/// <summary>Holds or releases a key; a key that goes down counts as pressed for the next frame.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && sHeld.Add(key)) sPressed.Add(key);
			if (!down) sHeld.Remove(key);
		}

		public static void SetTouches(params Touch[] touches) { sTouches = touches; }

		internal static void EndFrame() { sPressed.Clear(); }

		internal static void Reset()
		{
			sHeld.Clear();
			sPressed.Clear();
			sTouches = new Touch[0];
		}
	}

	/// <summary>Kept in PlayerPrefs.txt beside the program, as the device keeps them between launches.</summary>
	public static class PlayerPrefs
	{
		static readonly PrefsStore sStore = new PrefsStore("PlayerPrefs.txt");

		public static int GetInt(string key, int defaultValue = 0) { return sStore.Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return sStore.Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return sStore.Get(key, defaultValue); }
		public static void SetInt(string key, int value) { sStore.Set(key, value); }
		public static void SetFloat(string key, float value) { sStore.Set(key, value); }
		public static void SetString(string key, string value) { sStore.Set(key, value); }
		public static bool HasKey(string key) { return sStore.HasKey(key); }
		public static void DeleteAll() { sStore.DeleteAll(); }
		public static void Save() { sStore.Save(); }
	}

	/// <summary>
	/// Saved values, read from their file beside the program when first used and written back by
	/// Save: plain text, one value a line, with its key, type and value tab-separated.
	/// </summary>
	internal sealed class PrefsStore
	{
		readonly string mFile;
		Dictionary<string, object> mValues;

		internal PrefsStore(string fileName) { mFile = Path.Combine(AppContext.BaseDirectory, fileName); }

		Dictionary<string, object> Values
		{
			get
			{
				if (mValues != null) return mValues;
				mValues = new Dictionary<string, object>();
				if (!File.Exists(mFile)) return mValues;
				foreach (string line in File.ReadAllLines(mFile))
				{
					string[] part = line.Split('\t', 3);
					if (part.Length < 3) continue;
					switch (part[1])
					{
						case "int": mValues[part[0]] = int.Parse(part[2], CultureInfo.InvariantCulture); break;
						case "float": mValues[part[0]] = float.Parse(part[2], CultureInfo.InvariantCulture); break;
						case "bool": mValues[part[0]] = bool.Parse(part[2]); break;
						default: mValues[part[0]] = part[2]; break;
					}
				}
				return mValues;
			}
		}

		internal T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		internal void Set(string key, object value) { Values[key] = value; }
		internal bool HasKey(string key) { return Values.ContainsKey(key); }

		internal void DeleteAll()
		{
			mValues = new Dictionary<string, object>();
			File.Delete(mFile);
		}

		internal void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : pair.Value is bool ? "bool" : "string";
				lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(mFile, lines);
		}
	}

	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, TextAsset> sTexts = new Dictionary<string, TextAsset>();

		/// <summary>
		/// An asset that the host handed over, else a TextAsset read from the Resources folder
		/// beside the program, by path without extension; null where there is neither.
		/// </summary>
		public static Object Load(string path)
		{
			Object asset = EngineHost.LoadAsset(path);
			if (asset != null) return asset;
			TextAsset text;
			if (sTexts.TryGetValue(path, out text)) return text;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir)) return null;
			string[] found = Directory.GetFiles(dir, Path.GetFileName(file) + ".*");
			if (found.Length == 0) return null;
			text = new TextAsset { name = Path.GetFileName(file), text = File.ReadAllText(found[0]) };
			sTexts[path] = text;
			return text;
		}

		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("ERROR: " + message); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string bundleIdentifier = "com.example.onetouchracing";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
		}
	}

	public static class QualitySettings
	{
		/// <summary>Nothing is rendered, so no level takes effect.</summary>
		public static void SetQualityLevel(int index) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public float duration = 5f;
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop(bool withChildren) { isPlaying = false; }
	}

	public class Camera : Behaviour { }

	public class BoxCollider : Behaviour { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// <summary>Nothing is drawn: the labels of the frame are kept for the host to print.</summary>
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { EngineHost.GuiLabels.Add(text); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
