// Stand-in for the Unity engine (not the engine itself): the frame loop, scenes, prefs, logging
// and the small engine classes that the lobby screen calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the engine does each frame; whoever plays the engine's part calls RunFrame.</summary>
    public static class EngineLoop
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static string pendingScene;
        internal static int frame;

        public static float time
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        /// <summary>
        /// Start before the first Update, Update of every active behaviour, coroutines, then the
        /// destroys that are due and a scene load. An exception is logged and the frame goes on.
        /// </summary>
        public static void RunFrame()
        {
            frame++;
            List<MonoBehaviour> behaviours = roots.ToList().SelectMany(Active).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && b.gameObject.activeInHierarchy))
            {
                behaviour.StepCoroutines();
            }
            foreach (KeyValuePair<Object, float> due in destroys.Where(d => d.Value <= time).ToList())
            {
                destroys.Remove(due);
                Remove(due.Key);
            }
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                roots.ToList().ForEach(Remove);
                destroys.Clear();
                SceneManager.Loaded(sceneName);
            }
        }

        private static IEnumerable<MonoBehaviour> Active(GameObject gameObject)
        {
            if (!gameObject.activeSelf)
            {
                return Enumerable.Empty<MonoBehaviour>();
            }
            return gameObject.components.OfType<MonoBehaviour>()
                .Concat(gameObject.transform.children.ToList().SelectMany(child => Active(child.gameObject)));
        }

        private static void Remove(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null, false);
                roots.Remove(gameObject);
                MarkDestroyed(gameObject);
            }
            else
            {
                Component component = (Component)obj;
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            gameObject.components.ForEach(component => component.destroyed = true);
            gameObject.transform.children.ForEach(child => MarkDestroyed(child.gameObject));
        }

        /// <summary>The engine finds its messages by name, private ones included.</summary>
        internal static void Call(Component component, string message)
        {
            MethodInfo method = component.GetType().GetMethod(message,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output with a "log: " prefix, whereas Unity's Debug.Log sends the
        /// message to the Unity console and player log.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine("log: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only prints the address; Unity's Application.OpenURL hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }
    }

    /// <summary>Kept in a file, so that values last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        public static string file =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json");

        private static JObject Load()
        {
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        private static void Set(string key, JToken value)
        {
            JObject prefs = Load();
            prefs[key] = value;
            File.WriteAllText(file, prefs.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return (int?)Load()[key] ?? defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return (string)Load()[key] ?? defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteKey(string key)
        {
            JObject prefs = Load();
            prefs.Remove(key);
            File.WriteAllText(file, prefs.ToString());
        }

        /// <summary>Every change is written at once.</summary>
        public static void Save()
        {
        }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Stores any name it is given, whereas Unity's Animator warns about a parameter its
        /// controller lacks.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    /// <summary>
    /// Empty apart from the name it inherits, whereas Unity's Sprite holds a texture, rect and
    /// pivot.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// Empty in this stub, unlike Unity's Random, which has Range, value and other members.
    /// </summary>
    public static class Random
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene active;

        /// <summary>Raised once the named scene has become the active one; whoever builds scenes listens.</summary>
        public static event UnityAction<Scene> sceneLoaded;

        /// <summary>Takes effect at the end of the frame: the current scene's objects are destroyed.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineLoop.pendingScene = sceneName;
        }

        /// <summary>
        /// Before the first LoadScene this returns a Scene whose name is null, whereas Unity always
        /// has an active scene.
        /// </summary>
        public static Scene GetActiveScene()
        {
            return active;
        }

        internal static void Loaded(string sceneName)
        {
            active.name = sceneName;
            sceneLoaded?.Invoke(active);
        }
    }
}
