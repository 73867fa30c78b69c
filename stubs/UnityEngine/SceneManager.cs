// Stand-in for the Unity engine: SceneManager and Scene. Scenes are builders that the host registers
// (SceneManager.Register, not Unity API); a load destroys the scene's objects and runs the builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int m_BuildIndex;
        internal string m_Name;

        public int buildIndex { get { return m_BuildIndex; } }
        public string name { get { return m_Name; } }
    }

    public class SceneManager
    {
        private static readonly Dictionary<int, KeyValuePair<string, Action>> s_Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static Scene s_Active = new Scene { m_BuildIndex = -1, m_Name = "" };
        private static int s_PendingIndex = -1;
        private static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
        private static bool s_Loading;

        // Stand-in hook: the builder creates the scene's root objects.
        public static void Register(int buildIndex, string name, Action build)
        {
            s_Scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        // During a frame (or while a scene is being built) the load waits for the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            // Outside a frame the load happens at once here, while Unity finishes LoadScene in the
            // next frame.
            if (EngineLoop.InFrame || s_Loading) s_PendingIndex = sceneBuildIndex;
            else LoadNow(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            int index = IndexOf(sceneName);
            if (index >= 0) LoadScene(index);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            s_PendingIndex = sceneBuildIndex;
            s_PendingOps.Add(op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = IndexOf(sceneName);
            return index >= 0 ? LoadSceneAsync(index) : null;
        }

        private static int IndexOf(string sceneName)
        {
            foreach (var s in s_Scenes)
                if (s.Value.Key == sceneName) return s.Key;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return -1;
        }

        // Called by EngineLoop at the end of the frame.
        internal static void LoadPending()
        {
            if (s_PendingIndex < 0) return;
            int index = s_PendingIndex;
            LoadNow(index);
        }

        private static void LoadNow(int index)
        {
            s_PendingIndex = -1;
            AsyncOperation[] ops = s_PendingOps.ToArray();
            s_PendingOps.Clear();
            s_Loading = true;
            try
            {
                EngineLoop.UnloadSceneObjects();
                KeyValuePair<string, Action> entry;
                bool known = s_Scenes.TryGetValue(index, out entry);
                // An index with no registered scene still clears the objects and becomes the
                // active scene with an empty name. Unity instead logs an error and loads nothing.
                s_Active = new Scene { m_BuildIndex = index, m_Name = known ? entry.Key : "" };
                if (known && entry.Value != null) EngineLoop.Build(entry.Value);
            }
            finally
            {
                s_Loading = false;
                foreach (AsyncOperation op in ops) op.m_IsDone = true;
            }
        }

        internal static void ResetState()
        {
            s_Active = new Scene { m_BuildIndex = -1, m_Name = "" };
            s_PendingIndex = -1;
            s_PendingOps.Clear();
            s_Loading = false;
        }
    }
}
