// Stand-in for Unity's engine core (UnityEngine): objects, components, lifecycle, RectTransform and device state; no renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class CreateAssetMenuAttribute : Attribute {
        public string menuName;
    }

    /// <summary>
    /// The == operator is not overloaded here, so a destroyed object still compares unequal to
    /// null, whereas Unity's Object compares equal to null once destroyed.
    /// </summary>
    public class Object {
        public string name;

        /// <summary>
        /// Copies the original's whole object with its children and components; references inside it point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Component {
            var map = new Dictionary<Object, Object>();
            var copy = original.gameObject.Copy(map);
            foreach(var pair in map.Where(pair => pair.Key is Component)) {
                for(var type = pair.Key.GetType(); type != typeof(Transform) && type != typeof(Component); type = type.BaseType) {
                    // Every instance field is copied, private and unserialized ones too. Unity
                    // copies only serialized fields, so such a field keeps the original's value
                    // here but starts at its default in Unity.
                    foreach(var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        var value = field.GetValue(pair.Key);
                        if(value is Object reference && map.TryGetValue(reference, out var inner)) {
                            value = inner;
                        } else if(value is UnityEvent) {
                            value = new UnityEvent();
                        }
                        field.SetValue(pair.Value, value);
                    }
                }
            }
            copy.transform.SetParent(parent, worldPositionStays);
            return (T)map[original];
        }

        /// <summary>
        /// Takes a game object out of its parent and runs OnDestroy of its components and its children's.
        /// </summary>
        public static void Destroy(Object obj) {
            // Destroy acts at once here, detaching the object and running OnDestroy, and it takes
            // only a GameObject, so a component throws InvalidCastException. Unity removes the
            // object at the end of the frame and can destroy a component alone.
            var gameObject = (GameObject)obj;
            gameObject.transform.Attach(null);
            Host.Destroyed(gameObject);
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            // Every object gets a RectTransform here, while Unity's GameObject constructor gives a
            // plain Transform.
            this.transform = new RectTransform { gameObject = this };
            this.components.Add(this.transform);
            Host.roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            this.activeSelf = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            this.components.Add(component);
            if(this.activeInHierarchy) {
                Host.Awake(component);
            }
            return component;
        }

        public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

        internal GameObject Copy(Dictionary<Object, Object> map) {
            var copy = new GameObject(this.name) { activeSelf = this.activeSelf };
            map[this] = copy;
            map[this.transform] = copy.transform;
            foreach(var component in this.components.Skip(1)) {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach(var child in this.transform.children) {
                child.gameObject.Copy(map).transform.Attach(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object {
        internal bool awoken, started, destroyed;

        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() {
            for(var transform = this.transform; transform != null; transform = transform.parent) {
                var found = transform.GetComponent<T>();
                if(found != null) {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            void Collect(Transform transform) {
                if(transform.gameObject.activeInHierarchy) {
                    found.AddRange(transform.gameObject.components.OfType<T>());
                    transform.children.ForEach(Collect);
                }
            }
            Collect(this.transform);
            return found.ToArray();
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => this.children.Count;

        public Transform GetChild(int index) => this.children[index];

        /// <summary>
        /// worldPositionStays is ignored, as this stub has no positions. In Unity, true changes the
        /// local position, rotation and scale to keep the world ones.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true) {
            this.Attach(parent);
            Host.Wake(this.gameObject);
        }

        internal void Attach(Transform parent) {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            // Only new objects are roots; an object attached to a parent, or destroyed, is not one any more.
            Host.roots.Remove(this.gameObject);
        }
    }

    /// <summary>
    /// The rect is the parent's size times the anchor span plus sizeDelta; a root's parent is the screen. New ones stretch over their parent.
    /// </summary>
    public class RectTransform : Transform {
        /// <summary>
        /// A new RectTransform in Unity is instead anchored at its parent's centre with a size of
        /// 100 by 100.
        /// </summary>
        public Vector2 anchorMin = Vector2.zero, anchorMax = Vector2.one, offsetMin, offsetMax;

        public Vector2 sizeDelta {
            get => this.offsetMax - this.offsetMin;
            set {
                var centre = (this.offsetMin + this.offsetMax) * 0.5f;
                this.offsetMin = centre - value * 0.5f;
                this.offsetMax = centre + value * 0.5f;
            }
        }

        public Rect rect {
            get {
                var parentSize = this.parent is RectTransform parentRect ? parentRect.rect.size : new Vector2(Screen.width, Screen.height);
                var size = parentSize * (this.anchorMax - this.anchorMin) + this.sizeDelta;
                // x and y are always 0 here. Unity's rect starts at minus the pivot times the
                // size, for example x = -50 for a 100-wide rect with the default 0.5 pivot.
                return new Rect(0, 0, size.x, size.y);
            }
        }
    }

    public class CanvasGroup : Component {
        public float alpha = 1.0f;
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object { }

    public class TextAsset : Object {
        public TextAsset(string text) {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources {
        /// <summary>
        /// Finds the file at the path, given without extension, under Assets/Resources beside the program; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object {
            var file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
            var folder = Path.GetDirectoryName(file);
            if(!Directory.Exists(folder) || Directory.GetFiles(folder, Path.GetFileName(file) + ".*").Length == 0) {
                return null;
            }
            // Any found file gives an empty Sprite named after it, and a T other than Sprite makes
            // the cast throw. Unity loads the asset's content and gives null for another type.
            return (T)(Object)new Sprite { name = Path.GetFileName(file) };
        }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static Vector2 operator *(Vector2 a, float b) => new Vector2(a.x * b, a.y * b);
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin => this.x;
        public float yMin => this.y;
        public float xMax => this.x + this.width;
        public float yMax => this.y + this.height;
        public Vector2 size => new Vector2(this.width, this.height);
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public static class Mathf {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0.0f, 1.0f);
    }

    public enum KeyCode { Escape }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    public static class Input {
        public static int touchCount => Host.touchCount;

        public static bool GetMouseButton(int button) => button == 0 && Host.mouseHeld;
        public static bool GetKeyDown(KeyCode key) => Host.keyDown == key;
    }

    public static class Screen {
        public static int width => Host.screenWidth;
        public static int height => Host.screenHeight;
        public static Rect safeArea => Host.safeArea;
    }

    public static class Application {
        public static void Quit() {
            Host.quitCalled = true;
        }
    }

    /// <summary>
    /// The host's side, for the start program and tests: frames, device state, the screen as text and clicks.
    /// </summary>
    public static class Host {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static int screenWidth = 1920, screenHeight = 1080;
        internal static Rect safeArea = new Rect(0, 0, 1920, 1080);
        /// <summary>
        /// The device for the frames to come (keyDown holds for the next frame only), and whether Application.Quit was called.
        /// </summary>
        public static bool mouseHeld, quitCalled;
        public static int touchCount;
        public static KeyCode? keyDown;

        public static void SetScreen(int width, int height, Rect safeArea) {
            screenWidth = width;
            screenHeight = height;
            Host.safeArea = safeArea;
        }

        /// <summary>
        /// Runs one frame: Start of the components not yet started, then Update of every active one.
        /// </summary>
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            var live = new List<MonoBehaviour>();
            foreach(var root in roots.ToArray()) {
                live.AddRange(root.transform.GetComponentsInChildren<MonoBehaviour>());
            }
            foreach(var behaviour in live.Where(behaviour => !behaviour.started)) {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach(var behaviour in live.Where(behaviour => !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)) {
                Call(behaviour, "Update");
            }
            keyDown = null;
        }

        /// <summary>
        /// The active UI under root in hierarchy order: texts (grey ones marked), images with their sprite's name, buttons numbered.
        /// </summary>
        public static string ScreenText(GameObject root) {
            var lines = new List<string>();
            Print(root, lines, new List<Button>());
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Clicks the button of the given number on the screen text; false when there is none.
        /// </summary>
        public static bool Click(GameObject root, int number) {
            var buttons = new List<Button>();
            Print(root, new List<string>(), buttons);
            if(number < 1 || number > buttons.Count) {
                return false;
            }
            buttons[number - 1].onClick.Invoke();
            return true;
        }

        private static void Print(GameObject gameObject, List<string> lines, List<Button> buttons) {
            if(!gameObject.activeInHierarchy) {
                return;
            }
            var button = gameObject.GetComponent<Button>();
            var inner = button == null ? lines : new List<string>();
            var text = gameObject.GetComponent<Text>();
            var image = gameObject.GetComponent<Image>();
            if(text != null) {
                inner.Add((text.color.r < 0.75f ? "(grey) " : "") + text.text.Replace("\n", " / "));
            } else if(image != null) {
                inner.Add($"<image: {image.sprite?.name ?? "none"}>");
            }
            if(button != null) {
                buttons.Add(button);
            }
            var number = buttons.Count;
            foreach(var child in gameObject.transform.children) {
                Print(child.gameObject, inner, buttons);
            }
            if(button != null) {
                lines.Add($"[{number}] {string.Join(" | ", inner)}");
            }
        }

        internal static void Wake(GameObject gameObject) {
            if(gameObject.activeInHierarchy) {
                gameObject.components.ToList().ForEach(Awake);
                gameObject.transform.children.ToList().ForEach(child => Wake(child.gameObject));
            }
        }

        internal static void Destroyed(GameObject gameObject) {
            foreach(var component in gameObject.components.Where(component => !component.destroyed)) {
                component.destroyed = true;
                if(component.awoken) {
                    Call(component, "OnDestroy");
                }
            }
            gameObject.transform.children.ForEach(child => Destroyed(child.gameObject));
        }

        internal static void Awake(Component component) {
            if(!component.awoken) {
                component.awoken = true;
                Call(component, "Awake");
            }
        }

        /// <summary>
        /// Calls a lifecycle method by name, as Unity does, private ones too.
        /// </summary>
        private static void Call(Component component, string method) {
            if(component is MonoBehaviour) {
                var found = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                // DoNotWrapExceptions lets an exception leave Frame and stop the program. Unity
                // logs an exception from a lifecycle method and goes on with the other behaviours.
                found?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}
