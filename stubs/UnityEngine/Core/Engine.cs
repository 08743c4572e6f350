// Part of the UnityEngine stand-in (no Unity counterpart): the host's handle on the one static world
// that Unity's player would run. Keeps the scene's objects, runs the frame loop (Awake/Start/Update/
// coroutines/OnGUI/destroys/level loads, in Unity's order), registers the levels the host builds, and
// resets everything between runs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        sealed class Level
        {
            public int index;
            public string name;
            public Action build;
        }

        sealed class PendingDestroy
        {
            public Object obj;
            public double time;
        }

        const double Epsilon = 1e-5;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<PendingDestroy> s_pendingDestroys = new List<PendingDestroy>();
        static readonly List<Component> s_pendingAwake = new List<Component>();
        static readonly Dictionary<int, Level> s_levels = new Dictionary<int, Level>();
        static int s_buildDepth;
        static int s_pendingLevel = -1;
        static bool s_dirty;
        static float s_deltaTime = 1f / 60f;

        // The step each Frame() advances time by (before Time.timeScale); 1/60 s unless the host sets it.
        public static float deltaTime
        {
            get { return s_deltaTime; }
            // Negative values are stored as 0, and RunSeconds then runs no frames. In Unity each
            // frame's step comes from the real time elapsed, but here time moves only by this
            // fixed amount per Frame().
            set { s_deltaTime = value > 0f ? value : 0f; }
        }

        public static event Action Resetting;
        public static event Action FrameStarting;
        public static event Action FrameEnded;

        // A snapshot of the live scene objects (inactive ones too; assets excluded).
        public static IEnumerable<GameObject> Objects
        {
            get
            {
                var list = new List<GameObject>();
                foreach (GameObject g in s_objects)
                {
                    if (!g.m_destroyed && !g.m_asset)
                    {
                        list.Add(g);
                    }
                }
                return list;
            }
        }

        // ---------------------------------------------------------------- host calls

        public static void RegisterLevel(int index, string name, Action build)
        {
            var level = new Level();
            level.index = index;
            level.name = name;
            level.build = build;
            s_levels[index] = level;
        }

        // Runs a builder that makes objects: their Awake (and Main, OnEnable) wait until it returns, so
        // that objects can find each other, and hierarchies marked as assets meanwhile get none.
        public static void Build(Action build)
        {
            s_buildDepth++;
            try
            {
                if (build != null)
                {
                    build();
                }
            }
            finally
            {
                s_buildDepth--;
                if (s_buildDepth == 0)
                {
                    FlushPendingAwake();
                }
            }
        }

        // Takes a hierarchy out of the scene (a prefab): not updated, not found, kept by level loads.
        public static void MarkAsset(GameObject gameObject)
        {
            if (!Object.IsAlive(gameObject))
            {
                return;
            }
            bool awake = false;
            foreach (GameObject g in gameObject.Subtree())
            {
                g.m_asset = true;
                foreach (Component c in g.m_components)
                {
                    awake |= c is MonoBehaviour && c.m_awoken;
                }
            }
            if (awake)
            {
                Debug.LogWarning("MarkAsset: '" + gameObject.name + "' already had its scripts woken; make prefabs inside Engine.Build or mark them before adding scripts.");
            }
        }

        public static void LoadLevelNow(int index)
        {
            Level level;
            if (!s_levels.TryGetValue(index, out level))
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in s_objects.ToArray())
            {
                if (!g.m_destroyed && !g.m_asset && ReferenceEquals(g.m_transform.m_parent, null) && !g.m_dontDestroyOnLoad)
                {
                    DestroyGameObject(g);
                }
            }
            Compact();
            Application.s_loadedLevel = index;
            Application.s_loadedLevelName = level.name;
            Build(level.build);
            object[] args = new object[] { index };
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && mb.m_awoken && !mb.m_gameObject.m_asset && mb.m_gameObject.activeInHierarchy)
                {
                    MethodInfo m = Messages.Pick(mb.GetType(), "OnLevelWasLoaded", index);
                    if (m != null)
                    {
                        object[] callArgs = m.GetParameters().Length == 0 ? null : new object[] { Messages.ConvertArg(index, m.GetParameters()[0].ParameterType) };
                        object result;
                        Messages.TryInvoke(mb, m, callArgs, out result, true);
                    }
                }
            }
        }

        // Sends a message to every MonoBehaviour of every active scene object (Photon callbacks).
        public static void Broadcast(string method, params object[] args)
        {
            if (args == null)
            {
                args = new object[] { null };
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || mb.m_gameObject.m_asset || !mb.m_gameObject.activeInHierarchy)
                {
                    continue;
                }
                object[] callArgs;
                MethodInfo m = Messages.PickArgs(mb.GetType(), method, args, out callArgs);
                if (m != null)
                {
                    object result;
                    Messages.TryInvoke(mb, m, callArgs, out result, true);
                }
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        // Runs frames until this much simulated (unscaled) time has passed.
        public static void RunSeconds(float seconds)
        {
            double end = Time.s_unscaledTime + seconds;
            while (Time.s_unscaledTime + Epsilon < end && s_deltaTime > 0f)
            {
                Frame();
            }
        }

        // One frame, in Unity's order.
        public static void Frame()
        {
            Time.Advance(s_deltaTime);
            Guard(Input.NextFrame);
            Raise(FrameStarting);
            RunStarts();
            float fixedStep = Time.fixedDeltaTime;
            while (Time.s_fixedTime + fixedStep <= Time.s_time + Epsilon)
            {
                Time.s_fixedTime += fixedStep;
                Time.s_inFixedStep = true;
                try
                {
                    RunPhase(Phase.FixedUpdate);
                    Guard(() => Physics.Simulate(fixedStep));
                    Coroutines.RunFixed();
                }
                finally
                {
                    Time.s_inFixedStep = false;
                }
            }
            Guard(Physics.MouseEvents);
            RunPhase(Phase.Update);
            Coroutines.RunNormal();
            RunPhase(Phase.LateUpdate);
            Guard(GUI.BeginFrame);
            RunPhase(Phase.OnGUI);
            Guard(GUI.EndFrame);
            Coroutines.RunEndOfFrame();
            // Queued Destroy calls take effect only here, after OnGUI and end-of-frame coroutines,
            // so a script destroyed during Update still gets this frame's LateUpdate and OnGUI. In
            // Unity, destruction happens before rendering, which comes ahead of OnGUI.
            ProcessDestroys();
            if (s_pendingLevel >= 0)
            {
                int level = s_pendingLevel;
                s_pendingLevel = -1;
                LoadLevelNow(level);
            }
            Compact();
            Raise(FrameEnded);
        }

        // Destroys every object (assets too) without messages, clears the owners' static state, fires
        // Resetting, and puts time back to zero. Registered levels and host handlers stay.
        public static void Reset()
        {
            foreach (GameObject g in s_objects)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components)
                {
                    c.m_destroyed = true;
                }
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_pendingDestroys.Clear();
            s_pendingAwake.Clear();
            s_buildDepth = 0;
            s_pendingLevel = -1;
            s_dirty = false;
            Coroutines.Reset();
            Application.s_loadedLevel = 0;
            Application.s_loadedLevelName = "";
            Guard(Input.ResetState);
            Guard(GUI.ResetState);
            Guard(Screen.ResetState);
            Guard(Physics.ResetState);
            Guard(Resources.ResetState);
            Guard(PlayerPrefs.ResetState);
            Guard(QualitySettings.ResetState);
            Guard(RenderSettings.ResetState);
            Guard(Random.ResetState);
            Raise(Resetting);
            Time.ResetState();
            s_deltaTime = 1f / 60f;
        }

        // ---------------------------------------------------------------- frame phases

        enum Phase
        {
            FixedUpdate,
            Update,
            LateUpdate,
            OnGUI
        }

        static void RunStarts()
        {
            MonoBehaviour[] list = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_started || !mb.m_awoken || mb.m_destroyed || !mb.m_enabled)
                {
                    continue;
                }
                GameObject g = mb.m_gameObject;
                if (g.m_asset || !g.activeInHierarchy)
                {
                    continue;
                }
                mb.m_started = true;
                Messages.Call(mb, mb.m_info.Start);
            }
        }

        static void RunPhase(Phase phase)
        {
            MonoBehaviour[] list = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                MethodInfo m;
                switch (phase)
                {
                    case Phase.FixedUpdate:
                        m = mb.m_info.FixedUpdate;
                        break;
                    case Phase.Update:
                        m = mb.m_info.Update;
                        break;
                    case Phase.LateUpdate:
                        m = mb.m_info.LateUpdate;
                        break;
                    default:
                        m = mb.m_info.OnGUI;
                        break;
                }
                if (m == null || !mb.m_started || mb.m_destroyed || !mb.m_enabled)
                {
                    continue;
                }
                GameObject g = mb.m_gameObject;
                if (g.m_asset || !g.activeInHierarchy)
                {
                    continue;
                }
                Messages.Call(mb, m);
            }
        }

        static void ProcessDestroys()
        {
            if (s_pendingDestroys.Count == 0)
            {
                return;
            }
            PendingDestroy[] list = s_pendingDestroys.ToArray();
            foreach (PendingDestroy d in list)
            {
                if (Time.s_time + Epsilon < d.time)
                {
                    continue;
                }
                s_pendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            s_pendingDestroys.RemoveAll(x => x.obj.m_destroyed);
        }

        static void Compact()
        {
            if (!s_dirty)
            {
                return;
            }
            s_dirty = false;
            s_objects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void Raise(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action a in handlers.GetInvocationList())
            {
                Guard(a);
            }
        }

        // ---------------------------------------------------------------- lifecycle (core internal)

        internal static void RegisterGameObject(GameObject g)
        {
            s_objects.Add(g);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            mb.m_info = Messages.Info(mb.GetType());
            s_behaviours.Add(mb);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                RegisterBehaviour(mb);
            }
            GameObject g = c.m_gameObject;
            if (g.m_asset || !g.activeInHierarchy)
            {
                return;
            }
            // Unity runs Awake and OnEnable inside AddComponent itself. Here, while an
            // Engine.Build is running, the component instead waits in s_pendingAwake until the
            // outermost builder returns.
            if (s_buildDepth > 0)
            {
                s_pendingAwake.Add(c);
            }
            else
            {
                AwakeComponent(c);
            }
        }

        // Awake, then the UnityScript Main() once, then OnEnable.
        internal static void AwakeComponent(Component c)
        {
            if (c.m_awoken || c.m_destroyed)
            {
                return;
            }
            c.m_awoken = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (ReferenceEquals(mb, null))
            {
                return;
            }
            Messages.Call(mb, mb.m_info.Awake);
            if (mb.m_destroyed)
            {
                return;
            }
            if (mb.m_info.Main != null && !mb.m_mainCalled)
            {
                mb.m_mainCalled = true;
                Messages.Call(mb, mb.m_info.Main);
            }
            if (!mb.m_destroyed && mb.m_enabled && !mb.m_onEnableCalled && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_onEnableCalled = true;
                Messages.Call(mb, mb.m_info.OnEnable);
            }
        }

        static void FlushPendingAwake()
        {
            while (s_pendingAwake.Count > 0)
            {
                Component[] list = s_pendingAwake.ToArray();
                s_pendingAwake.Clear();
                foreach (Component c in list)
                {
                    GameObject g = c.m_gameObject;
                    if (!c.m_destroyed && !c.m_awoken && !g.m_asset && g.activeInHierarchy)
                    {
                        AwakeComponent(c);
                    }
                }
            }
        }

        internal static void AwakeNew(List<GameObject> created)
        {
            foreach (GameObject g in created)
            {
                if (g.m_destroyed || g.m_asset || !g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g.m_components.ToArray())
                {
                    if (s_buildDepth > 0)
                    {
                        s_pendingAwake.Add(c);
                    }
                    else
                    {
                        AwakeComponent(c);
                    }
                }
            }
        }

        // Runs a change to the hierarchy's active flags or parents, then sends Awake/OnEnable to what
        // became active and OnDisable (and stops coroutines) for what became inactive.
        internal static void ChangeActive(GameObject root, Action mutate)
        {
            List<GameObject> subtree = root.Subtree();
            bool[] was = new bool[subtree.Count];
            for (int i = 0; i < was.Length; i++)
            {
                was[i] = subtree[i].activeInHierarchy;
            }
            mutate();
            for (int i = 0; i < was.Length; i++)
            {
                GameObject g = subtree[i];
                if (g.m_destroyed || g.m_asset)
                {
                    continue;
                }
                bool now = g.activeInHierarchy;
                if (now == was[i])
                {
                    continue;
                }
                foreach (Component c in g.m_components.ToArray())
                {
                    if (c.m_destroyed)
                    {
                        continue;
                    }
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (now)
                    {
                        if (!c.m_awoken)
                        {
                            if (s_buildDepth > 0)
                            {
                                s_pendingAwake.Add(c);
                            }
                            else
                            {
                                AwakeComponent(c);
                            }
                        }
                        else if (!ReferenceEquals(mb, null) && mb.m_enabled && !mb.m_onEnableCalled)
                        {
                            mb.m_onEnableCalled = true;
                            Messages.Call(mb, mb.m_info.OnEnable);
                        }
                    }
                    else if (!ReferenceEquals(mb, null))
                    {
                        if (mb.m_onEnableCalled)
                        {
                            mb.m_onEnableCalled = false;
                            Messages.Call(mb, mb.m_info.OnDisable);
                        }
                        Coroutines.Stop(mb, null);
                    }
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_destroyed || !mb.m_awoken)
            {
                return;
            }
            if (mb.m_enabled)
            {
                if (!mb.m_onEnableCalled && !mb.m_gameObject.m_asset && mb.m_gameObject.activeInHierarchy)
                {
                    mb.m_onEnableCalled = true;
                    Messages.Call(mb, mb.m_info.OnEnable);
                }
            }
            else if (mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Messages.Call(mb, mb.m_info.OnDisable);
            }
        }

        // A re-parented hierarchy takes its new root's asset flag.
        internal static void ParentChanged(GameObject g)
        {
            bool asset = g.m_transform.root.m_gameObject.m_asset;
            foreach (GameObject s in g.Subtree())
            {
                s.m_asset = asset;
            }
        }

        internal static bool IsAssetObject(Object obj)
        {
            GameObject g = obj as GameObject;
            if (ReferenceEquals(g, null) && obj is Component)
            {
                g = ((Component)obj).m_gameObject;
            }
            return !ReferenceEquals(g, null) && g.m_asset;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (IsAssetObject(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            var d = new PendingDestroy();
            d.obj = obj;
            d.time = Time.s_time + delay;
            s_pendingDestroys.Add(d);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject)
            {
                DestroyGameObject((GameObject)obj);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        // OnDisable then OnDestroy for every behaviour of the hierarchy, then it is gone.
        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> subtree = root.Subtree();
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null) && !mb.m_destroyed && mb.m_onEnableCalled)
                    {
                        mb.m_onEnableCalled = false;
                        Messages.Call(mb, mb.m_info.OnDisable);
                    }
                }
            }
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null) && !mb.m_destroyed && mb.m_awoken)
                    {
                        Messages.Call(mb, mb.m_info.OnDestroy);
                    }
                }
            }
            Transform parent = root.m_transform.m_parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_children.Remove(root.m_transform);
                root.m_transform.m_parent = null;
            }
            foreach (GameObject g in root.Subtree())
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components)
                {
                    c.m_destroyed = true;
                }
            }
            s_dirty = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                if (mb.m_onEnableCalled)
                {
                    mb.m_onEnableCalled = false;
                    Messages.Call(mb, mb.m_info.OnDisable);
                }
                if (mb.m_awoken && !mb.m_destroyed)
                {
                    Messages.Call(mb, mb.m_info.OnDestroy);
                }
            }
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
            s_dirty = true;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.IndexOf('/') < 0)
            {
                for (int i = 0; i < s_objects.Count; i++)
                {
                    GameObject g = s_objects[i];
                    if (!g.m_destroyed && !g.m_asset && g.m_name == name && g.activeInHierarchy)
                    {
                        return g;
                    }
                }
                return null;
            }
            string[] parts = name.TrimStart('/').Split('/');
            for (int i = 0; i < s_objects.Count; i++)
            {
                GameObject g = s_objects[i];
                if (g.m_destroyed || g.m_asset || !ReferenceEquals(g.m_transform.m_parent, null) || g.m_name != parts[0])
                {
                    continue;
                }
                Transform found = FindPath(g.m_transform, parts, 1);
                if (found != null)
                {
                    return found.m_gameObject;
                }
            }
            return null;
        }

        static Transform FindPath(Transform t, string[] parts, int index)
        {
            if (index == parts.Length)
            {
                return t.m_gameObject.activeInHierarchy ? t : null;
            }
            foreach (Transform child in t.m_children)
            {
                if (child.m_gameObject.m_name == parts[index])
                {
                    Transform found = FindPath(child, parts, index + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        // Live objects of that type on active scene objects, as an array of that type.
        internal static Object[] FindSceneObjects(Type type, bool firstOnly)
        {
            var list = new List<Object>();
            bool wantObjects = type == typeof(GameObject) || type == typeof(Object);
            for (int i = 0; i < s_objects.Count; i++)
            {
                GameObject g = s_objects[i];
                if (g.m_destroyed || g.m_asset || !g.activeInHierarchy)
                {
                    continue;
                }
                if (wantObjects)
                {
                    list.Add(g);
                }
                if (type != typeof(GameObject))
                {
                    foreach (Component c in g.m_components)
                    {
                        if (!c.m_destroyed && type.IsInstanceOfType(c))
                        {
                            list.Add(c);
                        }
                    }
                }
                if (firstOnly && list.Count > 0)
                {
                    break;
                }
            }
            Object[] array = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, list.Count) : new Object[list.Count];
            list.CopyTo(array);
            return array;
        }

        internal static int LevelIndex(string name)
        {
            foreach (Level level in s_levels.Values)
            {
                if (level.name == name)
                {
                    return level.index;
                }
            }
            return -1;
        }

        internal static void RequestLevel(int index)
        {
            if (!s_levels.ContainsKey(index))
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_pendingLevel = index;
        }
    }
}
