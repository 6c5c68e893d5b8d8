// Stand-in for Unity's SceneManager: the host registers the scenes in build order, each with a name and a
// builder that creates its objects. LoadScene replaces every object that DontDestroyOnLoad did not keep at
// the end of the frame; LoadSceneAsync waits for allowSceneActivation.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static int pendingIndex = -1;
        static AsyncOperation pendingOperation;

        public static int sceneCountInBuildSettings { get { return scenes.Count; } }

        /// <summary>The host adds a scene to the build, in build order, with the builder of its objects.</summary>
        public static void Register(string name, Action builder)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, builder));
        }

        public static void ClearRegistrations()
        {
            scenes.Clear();
            active = new Scene { name = "", buildIndex = -1 };
            pendingIndex = -1;
            pendingOperation = null;
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingIndex = sceneBuildIndex;
            pendingOperation = null;
        }

        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(s => s.Key == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            LoadScene(index);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            pendingOperation = new AsyncOperation { progress = 0.9f };
            return pendingOperation;
        }

        /// <summary>At the end of a frame: replaces the scene that LoadScene asked for.</summary>
        internal static void LoadPending()
        {
            if (pendingIndex < 0 || (pendingOperation != null && !pendingOperation.allowSceneActivation)) return;
            int index = pendingIndex;
            AsyncOperation operation = pendingOperation;
            pendingIndex = -1;
            pendingOperation = null;
            EngineLoop.UnloadScene();
            active = new Scene { name = scenes[index].Key, buildIndex = index };
            EngineLoop.BeginLoading();
            try
            {
                scenes[index].Value();
            }
            finally
            {
                EngineLoop.EndLoading();
            }
            if (operation != null)
            {
                operation.progress = 1f;
                operation.isDone = true;
            }
        }
    }
}
