// Stand-in for the Unity engine's own part: the build's scene list, scene loading and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 0.02f;
        public static Action[] scenes = new Action[0];
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        public static void Frame()
        {
            Pass(0, "Awake");
            Pass(1, "Start");
            Pass(2, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (!c.owner || !c.routine.MoveNext()) coroutines.Remove(c);
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        static void Pass(int stage, string message)
        {
            foreach (Behaviour b in GameObject.all.SelectMany(g => g.components).OfType<Behaviour>().ToArray())
            {
                // Awake waits for enabled here; Unity calls it on disabled scripts too.
                if (b && b.enabled && b.gameObject.activeSelf && b.stage == stage)
                {
                    b.stage = Math.Min(stage + 1, 2);
                    b.Send(message);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static int active;

        public static int sceneCountInBuildSettings => Engine.scenes.Length;

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = active };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            // Loads at once, destroying all objects; Unity's LoadScene finishes in the next frame.
            GameObject.all.ToList().ForEach(Object.Destroy);
            active = sceneBuildIndex;
            Engine.scenes[sceneBuildIndex]();
        }
    }
}
