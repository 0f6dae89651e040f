// Part of the stand-in for the Unity engine: Application.LoadLevel* loading the plain scene files src/Resources/Scenes/<name>.json
// (a scene without a file is an empty scene).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    internal static class LevelLoader
    {
        class Request { public string name; public bool additive; public AsyncOperation op; }
        static readonly List<Request> s_Pending = new List<Request>();
        static readonly List<string> s_Levels = new List<string>();
        internal static string s_Loaded = "";

        internal static void Reset() { s_Pending.Clear(); s_Loaded = ""; }

        public static AsyncOperation Queue(string name, bool additive)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new Request { name = name, additive = additive, op = op });
            return op;
        }

        public static bool IsLoading { get { return s_Pending.Count > 0; } }

        public static void RunPending()
        {
            foreach (Request r in s_Pending.ToArray())
            {
                if (!r.op.allowSceneActivation) { r.op.m_Progress = 0.9f; continue; }
                s_Pending.Remove(r);
                LoadNow(r.name, r.additive);
                r.op.m_Done = true;
            }
        }

        /// <summary>Loads a scene at once: the objects not kept with DontDestroyOnLoad go, the scene's objects come, and OnLevelWasLoaded is sent.</summary>
        public static void LoadNow(string name, bool additive)
        {
            if (!additive)
                foreach (GameObject g in Engine.SceneObjects())
                    if (!g.m_Destroyed && g.transform.parent == null && !g.m_DontDestroyOnLoad) Engine.DestroyNow(g);
            string file = DataLoader.FileFor("Scenes/" + name);
            List<GameObject> roots = file == null ? new List<GameObject>() : DataLoader.Load(file, false);
            // A scene without a file loads as an empty scene, while Unity logs an error and loads
            // nothing for a scene that is not in its build settings.
            if (file == null) Debug.Log("Scene " + name + " has no data: an empty scene.");
            if (!additive) s_Loaded = name;
            foreach (GameObject root in roots) Engine.RefreshActivation(root);
            // The index is the order of first load, not Unity's build-settings index.
            int index = s_Levels.IndexOf(name);
            if (index < 0) { s_Levels.Add(name); index = s_Levels.Count - 1; }
            if (!additive)
                foreach (GameObject g in Engine.SceneObjects()) Messages.Send(g, "OnLevelWasLoaded", index);
        }
    }
}
