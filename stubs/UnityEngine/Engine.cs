// Plain stand-in of the Unity engine: the player loop a host drives (Awake, OnEnable, Start, FixedUpdate, physics,
// Update, coroutines, end-of-frame destruction and scene loads), Instantiate's cloning, and messages found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        internal static int frame, fixedSteps;
        /// <summary>Exceptions the game's code threw in a message or coroutine, as Unity logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        // Live components the frame loop and the physics visit, kept as they are made instead of found each frame.
        internal static readonly List<MonoBehaviour> updating = new List<MonoBehaviour>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly string[] frameMessages = { "FixedUpdate", "Update", "LateUpdate" };
        static readonly Dictionary<Type, MethodInfo[]> frameMethods = new Dictionary<Type, MethodInfo[]>();

        static MethodInfo[] FrameMethods(Type t)
        {
            MethodInfo[] m;
            if (!frameMethods.TryGetValue(t, out m))
            {
                m = Array.ConvertAll(frameMessages, n => Find(t, n));
                frameMethods[t] = m;
            }
            return m;
        }

        internal static void Track(Component c)
        {
            if (c is Rigidbody) bodies.Add((Rigidbody)c);
            else if (c is Collider) colliders.Add((Collider)c);
        }

        /// <summary>Components of the scene's active objects, from a registry, dropping the destroyed.</summary>
        internal static List<T> Live<T>(List<T> registry) where T : Component
        {
            registry.RemoveAll(c => c.destroyed);
            List<T> r = new List<T>(registry.Count);
            foreach (T c in registry) if (!c.gameObject.isPrefab && c.gameObject.activeInHierarchy) r.Add(c);
            return r;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.awoken = !loading;
        }
        /// <summary>The scene's objects, in the order they were made.</summary>
        public static List<GameObject> Objects()
        {
            List<GameObject> r = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects) if (!go.destroyed) r.Add(go);
            return r;
        }

        /// <summary>Builds objects as a scene's data: their components wake only when the build ends.</summary>
        public static void BuildScene(Action build)
        {
            int first = objects.Count;
            loading = true;
            try { build(); }
            finally { loading = false; }
            List<GameObject> built = objects.GetRange(first, objects.Count - first);
            foreach (GameObject go in built) go.awoken = true;
            foreach (GameObject go in built) if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Awaken(c);
        }

        /// <summary>Makes an object (and its children) a prefab: an asset outside the scene, never woken, only cloned.</summary>
        public static GameObject Prefab(GameObject go)
        {
            objects.Remove(go);
            go.awoken = false;
            go.isPrefab = true;
            foreach (Transform child in go.transform.children) Prefab(child.gameObject);
            return go;
        }

        internal static MethodInfo Find(Type t, string name)
        {
            var key = (t, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type s = t; s != null && m == null; s = s.BaseType)
                foreach (MethodInfo mi in s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name) { m = mi; break; }
            methods[key] = m;
            return m;
        }

        /// <summary>Sends a message as Unity does: the method of that name, private or public, with or without its argument.</summary>
        public static void Call(object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { arg };
            object result;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
        }

        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.started || toStart.Contains(mb)) return;
            if (mb is Networking.NetworkBehaviour) ((Networking.NetworkBehaviour)mb).SnapshotSyncVars();
            MethodInfo[] fm = FrameMethods(mb.GetType());
            if (fm[0] != null || fm[1] != null || fm[2] != null) updating.Add(mb);
            Call(mb, "Awake");
            if (mb.destroyed) return;
            if (mb.enabled) Call(mb, "OnEnable");
            toStart.Add(mb);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (nowActive)
                {
                    if (!go.awoken) continue;
                    if (!mb.started && !toStart.Contains(mb)) Awaken(mb);
                    else if (mb.enabled) Call(mb, "OnEnable");
                }
                else
                {
                    if (mb.enabled) Call(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, nowActive);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && pair.Key.GetType() != typeof(Transform)) CopyFields(pair.Key, pair.Value, map);
            List<GameObject> made = new List<GameObject>();
            foreach (Object o in map.Values) if (o is GameObject) made.Add((GameObject)o);
            foreach (GameObject go in made) go.awoken = !loading;
            if (!loading)
                foreach (GameObject go in made)
                    if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Awaken(c);
            return original is Component ? map[original] : copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.awoken = false;
            go.tag = source.tag; go.layer = source.layer; go.isStatic = source.isStatic; go.activeSelf_ = source.activeSelf_;
            map[source] = go;
            if (source.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject_ = go;
                go.components.Add(n);
                Track(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parent_ = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform) };

        /// <summary>
        /// Copies every instance field that is not readonly or [NonSerialized], private ones
        /// included, and shares a Dictionary with the original. Unity's Instantiate copies only
        /// serialized fields, so in Unity a private field without SerializeField, or a Dictionary,
        /// starts a clone at its initial value.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : value; }
            Array arr = value as Array;
            if (arr != null)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- Destroy ----
        internal static void DestroyLater(Object obj, float t) { timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) EndComponent(c, active);
                go.destroyed = true;
                if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null && !(comp is Transform))
            {
                EndComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void EndComponent(Component c, bool active)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (active && mb.enabled && c.gameObject.awoken) Call(mb, "OnDisable");
                // OnDestroy goes to the components of any awoken object, even one that was never
                // active and so never got Awake; Unity sends OnDestroy only to objects that were
                // once active.
                if (c.gameObject.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        // ---- Scene loading ----
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static int? sceneToLoad;
        public static void RegisterScene(int index, Action build) { sceneBuilders[index] = build; }
        internal static void RequestScene(int index) { sceneToLoad = index; }
        /// <summary>A fresh start of the player: no objects, time at zero and running, the engine's settings as new.</summary>
        public static void Restart()
        {
            ClearScene();
            destroyQueue.Clear(); timedDestroys.Clear(); Errors.Clear();
            sceneToLoad = null;
            Time.time = Time.unscaledTime = 0; Time.timeScale = 1;
            Input.mouseButton0 = false; Input.keysHeld.Clear();
            Physics.Reset();
            QualitySettings.Reset();
            Networking.NetworkServer.Reset();
        }

        public static void LoadSceneNow(int index)
        {
            ClearScene();
            BuildScene(sceneBuilders[index]);
        }

        static void ClearScene()
        {
            foreach (GameObject go in Objects()) if (go.transform.parent_ == null) DestroyNow(go);
            coroutines.Clear();
            toStart.Clear();
        }

        // ---- The frame ----
        /// <summary>One frame of one fixed step (0.02 s of game time at timeScale 1).</summary>
        public static void Frame()
        {
            frame++;
            float dt = FixedStep * Time.timeScale;
            Time.deltaTime = dt;
            Time.unscaledTime += FixedStep;
            RunStarts();
            updating.RemoveAll(mb => mb.destroyed);
            List<MonoBehaviour> live = new List<MonoBehaviour>(updating);
            if (dt > 0)
            {
                // fixedDeltaTime becomes 0.02 × timeScale, and each frame runs exactly one fixed
                // step. Unity keeps fixedDeltaTime as set and runs as many fixed steps per frame
                // as game time calls for, so at timeScale 0.5 it steps 0.02 half as often, where
                // this steps 0.01 every frame.
                Time.fixedDeltaTime = dt;
                foreach (MonoBehaviour mb in live) if (Alive(mb)) Invoke(mb, FrameMethods(mb.GetType())[0]);
                Physics.Step(dt);
                fixedSteps++;
            }
            Time.time += dt;
            RunStarts();
            live = new List<MonoBehaviour>(updating);
            foreach (MonoBehaviour mb in live) if (Alive(mb)) Invoke(mb, FrameMethods(mb.GetType())[1]);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.lastFrame < frame && c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.done || (c.owner.gameObject != null && c.owner.destroyed));
            foreach (MonoBehaviour mb in live) if (Alive(mb)) Invoke(mb, FrameMethods(mb.GetType())[2]);
            Networking.NetworkBehaviour.DeliverSyncVars();
            for (int i = timedDestroys.Count - 1; i >= 0; i--)
                if (timedDestroys[i].Key <= Time.time) { destroyQueue.Add(timedDestroys[i].Value); timedDestroys.RemoveAt(i); }
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (sceneToLoad.HasValue)
            {
                int index = sceneToLoad.Value;
                sceneToLoad = null;
                LoadSceneNow(index);
            }
        }

        // Start before a behaviour's first physics step or Update, also for what another Start just made.
        static void RunStarts()
        {
            for (bool ran = true; ran; )
            {
                ran = false;
                foreach (MonoBehaviour mb in toStart.ToArray())
                {
                    if (mb.destroyed || !mb.gameObject.activeInHierarchy || !mb.enabled) continue;
                    toStart.Remove(mb);
                    mb.started = true;
                    ran = true;
                    Call(mb, "Start");
                }
            }
        }

        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void Invoke(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Runs frames until that much game time has passed (frames still run while time is stopped).</summary>
        public static void Wait(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FixedStep);
            for (int i = 0; i < frames; i++) Frame();
        }
    }
}
