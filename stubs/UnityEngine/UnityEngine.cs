// Stand-in for the Unity engine (UnityEngine): the objects, components, assets, settings and
// utilities that src/ calls, doing what Unity does for them on a plain .NET machine. Nothing is
// rendered; there are no scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }

    public class Object
    {
        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// There are no scene loads here, so every object already outlives them.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Copies a GameObject with its components' serialized fields and its children, under
        /// parent. Listeners added at run time are not serialized, so they are not copied.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copy = (original as GameObject).Clone(original.name + "(Clone)");
            copy.transform.parent = parent;
            return (T)(Object)copy;
        }

        /// <summary>
        /// Unity's serialization rule: instance fields that are public or marked SerializeField,
        /// neither readonly nor NonSerialized, from the type and its bases.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        yield return field;
                    }
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Behaviours whose Start has not run yet; the next frame runs it.
        /// </summary>
        internal static readonly List<MonoBehaviour> notStarted = new List<MonoBehaviour>();

        internal static void StartNew()
        {
            var starting = notStarted.ToList();
            notStarted.Clear();
            foreach (var behaviour in starting)
            {
                var start = behaviour.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                if (start != null && behaviour.gameObject.activeSelf)
                {
                    start.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> all = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get; private set; }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// The first active object of that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return all.Find(go => go.activeSelf && go.name == name);
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.notStarted.Add(behaviour);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Looks on this object first, then depth first through its children.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            var found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>
        /// Calls the method of that name, public or not, on every behaviour of this object, with
        /// value when it takes one parameter.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            var received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    var args = method.GetParameters().Length == 0 ? null : new[] { value };
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
                    received = true;
                }
            }
            if (!received)
            {
                Debug.Log(string.Format("SendMessage {0} has no receiver on {1}!", methodName, name));
            }
        }

        internal GameObject Clone(string cloneName)
        {
            var copy = new GameObject(cloneName) { activeSelf = activeSelf, hideFlags = hideFlags };
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                var componentCopy = copy.AddComponent(component.GetType());
                foreach (var field in SerializedFields(component.GetType()))
                {
                    field.SetValue(componentCopy, field.GetValue(component));
                }
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).gameObject;
                child.Clone(child.name).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// minInclusive up to maxExclusive.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    /// <summary>
    /// The player's settings, set by the host.
    /// </summary>
    public static class Application
    {
        public static string identifier { get; set; }
        public static string version { get; set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads the JSON asset of that name from the main code's Resources folder, copied beside
        /// the program; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? JsonUtility.FromJson<T>(File.ReadAllText(file)) : null;
        }
    }

    /// <summary>
    /// Kept in memory; Save writes them to PlayerPrefs.json in the folder that the PLAYERPREFS_DIR
    /// setting names (by default unity3d in the user's local data folder), read by a later run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;

        private static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d");
                return Path.Combine(folder, "PlayerPrefs.json");
            }
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key)
        {
            int value;
            Values.TryGetValue(key, out value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    /// <summary>
    /// Unity's rules (see Object.SerializedFields; properties are not serialized), handed on to
    /// Newtonsoft.Json.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Object.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3Int
    {
        public int x;
        public int y;
        public int z;

        public Vector3Int(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
