// Stand-in for the engine's services: Application (scenes by build index, language, folders),
// PlayerPrefs (kept in a file), Resources (a folder shipped beside the binaries), JsonUtility
// (System.Text.Json over serialized fields), Debug, Time, Input, Screen, GUI, WWW and the Android
// bridge (plain holders; a desktop player has no other app installed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
	public enum SystemLanguage { Belarusian = 2, English = 10, Russian = 30, Ukrainian = 38 }

	public static class Application
	{
		/// <summary>Settings: GAME_DATA_DIR (the player's data, default ~/.local/share/StreetRacing), GAME_INSTALL_DIR
		/// (the game's own folder, default Data beside the binaries) and LANG.</summary>
		public static string persistentDataPath { get { return Folder(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StreetRacing")); } }
		public static string dataPath { get { return Folder(Environment.GetEnvironmentVariable("GAME_INSTALL_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Data")); } }
		static string Folder(string _p) { Directory.CreateDirectory(_p); return _p; }

		/// <summary>
		/// Fixed to the Linux player whatever the machine runs.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage
		{
			// Only Russian or English, read from the LANG setting, where Unity reports the
			// system's own language.
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English; }
		}
		public static int loadedLevel { get { return EngineHost.LoadedLevel; } }
		public static string loadedLevelName { get { return EngineHost.LoadedLevelName; } }
		public static void LoadLevel(int _index) { EngineHost.RequestLevel(_index); }
		/// <summary>
		/// Only prints the address; nothing is opened.
		/// </summary>
		public static void OpenURL(string _url) { Console.WriteLine("[OpenURL] " + _url); }
		public static void Quit() { PlayerPrefs.Save(); EngineHost.Quitting = true; Console.WriteLine("[Quit]"); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		/// <summary>The file: PLAYERPREFS_DIR (default persistentDataPath)/PlayerPrefs.json.</summary>
		static string FilePath
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
						s_Values[p.Key.Substring(2)] = p.Key[0] == 'i' ? p.Value.GetInt32() : p.Key[0] == 'f' ? p.Value.GetSingle() : (object)p.Value.GetString();
				return s_Values;
			}
		}

		internal static void Reload() { s_Values = null; }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			var d = Values.ToDictionary(p => (p.Value is int ? "i:" : p.Value is float ? "f:" : "s:") + p.Key, p => p.Value);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
		}

		public static bool HasKey(string _key) { return Values.ContainsKey(_key); }
		public static void SetInt(string _key, int _v) { Values[_key] = _v; }
		public static void SetFloat(string _key, float _v) { Values[_key] = _v; }
		public static void SetString(string _key, string _v) { Values[_key] = _v; }
		public static int GetInt(string _key) { return GetInt(_key, 0); }
		public static int GetInt(string _key, int _default) { object v; return Values.TryGetValue(_key, out v) && v is int ? (int)v : _default; }
		public static float GetFloat(string _key, float _default) { object v; return Values.TryGetValue(_key, out v) && v is float ? (float)v : _default; }
		public static string GetString(string _key) { object v; return Values.TryGetValue(_key, out v) && v is string ? (string)v : ""; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		/// <summary>The folder: RESOURCES_DIR (default the Resources folder beside the binaries). Only '/' separates folders, as on a device.</summary>
		static string Root { get { return Environment.GetEnvironmentVariable("RESOURCES_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		internal static void ClearCache() { s_Cache.Clear(); }

		public static Object Load(string _path, Type _type)
		{
			string key = _path + "|" + _type.Name;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached)) return cached;
			string file = Find(_path);
			if (file == null) return null;
			Object o;
			if (typeof(ScriptableObject).IsAssignableFrom(_type)) o = (Object)JsonUtility.FromJson(File.ReadAllText(file), _type);
			else if (_type == typeof(GameObject)) o = PrefabReader.Read(File.ReadAllText(file));
			else if (typeof(Object).IsAssignableFrom(_type) && !_type.IsAbstract) o = (Object)Activator.CreateInstance(_type, true);
			else return null;
			o.name = Path.GetFileNameWithoutExtension(file);
			return s_Cache[key] = o;
		}

		static string Find(string _path)
		{
			string dir = Root;
			string[] parts = _path.Split('/');
			for (int i = 0; i < parts.Length && dir != null; i++)
			{
				if (!Directory.Exists(dir)) return null;
				if (i == parts.Length - 1)
					return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase));
				dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
			}
			return null;
		}

		/// <summary>
		/// Empty: the asset stays in the cache, where Unity frees it.
		/// </summary>
		public static void UnloadAsset(Object _asset) { }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { OnlySerializedFields } },
		};

		static void OnlySerializedFields(JsonTypeInfo _info)
		{
			if (_info.Kind != JsonTypeInfoKind.Object) return;
			_info.Properties.Clear();
			foreach (FieldInfo f in Cloner.SerializedFields(_info.Type))
			{
				if (typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				FieldInfo field = f;
				JsonPropertyInfo p = _info.CreateJsonPropertyInfo(f.FieldType, f.Name);
				p.Get = o => field.GetValue(o);
				p.Set = (o, v) => field.SetValue(o, v);
				_info.Properties.Add(p);
			}
			if (_info.CreateObject == null && !_info.Type.IsAbstract)
			{
				Type t = _info.Type;
				_info.CreateObject = () => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		public static string ToJson(object _obj) { return JsonSerializer.Serialize(_obj, _obj.GetType(), s_Options); }
		public static T FromJson<T>(string _json) { return (T)FromJson(_json, typeof(T)); }
		public static object FromJson(string _json, Type _type) { return JsonSerializer.Deserialize(_json, _type, s_Options); }
		internal static object FromElement(JsonElement _e, Type _type) { return _e.Deserialize(_type, s_Options); }
	}

	public static class Debug
	{
		public static void Log(object _message) { Console.WriteLine(_message); }
		public static void LogError(object _message) { Console.WriteLine("ERROR: " + _message); }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float _dt) { deltaTime = _dt; time += _dt; frameCount++; }
		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
	}

	public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, I = 105, J = 106, L = 108, Q = 113, S = 115, W = 119 }

	public struct Touch { public Vector2 deltaPosition; }

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		internal static void Press(KeyCode _k) { s_Down.Add(_k); }
		internal static void Clear() { s_Down.Clear(); }
		public static bool GetKeyDown(KeyCode _k) { return s_Down.Contains(_k); }
		/// <summary>
		/// Reports the same pressed keys as GetKeyDown, where Unity's GetKeyUp is true on the frame
		/// a key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode _k) { return s_Down.Contains(_k); }
		/// <summary>
		/// Axes, mouse buttons and touches are fixed here: 0, false, no touches.
		/// </summary>
		public static float GetAxis(string _axis) { return 0f; }
		public static bool GetMouseButton(int _button) { return false; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int _index) { return new Touch(); }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static float dpi { get { return 96f; } }
		/// <summary>
		/// Only stores the size; the fullscreen flag is ignored.
		/// </summary>
		public static void SetResolution(int _w, int _h, bool _fullscreen) { width = _w; height = _h; }
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing.
		/// </summary>
		public static void Box(Rect _r, string _text) { }
		public static void Label(Rect _r, string _text) { }
	}

	/// <summary>A download, done at once: a file:// address is read from disk, an http address asked for with a timeout.</summary>
	public class WWW
	{
		internal readonly string m_Url;
		public string error { get; private set; }
		/// <summary>
		/// The request is made and waited for inside the constructor, where Unity's WWW downloads
		/// in the background.
		/// </summary>
		public WWW(string _url)
		{
			m_Url = _url;
			try
			{
				if (_url.StartsWith("file://")) { if (!File.Exists(_url.Substring(7))) error = "file not found"; }
				else using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
						http.GetAsync(_url).Result.EnsureSuccessStatusCode();
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}
	}

	public enum AudioType { MPEG = 13 }

	public static class WWWAudioExtensions
	{
		public static AudioClip GetAudioClip(this WWW _www, bool _threeD, bool _stream, AudioType _type)
		{
			// No audio is loaded and the three flags are ignored; the clip is only named and
			// marked ready when the request had no error.
			return new AudioClip { name = Path.GetFileNameWithoutExtension(_www.m_Url), m_Ready = _www.error == null };
		}
	}

	/// <summary>The Android bridge, plain holders: a desktop player has no other app installed, so no package has a launch intent.</summary>
	public class AndroidJavaObject
	{
		public T Call<T>(string _method, params object[] _args) { return _method == "getLaunchIntentForPackage" ? default(T) : Holder<T>(); }
		public T GetStatic<T>(string _field) { return Holder<T>(); }
		static T Holder<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _class) { }
	}
}

// Namespaces the game names only in using directives.
namespace UnityEngine.SceneManagement { public static class SceneManager { } }
namespace UnityEngine.SocialPlatforms { public interface ISocialPlatform { } }
