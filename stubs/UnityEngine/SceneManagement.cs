// Stand-in for Unity's engine (not the real engine): scenes; the host's part builds their objects.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name => m_Name;
    }

    public static class SceneManager
    {
        static string active = "";
        static string pending;

        // host-only: called with the scene's name once its objects may be built.
        public static Action<string> onSceneLoaded;

        public static Scene GetActiveScene() { return new Scene { m_Name = active }; }

        // Inside a frame the scene changes at the end of the frame, as in Unity; between frames at once.
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!Engine.inFrame)
                LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            active = pending;
            pending = null;
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
                    Engine.DestroyNow(go);
            if (onSceneLoaded != null)
                onSceneLoaded(active);
        }

        internal static void Clear()
        {
            active = "";
            pending = null;
        }
    }
}
