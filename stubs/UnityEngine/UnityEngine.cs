// A plain stand-in for the Unity engine, which can't be had here: only the members the scripts call,
// and the host's part (AddComponent, SendMessage, PlayerLoop). No physics, no rendering, no scene files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    public virtual string name { get; set; }

    /// <summary>
    /// Removes the object from the scene list at once, and a component argument removes nothing;
    /// Unity destroys after the current frame's updates and can destroy single components.
    /// </summary>
    public static void Destroy (Object obj) {
      PlayerLoop.scene.Remove (obj as GameObject);
    }

    /// <summary>
    /// Does nothing here; Unity keeps the object alive across scene loads.
    /// </summary>
    public static void DontDestroyOnLoad (Object target) {
    }
  }

  public class GameObject : Object {
    internal List<Component> components = new List<Component> ();
    public string tag;
    public bool activeSelf = true;

    public GameObject (string name) {
      this.name = name;
      AddComponent<Transform> ();
      PlayerLoop.scene.Add (this);
    }

    public Transform transform => (Transform) components[0];
    public GameObject gameObject => this;

    public void SetActive (bool value) {
      activeSelf = value;
    }

    public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

    public T[] GetComponentsInChildren<T> () {
      List<T> found = components.OfType<T> ().ToList ();
      foreach (Transform child in transform.children) {
        found.AddRange (child.gameObject.GetComponentsInChildren<T> ());
      }
      return found.ToArray ();
    }

    /// <summary>
    /// Matches inactive objects too; Unity's GameObject.Find returns only active ones.
    /// </summary>
    public static GameObject Find (string name) => PlayerLoop.scene.Find (o => o.name == name);

    /// <summary>
    /// Runs no Awake or OnEnable, which Unity calls during AddComponent, and adding a RectTransform
    /// keeps the first Transform, which Unity would replace.
    /// </summary>
    public T AddComponent<T> () where T : Component, new () {
      T component = new T { gameObject = this };
      components.Add (component);
      return component;
    }

    /// <summary>
    /// A method no behaviour has is skipped silently; Unity's SendMessage logs an error by default.
    /// </summary>
    public void SendMessage (string methodName, object value = null) {
      foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour> ().ToList ()) {
        behaviour.Call (methodName, value);
      }
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name => gameObject.name;
    public T GetComponent<T> () => gameObject.GetComponent<T> ();
  }

  public class Behaviour : Component {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour {
    internal bool started;

    public void Invoke (string methodName, float time) {
      PlayerLoop.invokes.Add ((Time.time + time, this, methodName));
    }

    internal void Call (string methodName, object value = null) {
      MethodInfo method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      method?.Invoke (this, method.GetParameters ().Length == 0 ? null : new[] { value });
    }
  }

  public class Transform : Component {
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    Transform parentTransform;
    internal List<Transform> children = new List<Transform> ();

    public Vector3 position {
      get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
      set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value);
    }

    public Quaternion rotation {
      get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
      set => localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value;
    }

    // Setting the parent keeps the world pose.
    public Transform parent {
      get => parentTransform;
      set {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        parentTransform?.children.Remove (this);
        parentTransform = value;
        value?.children.Add (this);
        position = worldPosition;
        rotation = worldRotation;
      }
    }

    public Vector3 InverseTransformPoint (Vector3 point) => Quaternion.Inverse (rotation) * (point - position);
  }

  public class RectTransform : Transform {
  }

  public class Rigidbody : Component {
    public bool isKinematic;
    public float mass = 1;
    public float drag;
    public Vector3 centerOfMass, velocity, angularVelocity;
  }

  public class Collider : Behaviour {
  }

  public class BoxCollider : Collider {
  }

  public class WheelCollider : Collider {
    public float motorTorque, brakeTorque, steerAngle;
  }

  public class Camera : Behaviour {
  }

  public class SpriteRenderer : Behaviour {
  }

  public class Sprite : Object {
  }

  public class Animation : Behaviour {
    string playing;

    public void Play (string animation = "") {
      playing = animation;
    }

    public void Stop () {
      playing = null;
    }

    public bool IsPlaying (string name) => playing == name;
  }

  public struct Vector3 {
    public float x, y, z;
    public static Vector3 zero => new Vector3 (0, 0, 0);

    public Vector3 (float x, float y, float z) {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
    public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
    public override string ToString () => $"({x:F2}, {y:F2}, {z:F2})";
  }

  public struct Quaternion {
    public float x, y, z, w;
    public static Quaternion identity => new Quaternion (0, 0, 0, 1);

    public Quaternion (float x, float y, float z, float w) {
      this.x = x;
      this.y = y;
      this.z = z;
      this.w = w;
    }

    public static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator * (Quaternion q, Vector3 v) {
      Quaternion rotated = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
      return new Vector3 (rotated.x, rotated.y, rotated.z);
    }
  }

  public struct Color {
    public float r, g, b, a;
    public static Color red => new Color (1, 0, 0);
    public static Color black => new Color (0, 0, 0);
    public static Color clear => new Color (0, 0, 0, 0);

    public Color (float r, float g, float b, float a = 1) {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    public static Color Lerp (Color a, Color b, float t) {
      t = Math.Clamp (t, 0, 1);
      return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public override string ToString () => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
  }

  // Scaled by timeScale; no level is loaded after the first.
  public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeSinceLevelLoad => time;
    public static float timeScale = 1;
  }

  public enum RuntimePlatform { OSXEditor, LinuxPlayer }

  public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

  public static class Application {
    /// <summary>
    /// A fixed platform and a settable reachability; in Unity both report the real device.
    /// </summary>
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static event Action quitting;

    /// <summary>
    /// Only raises quitting; Unity also closes the player.
    /// </summary>
    public static void Quit () {
      quitting?.Invoke ();
    }
  }

  /// <summary>
  /// Values live in memory for the process; Unity's PlayerPrefs are saved between runs.
  /// </summary>
  public static class PlayerPrefs {
    static Dictionary<string, int> values = new Dictionary<string, int> ();

    public static void SetInt (string key, int value) {
      values[key] = value;
    }

    public static int GetInt (string key, int defaultValue = 0) => values.GetValueOrDefault (key, defaultValue);
  }

  public static class Gizmos {
    public static Color color;

    /// <summary>
    /// Prints the line to the console instead of drawing it in the Scene view.
    /// </summary>
    public static void DrawLine (Vector3 from, Vector3 to) {
      Console.WriteLine ($"{color} {from} {to}");
    }
  }

  public static class PlayerLoop {
    internal static List<GameObject> scene = new List<GameObject> ();
    internal static List<(float time, MonoBehaviour behaviour, string methodName)> invokes = new List<(float, MonoBehaviour, string)> ();

    /// <summary>
    /// Checks only each object's own activeSelf, so a child of an inactive parent still runs; Unity
    /// needs the whole hierarchy active.
    /// </summary>
    static List<MonoBehaviour> Running () => scene.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();

    // One frame: the clock moves, then Start, Update and the Invokes that are due.
    public static void Run (float deltaTime) {
      Time.deltaTime = deltaTime * Time.timeScale;
      Time.time += Time.deltaTime;
      foreach (MonoBehaviour behaviour in Running ().Where (b => !b.started)) {
        behaviour.started = true;
        behaviour.Call ("Start");
      }
      foreach (MonoBehaviour behaviour in Running ()) {
        behaviour.Call ("Update");
      }
      foreach (var invoke in invokes.FindAll (i => i.time <= Time.time)) {
        invokes.Remove (invoke);
        invoke.behaviour.Call (invoke.methodName);
      }
    }

    // A new scene, with the clock at zero.
    public static void Clear () {
      scene.Clear ();
      invokes.Clear ();
      Time.time = 0;
      Time.timeScale = 1;
    }
  }
}
