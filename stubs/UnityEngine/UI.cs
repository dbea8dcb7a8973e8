// A plain stand-in for the Unity engine: UI texts and buttons, events and scene loading, with only
// what the scripts and the example call. Nothing is drawn and no scene is loaded.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Each scene that LoadScene was asked for, oldest first, so that the host can show it.
        /// </summary>
        public static readonly List<string> Loaded = new List<string>();

        public static void LoadScene(string sceneName) => Loaded.Add(sceneName);
    }
}
