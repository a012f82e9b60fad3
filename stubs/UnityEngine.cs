// Stand-in for the Unity engine, which can't run here: only the members that the game's scripts call,
// plus Engine, which lets a host build a scene and run its frames. Nothing is drawn; sounds and scene
// loads print one line each. Parent scale is not applied to children (every prefab root has scale 1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using N = System.Numerics;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();

		public static void NewScene(){
			Clear();
			Time.frameCount = 0;
			Input.released = false;
			SceneManagement.SceneManager.lastLoaded = null;
		}

		internal static void Clear(){
			objects.ForEach(o => o.inScene = false);
			objects.Clear();
		}

		/// <summary>One frame of Time.deltaTime: Start once, then FixedUpdate, then Update, on the active behaviours.</summary>
		public static void Frame(){
			MonoBehaviour[] live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
			foreach(MonoBehaviour b in live.Where(b => !b.started)){
				b.started = true;
				Send(b, "Start");
			}
			foreach(string method in new[]{"FixedUpdate", "Update"})
				foreach(MonoBehaviour b in live.Where(b => b.gameObject.inScene))
					Send(b, method);
			Input.released = false;
			Time.frameCount++;
		}

		/// <summary>Calls a method by its exact name, if there is one, and logs what it throws in one line.</summary>
		public static void Send(object target, string method, params object[] args){
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try{
				m?.Invoke(target, args);
			}catch(TargetInvocationException e){
				Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}
	}

	public class Object {
		public virtual string name { get; set; }

		public static Object Instantiate(Object original){
			if(original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			return ((GameObject)original).Clone(original.name + "(Clone)");
		}

		public static void Destroy(Object obj){
			if(obj is GameObject g)
				g.Remove();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool inScene;
		public Transform transform;
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) : this(name, true){}

		internal GameObject(string name, bool inScene){
			this.name = name;
			this.inScene = inScene;
			transform = new Transform{gameObject = this};
			if(inScene)
				Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string name){
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void SetActive(bool value){
			activeSelf = value;
		}

		public T GetComponent<T>() where T : class {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type){
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal GameObject Clone(string name){
			GameObject copy = new GameObject(name){layer = layer, activeSelf = activeSelf};
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach(Component c in components){
				Component n = copy.AddComponent(c.GetType());
				foreach(FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					f.SetValue(n, f.GetValue(c));
			}
			foreach(Transform child in transform.children)
				copy.transform.Add(child.gameObject.Clone(child.name).transform);
			return copy;
		}

		internal void Remove(){
			inScene = false;
			Engine.objects.Remove(this);
			transform.parent?.children.Remove(transform);
			foreach(Transform child in transform.children.ToArray())
				child.gameObject.Remove();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : class {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	public class Transform : Component {
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 up => rotation * new Vector3(0, 1, 0);

		public Transform GetChild(int index){
			return children[index];
		}

		public void Translate(float x, float y, float z){
			position = position + rotation * new Vector3(x, y, z);
		}

		internal void Add(Transform child){
			child.parent = this;
			children.Add(child);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		internal N.Vector3 n => new N.Vector3(x, y, z);
		internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

		public Vector3 normalized => n == N.Vector3.Zero ? this : From(N.Vector3.Normalize(n));
		public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.n, b.n);
		public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
		public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
		public static Vector3 operator *(Vector3 a, float d) => From(a.n * d);
		public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
	}

	public struct Quaternion {
		public float x, y, z, w;

		public static Quaternion identity => From(N.Quaternion.Identity);
		internal N.Quaternion n => new N.Quaternion(x, y, z, w);
		internal static Quaternion From(N.Quaternion q) => new Quaternion{x = q.X, y = q.Y, z = q.Z, w = q.W};

		/// <summary>Degrees, applied about z, then x, then y.</summary>
		public static Quaternion Euler(float x, float y, float z){
			return From(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		/// <summary>The angles that Euler takes back, each in 0..360.</summary>
		public Vector3 eulerAngles {
			get {
				float ex = MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1f, 1f));
				float ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(float radians) => ((radians * Mathf.Rad2Deg) % 360 + 360) % 360;

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards){
			if(forward.n == N.Vector3.Zero)
				return identity;
			N.Vector3 f = N.Vector3.Normalize(forward.n);
			N.Vector3 r = N.Vector3.Normalize(N.Vector3.Cross(upwards.n, f));
			N.Vector3 u = N.Vector3.Cross(f, r);
			return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t){
			return From(N.Quaternion.Normalize(N.Quaternion.Slerp(a.n, b.n, Math.Clamp(t, 0f, 1f))));
		}

		public static Quaternion Inverse(Quaternion q) => From(N.Quaternion.Inverse(q.n));
		public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.n * b.n);
		public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, q.n));
	}

	public static class Mathf {
		public const float Rad2Deg = 180f / MathF.PI;
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Infinity = float.PositiveInfinity;

		public static float Atan2(float y, float x) => MathF.Atan2(y, x);

		/// <summary>Moves from a toward b by t of the shortest way round, in degrees.</summary>
		public static float LerpAngle(float a, float b, float t){
			float delta = ((b - a) % 360 + 360) % 360;
			if(delta > 180)
				delta -= 360;
			return a + delta * Math.Clamp(t, 0f, 1f);
		}
	}

	public static class Time {
		public static int frameCount;
		public static float deltaTime => 0.02f;
		public static float time => frameCount * deltaTime;
	}

	public static class Input {
		internal static bool released;
		public static Vector3 mousePosition;

		/// <summary>The host's tap: the button is released at this screen pixel during the next frame.</summary>
		public static void Tap(float x, float y){
			mousePosition = new Vector3(x, y, 0);
			released = true;
		}

		public static bool GetButtonUp(string buttonName) => released && buttonName == "Fire1";
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Sprite : Object {}
	public class AudioClip : Object {}

	public class Animator : Component {
		Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;

		public void SetBool(string name, bool value){
			parameters[name] = value;
		}
	}

	/// <summary>There is no sound device: each sound started or stopped prints one line.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play(){
			isPlaying = true;
			Console.WriteLine("[sound] " + clip?.name + " plays" + (loop ? ", looped" : ""));
		}

		public void Stop(){
			if(isPlaying)
				Console.WriteLine("[sound] " + clip?.name + " stops");
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale){
			Console.WriteLine("[sound] " + clip?.name + " plays once");
		}
	}

	/// <summary>Assets under Resources/ beside the build: Name.json is a prefab, any other file a sprite.</summary>
	public static class Resources {
		public static Object Load(string path){
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if(File.Exists(file + ".json"))
				return Prefab(name, JsonDocument.Parse(File.ReadAllText(file + ".json")).RootElement);
			if(Directory.Exists(Path.GetDirectoryName(file)) && Directory.GetFiles(Path.GetDirectoryName(file), name + ".*").Length > 0)
				return new Sprite{name = name};
			return null;
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;

		// {"components": {"Type": {"field": value}}, "children": {"1/0/2": {"position": [x, y, z], "active": false}}}:
		// a child path makes each child on the way, and the siblings before it, as bare objects.
		static GameObject Prefab(string name, JsonElement json){
			GameObject prefab = new GameObject(name, false);
			if(json.TryGetProperty("components", out JsonElement components))
				foreach(JsonProperty c in components.EnumerateObject()){
					Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c.Name) ?? a.GetType("UnityEngine." + c.Name)).First(t => t != null);
					Component component = prefab.AddComponent(type);
					foreach(JsonProperty p in c.Value.EnumerateObject()){
						FieldInfo f = type.GetField(p.Name);
						f.SetValue(component, f.FieldType == typeof(AudioClip) ? new AudioClip{name = p.Value.GetString()} : p.Value.Deserialize(f.FieldType));
					}
				}
			if(json.TryGetProperty("children", out JsonElement children))
				foreach(JsonProperty c in children.EnumerateObject()){
					Transform t = prefab.transform;
					foreach(string index in c.Name.Split('/')){
						while(t.children.Count <= int.Parse(index))
							t.Add(new GameObject(t.children.Count.ToString(), false).transform);
						t = t.GetChild(int.Parse(index));
					}
					if(c.Value.TryGetProperty("position", out JsonElement p))
						t.localPosition = new Vector3(p[0].GetSingle(), p[1].GetSingle(), p[2].GetSingle());
					if(c.Value.TryGetProperty("active", out JsonElement active))
						t.gameObject.SetActive(active.GetBoolean());
				}
			return prefab;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct RaycastHit {
		public Vector3 point;
	}

	/// <summary>A perspective view of a fixed screen size; the first active camera in the scene is the main one.</summary>
	public class Camera : Component {
		public float fieldOfView = 60;
		public int pixelWidth = 800, pixelHeight = 600;

		public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Ray ScreenPointToRay(Vector3 pos){
			float perPixel = MathF.Tan(fieldOfView / 2 * Mathf.Deg2Rad) / (pixelHeight / 2f);
			Vector3 view = new Vector3((pos.x - pixelWidth / 2f) * perPixel, (pos.y - pixelHeight / 2f) * perPixel, 1);
			return new Ray{origin = transform.position, direction = (transform.rotation * view).normalized};
		}
	}

	/// <summary>Each active object on a masked layer is taken as a flat floor through its position.</summary>
	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask){
			hitInfo = default;
			bool hit = false;
			foreach(GameObject o in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0 && ray.direction.y != 0)){
				float distance = (o.transform.position.y - ray.origin.y) / ray.direction.y;
				if(distance >= 0 && distance <= maxDistance){
					maxDistance = distance;
					hitInfo.point = ray.origin + ray.direction * distance;
					hit = true;
				}
			}
			return hit;
		}
	}

	/// <summary>Layer names are numbered in the order the scene first names them, after "Default".</summary>
	public static class LayerMask {
		static List<string> layers = new List<string>{"Default"};

		public static int NameToLayer(string layerName){
			if(!layers.Contains(layerName))
				layers.Add(layerName);
			return layers.IndexOf(layerName);
		}

		public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Image : Component {
		public Sprite sprite;
	}
}

namespace UnityEngine.EventSystems {
	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerEnterHandler {
		void OnPointerEnter(PointerEventData eventData);
	}

	public class PointerEventData {}

	/// <summary>There is no UI hit-testing here, so no tap is over a UI element.</summary>
	public class EventSystem {
		public static EventSystem current = new EventSystem();

		public bool IsPointerOverGameObject() => false;
	}
}

namespace UnityEngine.SceneManagement {
	/// <summary>Engine scenes are not written: loading one clears this scene and remembers the name.</summary>
	public static class SceneManager {
		public static string lastLoaded;

		public static void LoadScene(string sceneName){
			Engine.Clear();
			lastLoaded = sceneName;
			Console.WriteLine("[scene] " + sceneName + " loaded");
		}
	}
}
