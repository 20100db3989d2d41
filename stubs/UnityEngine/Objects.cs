// Plain stand-in for the Unity engine, so the scene's scripts build and run here; it is not the engine.
// Objects, components and materials: only what the scripts and the host call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self,
    }

    public class Object
    {
        public virtual string name { get; set; }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Calls the method of that name, public or not, as the engine calls Start, Update and a UI
        /// event's method; the overload is chosen by the number of arguments.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            object[] arguments = value == null ? new object[0] : new[] { value };
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == methodName && method.GetParameters().Length == arguments.Length)
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                    return;
                }
            }
            // Unity's SendMessage, by default, logs an error when nothing receives the message and
            // also calls every script on the GameObject. This stub looks only at this component
            // and throws instead; Program.Apply relies on that to refuse a call with the wrong
            // argument count.
            throw new MissingMethodException("SendMessage " + methodName + " has no receiver with " + arguments.Length + " argument(s)");
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Matrix4x4 localToWorldMatrix
        {
            get { return Matrix4x4.TR(position, rotation); }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            // The stub only records the child. Unlike Unity, it keeps no parent reference, doesn't
            // remove the child from an earlier parent's list, and the child's position and
            // rotation don't follow the parent's.
            parent.children.Add(this);
        }
    }

    public class Camera : Component
    {
    }

    public class Terrain : Component
    {
    }

    public class ReflectionProbe : Component
    {
    }

    public class Canvas : Component
    {
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    /// <summary>A shader by name and the property names it declares; nothing is rendered.</summary>
    public class Shader : Object
    {
        public readonly HashSet<string> properties;

        public Shader(string name, IEnumerable<string> properties)
        {
            this.name = name;
            this.properties = new HashSet<string>(properties);
        }
    }

    public class Material : Object
    {
        private readonly Shader shader;
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public bool HasProperty(string propertyName)
        {
            return shader.properties.Contains(propertyName);
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            return colors.GetValueOrDefault(propertyName);
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return floats.GetValueOrDefault(propertyName);
        }

        public void SetTexture(string propertyName, Texture value)
        {
            textures[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            return textures.GetValueOrDefault(propertyName);
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }
    }

    /// <summary>A named blank placeholder for a texture.</summary>
    public class Texture : Object
    {
        public Texture(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A named blank placeholder for a sprite.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }
}
