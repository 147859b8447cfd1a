// Stand-in for UnityEngine.SceneManagement: loading a scene takes effect at the start of the next
// frame: the objects not kept by DontDestroyOnLoad are destroyed, the host's SceneBuilder builds
// the new scene's objects (scenes are not files here), then sceneLoaded is raised.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal Scene(string name, bool isLoaded)
        {
            this.name = name;
            this.isLoaded = isLoaded;
        }

        public string name { get; }

        public bool isLoaded { get; }
    }

    public static class SceneManager
    {
        static Scene activeScene = new Scene("", true);

        // Set by the host: builds the objects of the named scene (called during the load).
        public static Action<string> SceneBuilder;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        // Held back while allowSceneActivation is false (progress stays at 0.9, as in the engine).
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.CompleteNextFrame(op, delegate
            {
                Load(sceneName, mode);
            });
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                EngineLoop.DestroySceneObjects();
            }
            Scene scene = new Scene(sceneName, true);
            if (mode == LoadSceneMode.Single)
            {
                activeScene = scene;
            }
            if (SceneBuilder != null)
            {
                SceneBuilder(sceneName);
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(scene, mode);
            }
        }

        internal static void Reset()
        {
            activeScene = new Scene("", true);
        }
    }
}
