// A plain stand-in for the Unity engine: objects and components, with only what the scripts and
// the example call. No physics, rendering or sound.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Every copy that Instantiate made, oldest first, so that the host can list what was spawned.
        /// </summary>
        public static readonly List<GameObject> Spawned = new List<GameObject>();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name) { layer = source.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.components.AddRange(source.components.Select(component => component.CopyTo(copy)));
            Spawned.Add(copy);
            return copy as T;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Calls the method of that name, private or not, on each component that has one, as the
        /// engine calls Start, FixedUpdate and the collision messages.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToList())
            {
                var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var arguments = method?.GetParameters().Length == 0 ? null : new[] { value };
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// What PlayOneShot was asked, oldest first, so that the host can show it.
        /// </summary>
        public static readonly List<(AudioClip clip, float volume)> Played = new List<(AudioClip clip, float volume)>();

        public void PlayOneShot(AudioClip clip, float volumeScale) => Played.Add((clip, volumeScale));
    }
}
