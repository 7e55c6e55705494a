// Stand-in for the Unity engine: only the members the game's scripts call. The host program (example/)
// builds the scene, sets Application's values and calls Start; components get Awake when they are added.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Does nothing in this stub; in Unity it keeps the object from being destroyed when a new
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static void DestroyImmediate(Object obj)
        {
            GameObject.scene.Remove(obj as GameObject);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in GameObject.scene)
            {
                foreach (MonoBehaviour component in gameObject.components)
                {
                    if (gameObject.activeSelf && component is T)
                    {
                        return component as T;
                    }
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
        public string name;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            // Awake runs here even when this GameObject is inactive, unlike Unity, which holds
            // Awake back until the object is activated.
            Call(component, "Awake");
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour component in components.ToArray())
            {
                received |= Call(component, methodName);
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        static bool Call(MonoBehaviour component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
            {
                return false;
            }
            method.Invoke(component, null);
            return true;
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject { get; internal set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Runs the whole coroutine before returning and blocks the thread for each WaitForSeconds,
        /// unlike Unity, which runs it up to its first yield and resumes it on later frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                if (wait != null)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait.seconds));
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process, unlike Unity, which saves them to disk
        /// between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            strings[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
            strings.Clear();
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// These three are settable here so the host and tests can choose them; in Unity they are
        /// read-only.
        /// </summary>
        public static string identifier { get; set; } = string.Empty;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    // Stand-in for the leaderboard service behind Unity's Social API.
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            // Logs and always reports success, unlike Unity, where the result depends on the
            // platform's social service.
            Debug.Log("Leaderboard " + board + " gets score " + score);
            callback(true);
        }
    }
}

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        string url;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        // Runs the request to its end; the coroutine that yields it goes on once it is done.
        public UnityWebRequest SendWebRequest()
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    downloadHandler.data = File.ReadAllBytes(uri.LocalPath);
                    return this;
                }
                HttpResponseMessage response = client.GetAsync(uri).Result;
                downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                isHttpError = !response.IsSuccessStatusCode;
                if (isHttpError)
                {
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.GetBaseException().Message;
            }
            return this;
        }

        public void Dispose()
        {
            downloadHandler.data = null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text
    {
        public string text
        {
            set { Debug.Log("Text shows: " + value); }
        }
    }
}
