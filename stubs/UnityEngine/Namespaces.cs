// Stand-in for the Unity engine: the members of its other namespaces that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Each scene's builder, registered by the host.
        public static Dictionary<string, Action> scenes = new();

        public static void LoadScene(string name) => Application.LoadLevel(name);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color = new(1, 1, 1);
    }
}
