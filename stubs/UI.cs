// Stand-in for Unity's UI (Slider, Text) and scene manager. The host registers the scenes it can build.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(int index, string name, Action build)> scenes = new List<(int, string, Action)>();
        internal static Action pending;

        // At the frame's end every object is destroyed and the scene is built.
        public static void LoadScene(string sceneName) => pending = scenes.Find(s => s.name == sceneName).build;
        public static void LoadScene(int sceneBuildIndex) => pending = scenes.Find(s => s.index == sceneBuildIndex).build;

        // Host: a scene that LoadScene can build, under its build index and name.
        public static void Register(int index, string name, Action build) => scenes.Add((index, name, build));

        internal static void BuildPending() { Action build = pending; pending = null; build(); }
        internal static void Reset() { scenes.Clear(); pending = null; }
    }
}
