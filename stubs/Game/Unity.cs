/*
 * Stand-in for the Unity engine, not rebuilt: only the members the plugin and the game stand-in
 * call. Every GameObject gets a RectTransform, as UI objects do; art is a blank placeholder.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public class Object
    {
        public string name;

        // Clones the object with a copy of each of its components, placed under parent.
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            // The copy keeps the original's name, where Unity appends "(Clone)";
            // worldPositionStays is ignored and no child objects are copied, while Unity uses the
            // flag to keep or reset the world position and clones the whole hierarchy.
            GameObject copy = new GameObject(original.name);
            copy.components.Clear();
            foreach (Component component in original.components)
            {
                copy.Add((Component)((Object)component).MemberwiseClone());
            }
            copy.transform.parent = parent;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf = true;

        public GameObject(string name = null)
        {
            this.name = name;
            Add(new RectTransform());
        }

        public Transform transform => GetComponent<Transform>();

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(component => component is T);

        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        // Missing art: every path gives a blank placeholder.
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
    }
}
