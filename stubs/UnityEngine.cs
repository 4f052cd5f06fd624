// Stand-in for Unity's engine (UnityEngine): only the members that the game's scripts and the
// start (host/) call. Unity is not rebuilt; rotation, physics and rendering are not modelled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform = (Transform)original.transform.Copy(copy);
            foreach (Component component in original.components)
            {
                // The copy's components get no Awake call, unlike Unity's Instantiate.
                copy.components.Add(component.Copy(copy));
            }
            return copy;
        }

        /// <summary>
        /// The object is removed at once; Unity delays destruction until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                Engine.objects.Remove(gameObject);
            else
                ((Component)obj).gameObject.components.Remove((Component)obj);
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Only a GameObject passed here survives a scene load in this stub; Unity also accepts
            // a component and then keeps its whole GameObject.
            Engine.kept.Add(target);
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf)
                Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This only sets the flag; Unity also calls OnEnable or OnDisable and, on first
        /// activation, Awake.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// A message that no component handles is silently dropped; Unity's default logs an error
        /// when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                Engine.Send(component, methodName);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        // As in Unity, a destroyed object's transform can't be reached.
        public Transform transform
        {
            get
            {
                if (destroyed || gameObject.destroyed)
                    throw new InvalidOperationException("The object of type " + GetType().Name + " has been destroyed.");
                return gameObject.transform;
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(System.Collections.IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        // Rotation is not modelled, so local and world directions are the same.
        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return direction;
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Camera : Component
    {
        public static Camera main
        {
            // This returns the first active camera; Unity returns the first enabled camera tagged
            // MainCamera.
            get { return FindObjectsOfType<Camera>().FirstOrDefault(); }
        }
    }

    public class Material
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];

        public Material material
        {
            // This returns the shared first material itself; Unity's material getter gives the
            // renderer its own copy.
            get { return materials[0]; }
        }

        internal override Component Copy(GameObject owner)
        {
            Renderer copy = (Renderer)base.Copy(owner);
            copy.materials = materials.Select(m => new Material(m)).ToArray();
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 left
        {
            get { return new Vector2(-1, 0); }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }

        public static bool operator ==(Color lhs, Color rhs)
        {
            return lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a;
        }

        public static bool operator !=(Color lhs, Color rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return other is Color color && this == color;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            // Only the text is recorded; position and style are ignored.
            Engine.labels.Add(text);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        // max is excluded; equal bounds give min.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // This only sets the flag, so the current frame finishes and the host loop stops
            // afterwards.
            Engine.quit = true;
        }
    }

    public enum ScreenOrientation
    {
        AutoRotation,
        Portrait
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size; Unity reports the real screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static ScreenOrientation orientation;
    }

    public static class PlayerPrefs
    {
        // A file of its own keeps the values between runs; tests point it elsewhere.
        public static string path = "playerprefs.json";

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public fields and public properties are both written here; Unity's JsonUtility writes
        /// fields only.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
