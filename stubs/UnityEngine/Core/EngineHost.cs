// Stand-in only (no Unity counterpart): the host's handle on the engine stand-in: reset, step a frame, prefabs, scenes, input and application events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<string> sceneNames = new List<string>();
        static readonly List<Action> sceneBuilders = new List<Action>();
        static readonly List<string> guiClicks = new List<string>();
        static int pendingScene = -1;

        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; } = "";
        public static bool quitRequested { get; set; }

        /// Destroys every object (assets too, with OnDisable/OnDestroy), the newest root first, so the managers a scene builds first go last; clears coroutines, invokes and pending work, and resets Time and Input. Registered scenes stay.
        public static void Reset()
        {
            foreach (GameObject go in System.Linq.Enumerable.Reverse(EngineCore.gameObjects.ToArray()))
                if (!go.destroyed && go.transformComponent.parentTransform == null) EngineCore.DestroyNow(go);
            foreach (ScriptableObject so in EngineCore.scriptables.ToArray()) EngineCore.DestroyNow(so);
            EngineCore.gameObjects.Clear();
            EngineCore.components.Clear();
            EngineCore.scriptables.Clear();
            EngineCore.pendingStart.Clear();
            EngineCore.coroutines.Clear();
            EngineCore.invokes.Clear();
            EngineCore.destroys.Clear();
            EngineCore.inStep = false;
            EngineCore.phase = EngineCore.Phase.Idle;
            guiClicks.Clear();
            pendingScene = -1;
            Time.Reset();
            Input.Reset();
            quitRequested = false;
            loadedLevel = 0;
            loadedLevelName = "";
        }

        /// Runs one whole frame: Start, Update, coroutines, Invoke, LateUpdate, OnGUI, end-of-frame coroutines, destroys, a requested level load.
        public static void Step(float deltaTime)
        {
            if (EngineCore.inStep) throw new InvalidOperationException("EngineHost.Step called from inside a frame.");
            EngineCore.inStep = true;
            try
            {
                Time.Advance(deltaTime);
                EngineCore.phase = EngineCore.Phase.Start;
                EngineCore.RunPendingStarts();
                EngineCore.phase = EngineCore.Phase.Update;
                EngineCore.SendToRunning("Update");
                EngineCore.phase = EngineCore.Phase.Coroutines;
                EngineCore.ResumeCoroutines(false);
                EngineCore.RunInvokes();
                EngineCore.RunPendingStarts();
                EngineCore.phase = EngineCore.Phase.LateUpdate;
                EngineCore.SendToRunning("LateUpdate");
                EngineCore.phase = EngineCore.Phase.GUI;
                EngineCore.SendToRunning("OnGUI");
                guiClicks.Clear();
                EngineCore.RunPendingStarts();
                EngineCore.phase = EngineCore.Phase.EndOfFrame;
                EngineCore.ResumeCoroutines(true);
                EngineCore.phase = EngineCore.Phase.Destroy;
                EngineCore.RunDestroys();
                if (pendingScene >= 0)
                {
                    int scene = pendingScene;
                    pendingScene = -1;
                    DoLoad(scene);
                }
                Input.EndFrame();
            }
            finally
            {
                EngineCore.inStep = false;
                EngineCore.phase = EngineCore.Phase.Idle;
            }
        }

        /// A prefab asset: it and everything parented under it get no messages and are not found by the scene lookups.
        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefabRoot = true;
            EngineCore.RefreshActive(go);
            return go;
        }

        public static void RegisterScene(string name, Action build)
        {
            int i = sceneNames.IndexOf(name);
            if (i >= 0) sceneBuilders[i] = build;
            else
            {
                sceneNames.Add(name);
                sceneBuilders.Add(build);
            }
        }

        /// Loads a registered scene by name or index: at the end of the frame when called during one, else at once.
        public static void LoadScene(string nameOrIndex)
        {
            int index = sceneNames.IndexOf(nameOrIndex);
            int parsed;
            if (index < 0 && int.TryParse(nameOrIndex, out parsed) && parsed >= 0 && parsed < sceneNames.Count) index = parsed;
            if (index < 0)
            {
                Debug.LogError("Level '" + nameOrIndex + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (EngineCore.inStep) pendingScene = index;
            else DoLoad(index);
        }

        static void DoLoad(int index)
        {
            foreach (GameObject go in EngineCore.gameObjects.ToArray())
                if (!go.destroyed && go.transformComponent.parentTransform == null && !go.isPrefabRoot && !go.dontDestroyOnLoad)
                    EngineCore.DestroyNow(go);
            loadedLevel = index;
            loadedLevelName = sceneNames[index];
            Time.levelLoadTimeD = Time.timeD;
            try
            {
                if (sceneBuilders[index] != null) sceneBuilders[index]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// Mouse state kept until changed; GetMouseButtonDown/Up are true for the one frame after a change.
        public static void SetMouse(Vector3 screenPosition, bool held) { Input.SetMouse(screenPosition, held); }

        /// The right mouse button goes down (GetMouseButtonDown(1)) during the next frame.
        public static void RightClick() { Input.RightClick(); }

        /// Touches seen by Input during the next frame only.
        public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }

        /// The key is down (GetKey/GetKeyDown) during the next frame, and up (GetKeyUp) in the one after.
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        /// GUI.Button(rect, text) returns true once, in the next frame's OnGUI.
        public static void ClickGUIButton(string text) { guiClicks.Add(text); }

        internal static bool ConsumeGUIClick(string text) { return guiClicks.Remove(text); }

        public static void SendApplicationPause(bool paused) { EngineCore.SendToAwake("OnApplicationPause", paused); }

        public static void Quit() { EngineCore.SendToAwake("OnApplicationQuit", null); }

        /// Every live scene GameObject, inactive ones too, in creation order.
        public static IEnumerable<GameObject> SceneObjects { get { return EngineCore.SceneObjectsSnapshot(); } }
    }
}
