// Stand-in for UnityEngine.SceneManagement (Unity is not here): scenes are built by host functions that
// Engine.RegisterScene names; SceneManager keeps the build list, the loaded scenes and the active one.
// Loads asked for during a frame happen at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneRecord
    {
        static int s_NextHandle;
        internal readonly int handle = ++s_NextHandle;
        internal string name;
        internal int buildIndex = -1;
        internal bool isLoaded;
    }

    public partial struct Scene : IEquatable<Scene>
    {
        internal readonly SceneRecord m_Record;
        internal Scene(SceneRecord record) { m_Record = record; }

        public int handle => m_Record?.handle ?? 0;
        public string name => m_Record?.name;
        public int buildIndex => m_Record?.buildIndex ?? -1;
        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            // A default Scene with no record gives an empty array here, where Unity throws an
            // ArgumentException for a scene that is not valid.
            if (m_Record != null)
                foreach (var go in Engine.AllGameObjects())
                    if (go.transform.parent is null && go.m_Scene == m_Record) list.Add(go);
            return list.ToArray();
        }
        public bool Equals(Scene other) => m_Record == other.m_Record;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static partial class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.s_ActiveScene);
        public static Scene GetSceneByName(string name)
        {
            foreach (var r in Engine.s_Scenes) if (r.name == name) return new Scene(r);
            return default;
        }
        [Obsolete("Use SceneManager.sceneCount and SceneManager.GetSceneAt(int index) to loop the all scenes instead.")]
        public static Scene[] GetAllScenes()
        {
            var a = new Scene[Engine.s_Scenes.Count];
            for (int i = 0; i < a.Length; i++) a[i] = new Scene(Engine.s_Scenes[i]);
            return a;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Engine.QueueUnload(scene.m_Record);
    }
}

namespace UnityEngine
{
    /// <summary>A scene load or unload: done at the start of a later frame.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        bool m_Allow = true;

        public bool isDone => m_Done;
        public bool allowSceneActivation
        {
            get => m_Allow;
            set { m_Allow = value; }
        }
        internal void Complete() { m_Done = true; }
    }
}
