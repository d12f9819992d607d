// Stand-in for the Unity engine, not the engine: scenes are registered with Engine.AddScene and
// loaded at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists; Unity also has Additive.
        /// </summary>
        Single
    }

    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return Engine.activeScene;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.RequestLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestLoad(Engine.SceneName(sceneBuildIndex));
        }

        internal static void RaiseLoaded(Scene scene)
        {
            foreach (Delegate handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                Engine.Guard(() => ((Action<Scene, LoadSceneMode>)handler)(scene, LoadSceneMode.Single));
            }
        }

        internal static void Forget()
        {
            sceneLoaded = null;
        }
    }
}
