// Stand-in for Unity's UnityEngine: objects, components, their lifecycle and frames, scenes,
// PlayerPrefs, WWW and the maths types, as far as the game and its host call them.
// Nothing is drawn or heard; Engine is the host's handle to register scenes and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || !a && !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void print(object message) { Console.WriteLine(message); }

		/// <summary>
		/// Takes a GameObject only, where Unity also accepts a component and keeps its object; Load
		/// spares kept roots and so their children.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }

		/// <summary>
		/// Takes GameObjects only, where Unity can destroy a single component; the object goes at
		/// the end of the first frame reaching now plus t, without the OnDisable and OnDestroy
		/// calls Unity makes.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) { Engine.destroys.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t)); }

		/// <summary>
		/// Copies every public instance field, redirecting references into the new tree; Unity
		/// copies serialised fields instead, private SerializeField ones included.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			bool building = Engine.building;
			Engine.building = true;
			var map = new Dictionary<Object, Object>();
			var copy = Clone(((GameObject)original).transform, map);
			copy.name += "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					{
						object value = field.GetValue(pair.Key);
						Object mapped;
						field.SetValue(pair.Value, value is Object && map.TryGetValue((Object)value, out mapped) ? mapped : value);
					}
			Engine.building = building;
			if (!building)
				Engine.WakeTree(copy);
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		static GameObject Clone(Transform source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.activeSelf = source.gameObject.activeSelf;
			copy.transform.localPosition = source.localPosition;
			copy.transform.localScale = source.localScale;
			copy.transform.localRotation = source.localRotation;
			copy.transform.localEulerAngles = source.localEulerAngles;
			map[source.gameObject] = copy;
			map[source] = copy.transform;
			foreach (var c in source.gameObject.components)
				if (!(c is Transform))
					map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in source)
				Clone(child, map).transform.parent = copy.transform;
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			activeSelf = true;
			transform = (Transform)AddComponent(typeof(Transform));
			Engine.objects.Add(this);
			foreach (var type in components)
				AddComponent(type);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; }
		public bool activeInHierarchy { get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Deactivating calls no OnDisable, unlike Unity; activating wakes the tree only outside
		/// scene building and when the object ends up active in the hierarchy.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			if (value && !Engine.building && activeInHierarchy)
				Engine.WakeTree(this);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && !Engine.building && activeInHierarchy)
				Engine.Wake((MonoBehaviour)c);
			return c;
		}

		/// <summary>
		/// A message that no component has is skipped silently, where Unity's default logs an error
		/// for a missing receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in components.ToArray())
				Engine.Call(c, methodName, value);
		}

		/// <summary>
		/// Matches whole names only, where Unity also takes a slash-separated path; the first
		/// active match in creation order wins.
		/// </summary>
		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { Engine.timers.RemoveAll(t => t.owner == this); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = Vector3.one, localEulerAngles, eulerAngles;
		public Quaternion localRotation;

		public Transform parent
		{
			get { return parentTransform; }
			// Keeps localPosition, so the world position follows the new parent, where Unity's
			// parent setter keeps the world position.
			set
			{
				if (parentTransform)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value)
					value.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return parent ? parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parent ? parent.InverseTransformPoint(value) : value; }
		}

		/// <summary>
		/// Offset and scale only, with no rotation, unlike Unity.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			var v = localPosition + new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			return parent ? parent.TransformPoint(v) : v;
		}

		public Vector3 TransformVector(Vector3 v)
		{
			return TransformPoint(v) - TransformPoint(Vector3.zero);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = (parent ? parent.InverseTransformPoint(p) : p) - localPosition;
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class Camera : Component
	{
		/// <summary>
		/// The first active camera of any tag, where Unity wants the one tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(); } }

		/// <summary>
		/// No projection: the point is only offset from the camera to the screen centre, one unit
		/// to a pixel, unlike Unity's perspective or orthographic cameras.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			var c = transform.position;
			return new Ray(new Vector3(p.x - Screen.width / 2f + c.x, p.y - Screen.height / 2f + c.y, c.z), new Vector3(0, 0, 1));
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public static class GUI
	{
		public static int depth;
		public static Color color;
		public static void DrawTexture(Rect position, Texture2D image) { }
	}

	public static class Time
	{
		public static float time, deltaTime;
	}

	public static class Screen
	{
		public static int width = 800, height = 800;
	}

	public enum KeyCode { Escape }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseHeld;
		public static KeyCode? keyDown;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
		/// <summary>
		/// The button argument is ignored, so every button shares one state, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return mouseDown; }
		public static bool GetMouseButton(int button) { return mouseHeld; }
	}

	public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Russian, Spanish, Unknown }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static int loadedLevel;

		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				return Enum.TryParse(CultureInfo.CurrentCulture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel(string name) { LoadLevel(Engine.scenes.FindIndex(s => s.Key == name)); }
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string File { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.prefs"; } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static string GetString(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : ""; }
		/// <summary>
		/// Writes the whole file on every SetString and DeleteKey, where Unity may hold changes
		/// until Save or quitting.
		/// </summary>
		public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs)); }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// A real request, finished before the constructor returns; WWW_HOST replaces every URL's scheme and host.
	public class WWW
	{
		static HttpClient client = new HttpClient();
		public bool isDone;
		public string text, error;
		public Texture2D texture;

		public WWW(string url, WWWForm form = null)
		{
			try
			{
				var host = Environment.GetEnvironmentVariable("WWW_HOST");
				if (!string.IsNullOrEmpty(host))
					url = host.TrimEnd('/') + new Uri(url).PathAndQuery;
				var response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				// Any success gives a blank 1 by 1 texture whatever the body was, where Unity
				// decodes the downloaded image.
				if (response.IsSuccessStatusCode)
					texture = new Texture2D(1, 1);
				else
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
			isDone = true;
		}
	}

	public class AndroidJavaObject
	{
		Type type;
		object instance;

		public AndroidJavaObject(string className, params object[] args)
		{
			// There is no Java VM: the class name is looked up as a C# type in this assembly and
			// called by reflection.
			type = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (!(this is AndroidJavaClass))
				instance = Activator.CreateInstance(type, args);
		}

		public void Call(string methodName, params object[] args) { type.GetMethod(methodName).Invoke(instance, args); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion Euler(float x, float y, float z)
		{
			double cx = Math.Cos(x * Mathf.Deg2Rad / 2), sx = Math.Sin(x * Mathf.Deg2Rad / 2), cy = Math.Cos(y * Mathf.Deg2Rad / 2),
				sy = Math.Sin(y * Mathf.Deg2Rad / 2), cz = Math.Cos(z * Mathf.Deg2Rad / 2), sz = Math.Sin(z * Mathf.Deg2Rad / 2);
			return new Quaternion { x = (float)(sx * cy * cz + cx * sy * sz), y = (float)(cx * sy * cz - sx * cy * sz),
				z = (float)(cx * cy * sz - sx * sy * cz), w = (float)(cx * cy * cz + sx * sy * sz) };
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black { get { return new Color(0, 0, 0); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f, Deg2Rad = 0.01745329f;
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
		public static float MoveTowards(float current, float target, float maxDelta) { return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) { random = new System.Random(seed); }
		public static int Range(int min, int max) { return random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static float value { get { return (float)random.NextDouble(); } }
	}

	// The host's handle: scenes in build order, frames, the end-of-frame destroys and loads.
	public static class Engine
	{
		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}

		public static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<GameObject, float>> destroys = new List<KeyValuePair<GameObject, float>>();
		internal static List<Timer> timers = new List<Timer>();
		internal static bool building;
		internal static int? pendingLevel;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Load(int level)
		{
			foreach (var o in objects.ToArray())
				if (!o.keep && !o.transform.parent)
					Kill(o);
			Application.loadedLevel = level;
			var before = objects.ToArray();
			building = true;
			scenes[level].Value();
			building = false;
			foreach (var o in objects.Except(before).ToArray())
				if (!o.transform.parent)
					WakeTree(o);
			EndFrame();
		}

		public static void Frame()
		{
			// Each frame lasts exactly 1/targetFrameRate seconds, or 1/30 when that is not
			// positive, where Unity measures real elapsed time.
			Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			Time.time += Time.deltaTime;
			// Start runs for new active behaviours before any Update, then Update, due Invoke
			// timers and OnGUI once; unlike Unity, there is no LateUpdate or FixedUpdate, and
			// OnGUI is not called per event.
			var behaviours = Behaviours();
			foreach (var b in behaviours)
				if (b && !b.started && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			foreach (var b in behaviours)
				if (b && b.started && b.gameObject.activeInHierarchy)
					Call(b, "Update", null);
			foreach (var t in timers.ToArray())
				if (t.at <= Time.time && timers.Contains(t))
				{
					if (t.repeat < 0)
						timers.Remove(t);
					else
						t.at += t.repeat;
					Call(t.owner, t.method, null);
				}
			foreach (var b in Behaviours())
				if (b && b.started && b.gameObject.activeInHierarchy)
					Call(b, "OnGUI", null);
			EndFrame();
		}

		static MonoBehaviour[] Behaviours() { return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray(); }

		static void EndFrame()
		{
			foreach (var d in destroys.ToArray())
				if (d.Value <= Time.time)
				{
					destroys.Remove(d);
					Kill(d.Key);
				}
			if (pendingLevel != null)
			{
				int level = pendingLevel.Value;
				pendingLevel = null;
				Load(level);
			}
		}

		static void Kill(GameObject o)
		{
			if (o.destroyed)
				return;
			foreach (Transform child in o.transform)
				Kill(child.gameObject);
			o.destroyed = true;
			foreach (var c in o.components)
				c.destroyed = true;
			o.transform.parent = null;
			objects.Remove(o);
			timers.RemoveAll(t => t.owner.gameObject == o);
		}

		internal static void WakeTree(GameObject o)
		{
			if (!o.activeInHierarchy)
				return;
			foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
				Wake(b);
			foreach (Transform child in o.transform)
				WakeTree(child.gameObject);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
			Call(b, "OnEnable", null);
		}

		// Calls a Unity message (any visibility) when the component has it; what it throws is printed, as Unity logs it.
		public static bool Call(Component c, string name, params object[] args)
		{
			int count = args == null ? 0 : args.Length;
			string key = c.GetType() + "." + name + "/" + count;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (var type = c.GetType(); method == null && type != null; type = type.BaseType)
					method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
				methods[key] = method;
			}
			if (method == null)
				return false;
			try
			{
				var parameters = method.GetParameters();
				method.Invoke(c, args == null ? null : args.Select((a, i) => Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
			return true;
		}
	}
}
