// Stand-in for the Unity engine: only the members that SitRegen and its start call. No scene, no GPU.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }
    public enum TextureFormat { RGBA32 }
    public enum FilterMode { Bilinear }
    public enum TextureWrapMode { Clamp }

    public class Object
    {
        public string name { get; set; }
        public HideFlags hideFlags { get; set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            _components.Add(component);
            Call(component, "Awake");
            return component;
        }

        public void SendMessage(string methodName)
        {
            // A missing method is skipped silently here, while Unity's SendMessage logs an error
            // when nothing receives it.
            foreach (Component component in _components) Call(component, methodName);
        }

        // Unity calls these messages whatever their access, so private methods are found too.
        private static void Call(Component component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, null);
        }
    }

    public class Texture2D : Object
    {
        private byte[] _rawData;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
        }

        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }

        public void LoadRawTextureData(byte[] data) => _rawData = data;

        // No GPU to upload to.
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public struct Rect
    {
        public float width, height;

        /// <summary>
        /// x and y are dropped in this stub, while Unity's Rect keeps its position.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public Vector2(float x, float y)
        {
        }
    }
}
