// Stand-in for the Unity engine: not the engine, and it renders nothing. It holds the members that
// the scripts in src/ call, with the behaviour they rely on, and what the start program needs to
// drive them (Engine, Input's player fields, SceneManager.scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // An object that was destroyed compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // Copies a game object with its children, tag and scripts, names it "NAME(Clone)" and wakes it.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = (original as GameObject).Copy(null);
            copy.transform.position = position;
            foreach (MonoBehaviour script in copy.Below<MonoBehaviour>()) Engine.Wake(script);
            return copy as T;
        }

        // Acts at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.doomed.Add(obj);
        }

        internal virtual void Kill() => destroyed = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Awake comes with the next frame, once the object is active.
        public T AddComponent<T>() where T : Component, new()
        {
            T part = new T { gameObject = this };
            components.Add(part);
            if (!(part is Transform)) Engine.parts.Add(part);
            return part;
        }

        internal IEnumerable<T> Below<T>() => components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.Below<T>()));

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            foreach (Component part in components.Where(part => !(part is Transform))) part.CopyTo(copy);
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal override void Kill()
        {
            if (destroyed) return;
            transform.parent = null;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
            foreach (Component part in components) part.destroyed = true;
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Field values are copied; a script's copy is woken as a new one.
        internal void CopyTo(GameObject owner)
        {
            Component part = (Component)MemberwiseClone();
            part.gameObject = owner;
            if (part is MonoBehaviour script) script.awoken = script.started = false;
            owner.components.Add(part);
            Engine.parts.Add(part);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Call(this, methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Call(this, methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => Engine.invokes.RemoveAll(call => call.script == this);

        public void BroadcastMessage(string methodName)
        {
            foreach (MonoBehaviour script in gameObject.Below<MonoBehaviour>().ToList()) script.Send(methodName);
        }

        public static void print(object message) => Debug.Log(message);

        // Calls a message such as Awake, Update or OnCollisionEnter by name, private or public, if the script has it.
        internal void Send(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;
    }

    public class Collision
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && v == this;
        public override int GetHashCode() => (x, y).GetHashCode();
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    // A fixed frame time times timeScale, so a timeScale of 0 stops the game's time.
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    // The player's fingers and mouse, set by the start program for the frames it runs.
    public static class Input
    {
        public static bool multiTouchEnabled;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool mouseHeld, mouseReleased;
        public static Vector2 mouseMove;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseReleased;
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseMove.x : axisName == "Mouse Y" ? mouseMove.y : 0;
    }

    public static class Application
    {
        public static string persistentDataPath;
    }

    // A resource ships in the folder Resources beside the build; it is named by its path without extension.
    public static class Resources
    {
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { text = File.ReadAllText(file) };
        }
    }

    // Kept in a file under persistentDataPath, so the values last from one run to the next.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> ReadAll() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static string GetString(string key) => ReadAll().TryGetValue(key, out string value) ? value : string.Empty;

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> all = ReadAll();
            all[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }
    }

    // The engine's log goes to standard error.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    // Reads a local file, named by a file:// URL or a plain path, when the coroutine that waits on it goes on.
    public class WWW
    {
        readonly string path;
        public string error { get; private set; }

        public WWW(string url) => path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;

        internal void Load()
        {
            try { File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; }
        }
    }
}
