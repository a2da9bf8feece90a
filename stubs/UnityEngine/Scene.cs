// A stand-in for the Unity engine, which can't run here: the scene, its objects and components,
// assets, scene loads and saved settings, held for real for the scripts and the example host. It
// draws nothing and calls no script by itself: the host sends the messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        public string name;

        static GameObject Of(Object o) => o as GameObject ?? (o as Component)?.gameObject;

        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components in each object's list are searched, so transforms, which are not in
            // it, are not found as they would be in Unity. Results come in the order the objects
            // were made.
            var found = scene.Where(g => g.activeSelf).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectsOfType(typeof(T)).FirstOrDefault();

        public static T Instantiate<T>(T original) where T : Object
        {
            var source = Of(original);
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (var component in source.components)
            {
                // A shallow copy: reference fields still point at the original's objects, and no
                // Awake is sent. Unity copies serialized data, remaps references inside the copy
                // and calls Awake.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            Of(copy).transform.position = position;
            Of(copy).transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Removal is immediate and takes the whole object even when given a component; Unity
        /// destroys after the current update and removes only that component.
        /// </summary>
        public static void Destroy(Object o) => scene.Remove(Of(o));

        public static void DontDestroyOnLoad(Object o) => Of(o).kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls methodName, private ones included, on each MonoBehaviour of the object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
            {
                var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A script without the method is passed over silently, whereas Unity's SendMessage
                // logs an error by default when no script receives it.
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.activeSelf && g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(g => g.activeSelf && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public void LookAt(Vector3 point)
        {
            if ((point - position).magnitude > 0) forward = point - position;
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
    }

    /// <summary>Assets: what the host registered under a path, outside the scene.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, GameObject asset)
        {
            Object.scene.Remove(asset);
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
    }

    public static class Application
    {
        public static Action quitting;

        public static void Quit() => quitting?.Invoke();

        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
    }

    /// <summary>Saved settings, kept in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static float GetFloat(string key) => prefs.TryGetValue(key, out var value) && value is float f ? f : 0;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Time
    {
        /// <summary>Seconds since the start; the host moves it on each frame.</summary>
        public static float time;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The build list, by index; the host sets it.</summary>
        public static string[] scenesInBuild = new string[0];
        /// <summary>Told of each load, so that the host builds the new scene's objects.</summary>
        public static Action<Scene> sceneLoaded;
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string name) => LoadScene(Array.IndexOf(scenesInBuild, name));

        public static void LoadScene(int index)
        {
            // Objects not kept are removed at once, and the new scene is built within this call;
            // Unity finishes a LoadScene load in the next frame.
            Object.scene.RemoveAll(g => !g.kept);
            active = new Scene { name = scenesInBuild[index], buildIndex = index };
            sceneLoaded?.Invoke(active);
        }
    }
}
