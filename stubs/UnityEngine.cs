// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems, TMPro): not Unity
// itself, only the members this project calls, keeping the engine's rules that the scripts rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Not part of Unity: the host's handle on the scene, Start, the end of a frame and Quit.
    public static class Engine
    {
        internal static GameObject scene = new GameObject("", null);
        internal static List<GameObject> doomed = new List<GameObject>();
        public static bool quit;

        //a new, empty scene
        public static void New()
        {
            scene = new GameObject("", null);
            doomed.Clear();
            quit = false;
        }

        //Start runs once on each script, before the first frame
        public static void Start()
        {
            foreach (MonoBehaviour script in scene.GetComponentsInChildren<MonoBehaviour>()) {
                script.Call("Start");
            }
        }

        //objects destroyed during the frame leave the hierarchy, with their children, at its end
        public static void EndFrame()
        {
            foreach (GameObject obj in doomed) {
                obj.transform.up.children.Remove(obj.transform);
            }
            doomed.Clear();
        }
    }

    public class Object
    {
        //copy the whole tree under parent, keeping the original's local position; Awake runs on the copy
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy(parent, original.name + "(Clone)");
            foreach (MonoBehaviour script in copy.GetComponentsInChildren<MonoBehaviour>()) {
                script.Call("Awake");
            }
            return copy;
        }

        //the object stays until the end of the current frame
        public static void Destroy(GameObject obj)
        {
            Engine.doomed.Add(obj);
        }

        public static T FindObjectOfType<T>()
        {
            return Engine.scene.GetComponentsInChildren<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf = true;
        private List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, Engine.scene.transform) { }

        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            Attach(new Transform());
            if (parent != null) {
                transform.parent = parent;
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.up == null || transform.up.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        //Awake runs when a script is added to an active object
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (activeInHierarchy && component is MonoBehaviour script) {
                script.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        //own components first, then the children's, depth first in child order, active objects only
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy) {
                Collect(found);
            }
            return found.ToArray();
        }

        private void Collect<T>(List<T> found)
        {
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) {
                if (child.gameObject.activeSelf) {
                    child.gameObject.Collect(found);
                }
            }
        }

        //first active object of that name
        public static GameObject Find(string name)
        {
            return Engine.scene.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(o => o.name == name);
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal GameObject Copy(Transform parent, string name)
        {
            GameObject copy = new GameObject(name, null);
            copy.activeSelf = activeSelf;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.up = parent;
            parent.children.Add(copy.transform);
            foreach (Component component in components.Skip(1)) {
                copy.Attach(component.Copy());
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Copy(copy.transform, child.gameObject.name);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string name
        {
            get { return gameObject.name; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        //the engine's own components carry their state over to a copy
        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        //a copy gets the original's public fields; its other fields start at their defaults
        internal override Component Copy()
        {
            Component copy = (Component)Activator.CreateInstance(GetType());
            foreach (FieldInfo field in GetType().GetFields()) {
                field.SetValue(copy, field.GetValue(this));
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform up;  //parent, the scene's root included
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        //the object becomes the parent's last child and keeps its world position
        public Transform parent
        {
            get { return up == Engine.scene.transform ? null : up; }
            set
            {
                Vector3 world = position;
                up?.children.Remove(this);
                up = value ?? Engine.scene.transform;
                up.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            get { return up == null ? localPosition : up.position + localPosition; }
            set { localPosition = up == null ? value : value - up.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return up.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            up.children.Remove(this);
            up.children.Insert(index, this);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f); }
        }
    }

    //a blank placeholder named after what it shows
    public class Sprite
    {
        public string name;

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
        public int sortingOrder;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        //max is excluded
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        //the host stops reading clicks and exits
        public static void Quit()
        {
            Engine.quit = true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Button : Component
    {
        public bool interactable = true;
        public Action onClick;

        //Not part of Unity: the host's click. It reaches the button only while the button is active and
        //interactable, and first selects it.
        public bool Click()
        {
            if (!gameObject.activeInHierarchy || !interactable) {
                return false;
            }
            EventSystem.current.currentSelectedGameObject = gameObject;
            onClick();
            return true;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
