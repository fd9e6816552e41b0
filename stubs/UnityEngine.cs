// A plain stand-in for the Unity engine, so the scripts in src/ build and run here: no renderer and
// no physics simulation. Engine is the host's side: the scene, the frames, and what the host feeds
// in (clicks, keys, typed text) and reads out (what was drawn and said).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static public class Engine
	{
		static public float step = 1 / 30f;
		static public List<GameObject> scene = new List<GameObject>();
		static public Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static public Vector2? click;
		static public KeyCode? key;
		static public string typed;
		static public List<(string what, string name, Rect rect)> drawn = new List<(string, string, Rect)>();
		static public List<string> said = new List<string>();
		static public bool quit;
		static internal string loading;
		static internal List<GameObject> doomed = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static double clock;
		static int frames;

		class Routine { public MonoBehaviour owner; public IEnumerator e; public int frame; public double until; }

		/// <summary>
		/// A new run: time from 0 at timeScale 1, then the named scene.
		/// </summary>
		static public void start(string name)
		{
			clock = Time.time = 0;
			Time.timeScale = 1;
			quit = false;
			said.Clear();
			load(name);
		}

		static void load(string name)
		{
			foreach(var go in scene) go.destroyed = true;
			scene.Clear();
			routines.Clear();
			scenes[name]();
		}

		/// <summary>
		/// One frame: physics, Start, Update, coroutines, OnGUI, then destroys and level loads.
		/// </summary>
		static public void frame()
		{
			Time.deltaTime = step * Time.timeScale;
			clock += Time.deltaTime;
			Time.time = (float)clock;
			var all = scene.Where(go => go.active).ToList();
			foreach(var go in all)
				foreach(var r in go.components.OfType<Rigidbody>())
				{
					// Bodies move here once a rendered frame by the scaled delta, unlike Unity,
					// which moves them in its own fixed physics steps apart from Update.
					go.transform.position = go.transform.position + r.velocity * Time.deltaTime;
					r.velocity = r.velocity * Math.Max(0, 1 - r.drag * Time.deltaTime);
				}
			var scripts = all.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach(var b in scripts)
				if(!b.started) { b.started = true; call(b, "Start"); }
			foreach(var b in scripts) if(b.gameObject.active) call(b, "Update");
			// Coroutines of an object switched off with SetActive(false) go on running here; in
			// Unity deactivating the GameObject stops them.
			foreach(var r in routines.ToList())
				if(r.owner.gameObject == null) routines.Remove(r);
				else if(r.frame < frames && clock >= r.until) resume(r);
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
			drawn.Clear();
			// OnGUI runs once a frame here, while Unity calls it for each GUI event, at least once
			// for layout and once for repaint.
			foreach(var b in scripts) if(b.gameObject.active) call(b, "OnGUI");
			foreach(var go in doomed) { go.destroyed = true; scene.Remove(go); }
			doomed.Clear();
			if(loading != null) { said.Add("load " + loading); load(loading); loading = null; }
			click = null;
			key = null;
			typed = null;
			frames++;
		}

		/// <summary>
		/// Sends a message to each script of the object, as Unity does, private ones included.
		/// </summary>
		static public void send(GameObject go, string message, object arg)
		{
			foreach(var b in go.components.OfType<MonoBehaviour>()) call(b, message, arg);
		}

		static void call(MonoBehaviour b, string message, params object[] args)
		{
			var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m != null && m.Invoke(b, args) is IEnumerator e) b.StartCoroutine(e);
		}

		static internal void run(MonoBehaviour owner, IEnumerator e)
		{
			var r = new Routine { owner = owner, e = e };
			routines.Add(r);
			resume(r);
		}

		static void resume(Routine r)
		{
			if(!r.e.MoveNext()) { routines.Remove(r); return; }
			r.frame = frames;
			r.until = clock + (r.e.Current is WaitForSeconds w ? w.seconds : 0);
		}

		/// <summary>
		/// Records what is drawn, with its rect mapped through GUI.matrix to screen pixels.
		/// </summary>
		static internal Rect draw(string what, string name, Rect r)
		{
			var m = GUI.matrix;
			r = new Rect(r.x * m.s.x + m.t.x, r.y * m.s.y + m.t.y, r.width * m.s.x, r.height * m.s.y);
			drawn.Add((what, name, r));
			return r;
		}

		/// <summary>
		/// Where in the screen rect the click falls, as 0 to 1 each way, if it does; it is taken.
		/// </summary>
		static internal Vector2? take(Rect r)
		{
			var c = click;
			if(c == null || c.Value.x < r.x || c.Value.x > r.x + r.width || c.Value.y < r.y || c.Value.y > r.y + r.height)
				return null;
			click = null;
			return new Vector2((c.Value.x - r.x) / r.width, (c.Value.y - r.y) / r.height);
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool dead(Object o) { return (object)o == null || o.destroyed; }
		static public bool operator ==(Object a, Object b) { return (object)a == (object)b || dead(a) && dead(b); }
		static public bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		static public void Destroy(Object o) { Engine.doomed.Add((GameObject)o); }

		/// <summary>
		/// Clones a GameObject with its components into the scene, as "NAME(Clone)".
		/// </summary>
		static public Object Instantiate(Object original)
		{
			// The clone here always starts active and any other Object type throws
			// InvalidCastException, while Unity clones any Object and keeps the original's active
			// state.
			var from = (GameObject)original;
			var go = new GameObject(from.name + "(Clone)");
			go.transform.position = from.transform.position;
			foreach(var c in from.components) go.components.Add(c.copy(go));
			Engine.scene.Add(go);
			return go;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform = new Transform();

		public GameObject(string name) { this.name = name; }
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public void SetActive(bool value) { active = value; }

		/// <summary>
		/// Only active objects of the loaded scene that are not destroyed.
		/// </summary>
		static public GameObject Find(string name) { return Engine.scene.FirstOrDefault(go => go.active && !go.destroyed && go.name == name); }
	}

	public class Transform { public Vector3 position; }

	public class Component : Object
	{
		public GameObject gameObject;
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
		internal Component copy(GameObject to) { var c = (Component)MemberwiseClone(); c.gameObject = to; return c; }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) { Engine.run(this, routine); }
	}

	public class Collider : Component { }
	public class Collision { public GameObject gameObject; }

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float drag;
		/// <summary>
		/// For a mass of 1, over the fixed step of 0.02 s.
		/// </summary>
		public void AddForce(float x, float y, float z) { velocity = velocity + new Vector3(x, y, z) * 0.02f; }
	}

	public class Material
	{
		public Dictionary<string, Vector2> offset = new Dictionary<string, Vector2>(), scale = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string name, Vector2 value) { offset[name] = value; }
		public void SetTextureScale(string name, Vector2 value) { scale[name] = value; }
	}

	public class Renderer : Component { public Material material = new Material(); }

	/// <summary>
	/// The speaker: it says what starts and stops.
	/// </summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		/// <summary>
		/// With no clip set this throws NullReferenceException, while Unity plays nothing.
		/// </summary>
		public void Play() { Engine.said.Add("play " + clip.name + (loop ? " (loop)" : "")); }
		public void Stop() { Engine.said.Add("stop " + clip.name); }
		public void PlayOneShot(AudioClip clip) { Engine.said.Add("sound " + clip.name); }
	}

	public class AudioClip : Object { }
	public class GUIStyle : Object { }
	public class Texture : Object { public int width = 100, height = 100; }

	static public class GUI
	{
		static public Matrix4x4 matrix;
		static public bool Button(Rect r, string text, GUIStyle style) { return Engine.take(Engine.draw("button", style.name, r)) != null; }
		static public void Label(Rect r, string text, GUIStyle style) { Engine.draw("label", text, r); }
		static public void DrawTexture(Rect r, Texture texture) { Engine.draw("texture", texture.name, r); }

		static public string TextField(Rect r, string text, GUIStyle style)
		{
			if(Engine.typed != null) { text = Engine.typed; Engine.typed = null; }
			Engine.draw("field", text, r);
			return text;
		}

		/// <summary>
		/// The value at the click inside its rect.
		/// </summary>
		static public float HorizontalSlider(Rect r, float value, float left, float right)
		{
			var at = Engine.take(Engine.draw("slider", value.ToString("0"), r));
			return at == null ? value : Mathf.Lerp(left, right, at.Value.x);
		}
	}

	static public class Input
	{
		static public bool GetKeyDown(KeyCode key) { return Engine.key == key; }
	}

	/// <summary>
	/// Escape is the only key here, so parsing any other key name fails, unlike Unity's full set of
	/// key codes.
	/// </summary>
	public enum KeyCode { Escape }

	static public class Screen { static public int width, height; }

	static public class Time { static public float time, deltaTime, timeScale = 1; }

	static public class PlayerPrefs
	{
		static Dictionary<string, object> keys = new Dictionary<string, object>();
		static public int GetInt(string key) { return keys.TryGetValue(key, out var v) ? (int)v : 0; }
		static public void SetInt(string key, int value) { keys[key] = value; }
		static public string GetString(string key, string fallback) { return keys.TryGetValue(key, out var v) ? (string)v : fallback; }
		static public void SetString(string key, string value) { keys[key] = value; }
		static public void DeleteAll() { keys.Clear(); }
	}

	static public class Application
	{
		static public void LoadLevel(string name) { Engine.loading = name; }
		static public void Quit() { Engine.said.Add("quit"); Engine.quit = true; }
	}

	static public class Debug { static public void Log(object message) { Engine.said.Add(message.ToString()); } }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		static public Vector3 zero { get { return new Vector3(); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		/// <summary>
		/// A zero vector gives NaN components here, while Unity returns the zero vector.
		/// </summary>
		public Vector3 normalized { get { return this * (1 / magnitude); } }
		static public Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		static public Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		static public Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
	}

	public struct Quaternion { static public Quaternion identity; }

	/// <summary>
	/// Only the translation and scale that GUI.matrix maps rects through.
	/// </summary>
	public struct Matrix4x4
	{
		internal Vector3 t, s;
		static public Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 scale) { return new Matrix4x4 { t = pos, s = scale }; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	static public class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		static public float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
		static public float Sin(float f) { return (float)Math.Sin(f); }
		static public float Cos(float f) { return (float)Math.Cos(f); }
	}
}
