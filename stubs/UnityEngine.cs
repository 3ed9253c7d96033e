// Stand-in for the Unity engine, run frame by frame by the host; GUI records as text what a frame draws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine;

public class Object
{
 public string name;
 const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

 /// <summary>
 /// This checks only for null. Unity also treats destroyed objects as false, while here a destroyed
 /// object still tests true.
 /// </summary>
 public static implicit operator bool (Object o) { return o != null; }
 /// <summary>
 /// This removes a root object from the scene list at once. Unity defers destruction to the end of
 /// the frame and also accepts components, which this cast rejects.
 /// </summary>
 public static void Destroy (Object o) { GameObject.scene.Remove ((GameObject)o); }

 public static Object[] FindObjectsOfType (Type type)
 {
  var found = new List<Object> ();
  var open = GameObject.scene.ConvertAll (g => g.transform);
  for (int i = 0; i < open.Count; i++)
   if (open[i].gameObject.active)
   {
    found.Add (open[i].gameObject);
    found.AddRange (open[i].gameObject.components);
    open.AddRange (open[i].children);
   }
  return found.FindAll (type.IsInstanceOfType).ToArray ();
 }

 public static Object Instantiate (Object original)
 {
  var map = new Dictionary<Object, Object> ();
  var root = original as GameObject ?? ((Component)original).gameObject;
  Copy (root, map);
  foreach (Object o in map.Values)
   foreach (FieldInfo f in o.GetType ().GetFields (Members))
    if (f.GetValue (o) is Object from && map.TryGetValue (from, out var to))
     f.SetValue (o, to);
  GameObject.scene.Add ((GameObject)map[root]);
  return map[original];
 }

 public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
 {
  var copy = Instantiate (original);
  var t = copy as Transform ?? ((GameObject)copy).transform;
  t.position = position;
  t.rotation = rotation;
  return copy;
 }

 static void Copy (GameObject from, Dictionary<Object, Object> map)
 {
  ((GameObject)(map[from] = (Object)from.MemberwiseClone ())).components = from.components.ConvertAll (c => (Component)(map[c] = (Object)c.MemberwiseClone ()));
  foreach (Transform child in from.transform.children)
   Copy (child.gameObject, map);
  ((Transform)map[from.transform]).children = from.transform.children.ConvertAll (child => (Transform)map[child]);
 }

 public static void Call (Component c, string methodName, params object[] args)
 {
  var m = c.GetType ().GetMethod (methodName, Members);
  var routine = m?.Invoke (c, args) as IEnumerator;
  if (routine != null)
   ((MonoBehaviour)c).StartCoroutine (routine);
 }
}

public class GameObject : Object
{
 public static List<GameObject> scene = new List<GameObject> ();  // the roots
 public List<Component> components = new List<Component> ();
 public Transform transform;
 public string tag;
 public bool active = true;

 public GameObject (string name)
 {
  this.name = name;
  transform = AddComponent<Transform> ();
  scene.Add (this);
 }

 public T AddComponent<T> () where T : Component, new ()
 {
  var c = new T { gameObject = this };
  components.Add (c);
  return c;
 }

 public Component GetComponent (Type type) { return components.Find (type.IsInstanceOfType); }
 public static GameObject Find (string name) { return Array.Find (FindObjectsOfType (typeof(GameObject)), g => g.name == name) as GameObject; }
}

public class Component : Object
{
 public GameObject gameObject;
 public bool enabled = true;
 public Transform transform { get { return gameObject.transform; } }
 public string tag { get { return gameObject.tag; } }
 public Animation animation { get { return GetComponent<Animation> (); } }
 public AudioSource audio { get { return GetComponent<AudioSource> (); } }
 public Component GetComponent (Type type) { return gameObject.GetComponent (type); }
 public T GetComponent<T> () where T : Component { return GetComponent (typeof(T)) as T; }
}

public class MonoBehaviour : Component
{
 /// <summary>
 /// Coroutines live in one global list that only LoadLevel clears. Unity stops an object's
 /// coroutines when the object is destroyed or deactivated.
 /// </summary>
 public static List<IEnumerator> routines = new List<IEnumerator> ();
 public bool started;

 public void StartCoroutine (IEnumerator routine)
 {
  if (routine.MoveNext ())
   routines.Add (routine);
 }
}

public class Transform : Component
{
 public Vector3 localPosition;
 public Quaternion localRotation = Quaternion.identity;
 public List<Transform> children = new List<Transform> ();
 public Transform parent;

 public Vector3 position
 {
  get { return parent ? parent.position + parent.rotation * localPosition : localPosition; }
  set { localPosition = value; }  // roots only
 }

 public Quaternion rotation
 {
  get { return parent ? parent.rotation * localRotation : localRotation; }
  set { localRotation = parent ? Numerics.Quaternion.Multiply (Numerics.Quaternion.Inverse (parent.rotation), value) : value; }
 }

 public Vector3 eulerAngles
 {
  // The angles come back in -180..180, with X in -90..90, whereas Unity reports each angle in
  // 0..360.
  get { var q = rotation; return new Vector3 ((float)Math.Asin (2 * (q.w * q.x - q.y * q.z)), (float)Math.Atan2 (2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y)), (float)Math.Atan2 (2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z))) * (1 / Mathf.Deg2Rad); }
  set { rotation = Euler (value.x, value.y, value.z); }
 }

 static Quaternion Euler (float x, float y, float z) { return Numerics.Quaternion.CreateFromYawPitchRoll (y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad); }
 public Vector3 forward { get { return rotation * new Vector3 (0, 0, 1); } }
 public void Rotate (float x, float y, float z) { localRotation *= Euler (x, y, z); }
 public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }
}

public class Camera : Component { public float fieldOfView = 60; }

/// <summary>
/// Every collider is treated as a sphere of this radius for Raycast. Unity's Collider base class
/// has no radius.
/// </summary>
public class Collider : Component { public float radius = 1; }

public class CharacterController : Collider
{
 public bool isGrounded;

 /// <summary>
 /// Movement is free apart from a floor at y = 0, whereas Unity's CharacterController is stopped by
 /// other colliders.
 /// </summary>
 public void Move (Vector3 motion)
 {
  var p = transform.position + motion;
  isGrounded = p.y <= 0;
  p.y = Math.Max (p.y, 0);
  transform.position = p;
 }
}

public class AnimationState
{
 public float speed = 1;
}

public class Animation : Component
{
 Dictionary<string, AnimationState> states;

 public AnimationState this[string name]
 {
  get
  {
   states ??= new Dictionary<string, AnimationState> ();
   // An unknown clip name creates a state at speed 1 instead of returning null as Unity does, and
   // Stop and CrossFade do nothing.
   return states.TryGetValue (name, out var state) ? state : states[name] = new AnimationState ();
  }
 }

 public void Stop (string name) {}
 public void CrossFade (string name) {}
}

public class AudioSource : Component
{
 /// <summary>
 /// This prints the clip name instead of playing sound.
 /// </summary>
 public void PlayOneShot (AudioClip clip) { Console.WriteLine ("PlayOneShot " + clip.name); }
}

public class AudioClip : Object {}
public class GUISkin : Object {}
public class GUILayoutOption {}
public class RPC : Attribute {}
public class Texture : Object { public int width, height; }
public class GUIContent { public string text; }

public class WaitForSeconds
{
 public float until;
 public WaitForSeconds (float seconds) { until = Time.time + seconds; }
}

public struct Vector2
{
 public float x, y;
 public static Vector2 zero { get { return new Vector2 (); } }
 public Vector2 (float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
 public float x, y, z;
 public static Vector3 zero { get { return new Vector3 (); } }
 public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
 public static implicit operator Numerics.Vector3 (Vector3 v) { return new Numerics.Vector3 (v.x, v.y, v.z); }
 public static implicit operator Vector3 (Numerics.Vector3 v) { return new Vector3 (v.X, v.Y, v.Z); }
 public static Vector3 operator + (Vector3 a, Vector3 b) { return Numerics.Vector3.Add (a, b); }
 public static Vector3 operator * (Vector3 a, float d) { return (Numerics.Vector3)a * d; }
 public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return Numerics.Vector3.Lerp (a, b, t); }
 public override string ToString () { return string.Format ("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
}

public struct Quaternion
{
 public float x, y, z, w;
 public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }
 public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
 public static implicit operator Numerics.Quaternion (Quaternion q) { return new Numerics.Quaternion (q.x, q.y, q.z, q.w); }
 public static implicit operator Quaternion (Numerics.Quaternion q) { return new Quaternion (q.X, q.Y, q.Z, q.W); }
 public static Quaternion Lerp (Quaternion a, Quaternion b, float t) { return Numerics.Quaternion.Lerp (a, b, t); }
 public static Quaternion operator * (Quaternion a, Quaternion b) { return Numerics.Quaternion.Multiply (a, b); }
 public static Vector3 operator * (Quaternion q, Vector3 v) { return Numerics.Vector3.Transform (v, q); }
}

public struct Color
{
 public float a;
 /// <summary>
 /// Only alpha is kept.
 /// </summary>
 public Color (float r, float g, float b, float a) { this.a = a; }
}

public struct Rect { public Rect (float x, float y, float width, float height) {} }

public struct Ray
{
 public Vector3 origin, direction;
 public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
}

public struct RaycastHit
{
 public Vector3 point;
 public Collider collider;
}

public class Physics
{
 public static bool Raycast (Ray ray, out RaycastHit hit, float distance)
 {
  hit = default;
  foreach (Collider c in Object.FindObjectsOfType (typeof(Collider)))
  {
   var to = Numerics.Vector3.Subtract (c.transform.position, ray.origin);
   float along = Numerics.Vector3.Dot (to, ray.direction), r2 = c.radius * c.radius, aside = to.LengthSquared () - along * along;
   float d = along - (float)Math.Sqrt (r2 - aside);
   if (to.LengthSquared () >= r2 && aside <= r2 && d >= 0 && d <= distance)
   {
    distance = d;
    hit.collider = c;
   }
  }
  return hit.collider;
 }
}

public class Mathf
{
 public const float Deg2Rad = (float)Math.PI / 180;
 public static float Abs (float f) { return Math.Abs (f); }
 public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp (t, 0, 1); }
}

public class Random
{
 public static int Range (int min, int max) { return System.Random.Shared.Next (min, max); }
}

public class Time
{
 /// <summary>
 /// The step is fixed at 1/32 s, whereas Unity's deltaTime varies with frame length.
 /// </summary>
 public static float deltaTime = 1 / 32f, time;
 public static int frameCount;
}

public class Screen { public static int width = 800, height = 480; }

public class Debug
{
 public static void Log (object message) { Console.WriteLine (message); }
 public static void DrawLine (Vector3 start, Vector3 end) {}
}

public class PlayerPrefs
{
 /// <summary>
 /// Ints are kept in memory only, whereas Unity saves preferences to disk.
 /// </summary>
 static Dictionary<string, int> prefs = new Dictionary<string, int> ();
 public static int GetInt (string key) { return prefs.GetValueOrDefault (key); }
 public static void SetInt (string key, int value) { prefs[key] = value; }
}

public enum KeyCode { Escape }

public class Input
{
 public static List<KeyCode> keys = new List<KeyCode> ();
 public static bool GetKeyDown (KeyCode key) { return keys.Contains (key); }
}

public class GUI
{
 public static GUISkin skin;
 public static Color color = new Color (1, 1, 1, 1);
 public static List<string> drawn = new List<string> (), clicks = new List<string> ();  // "caption n": n-th such button
 public static Dictionary<int, string> typed = new Dictionary<int, string> ();

 public static void BeginGroup (Rect position) {}
 public static void EndGroup () {}
 public static void Box (Rect position, string text) { drawn.Add (text); }
 public static void Label (Rect position, string text) { drawn.Add (text); }
 public static void Label (Rect position, GUIContent content) { drawn.Add (content.text); }
 public static void DrawTexture (Rect position, Texture image) { drawn.Add ("<" + image.name + (color.a < 1 ? " " + color.a.ToString ("0.00") : "") + ">"); }

 public static string TextField (Rect position, string text, int maxLength)
 {
  // The text comes from GUI.typed, keyed by how many text fields were drawn earlier in this frame,
  // and is cut to maxLength, instead of coming from keyboard input.
  if (typed.TryGetValue (drawn.FindAll (s => s.StartsWith ("[")).Count, out var t))
   text = t.Length > maxLength ? t.Substring (0, maxLength) : t;
  drawn.Add ("[" + text + "]");
  return text;
 }

 public static bool Button (Rect position, string text)
 {
  drawn.Add ("(" + text + ")");
  // This returns true when a click was queued for this caption with its zero-based count among
  // same-caption buttons drawn so far this frame, not on mouse input.
  return clicks.Contains (text + " " + (drawn.FindAll (s => s == "(" + text + ")").Count - 1));
 }
}

public class GUILayout
{
 public static void Space (float pixels) {}
 public static Vector2 BeginScrollView (Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
 public static void EndScrollView () {}
 public static void BeginVertical () {}
 public static void EndVertical () {}
 public static GUILayoutOption Width (float width) { return new GUILayoutOption (); }
 public static void Label (string text, params GUILayoutOption[] options) { GUI.Label (new Rect (), text); }
 public static bool Button (string text, params GUILayoutOption[] options) { return GUI.Button (new Rect (), text); }
}

public class Application
{
 public static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();

 public static void LoadLevel (string name)
 {
  GameObject.scene.Clear ();
  MonoBehaviour.routines.Clear ();
  scenes[name] ();
 }

 public static void Frame ()
 {
  foreach (MonoBehaviour b in Object.FindObjectsOfType (typeof(MonoBehaviour)))
   if (b.enabled)
   {
    if (!b.started)
     Object.Call (b, "Start");
    b.started = true;
    Object.Call (b, "Update");
   }
  foreach (IEnumerator r in MonoBehaviour.routines.ToArray ())
   if (!(r.Current is WaitForSeconds wait) || Time.time >= wait.until)
   {
    MonoBehaviour.routines.Remove (r);
    if (r.MoveNext ())
     MonoBehaviour.routines.Add (r);
   }
  GUI.drawn.Clear ();
  // OnGUI runs once per frame here, whereas Unity calls it for each GUI event, several times per
  // frame.
  foreach (MonoBehaviour b in Object.FindObjectsOfType (typeof(MonoBehaviour)))
   if (b.enabled && b.started)
    Object.Call (b, "OnGUI");
  GUI.clicks.Clear ();
  GUI.typed.Clear ();
  Input.keys.Clear ();
  Time.frameCount++;
  Time.time += Time.deltaTime;
 }
}
