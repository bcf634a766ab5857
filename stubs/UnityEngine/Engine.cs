// Stand-in for the Unity player's frame loop (Unity is not here): scenes, object life cycle, messages,
// coroutines, async continuations and time. Host-facing members:
//   static float FrameLength { get; set; }             unscaled length of one frame in seconds (default 1/60)
//   static void RegisterScene(string name, Action build, bool inBuild = true)
//                                                      a scene and the function that builds it; in the build list
//                                                      (build index = registration order) unless inBuild is false
//                                                      (then it can only be the first scene, as a scene opened in the
//                                                      editor); registering a name again replaces its build function
//   static void Start(string firstScene)               names it active, runs the [RuntimeInitializeOnLoadMethod]
//                                                      methods (BeforeSceneLoad ones first), loads it and the scenes
//                                                      asked for meanwhile, then the AfterSceneLoad ones
//   static void Frame()                                runs one frame
//   static bool Quit { get; set; }                     set by Application.Quit (OnApplicationQuit is sent at frame end)
//   static void SetFocus(bool focus)                   sends OnApplicationFocus(focus) to every behaviour
//   static void Reset()                                destroys everything, clears all engine state (the registered
//                                                      scenes stay) and raises OnReset
//   static event Action OnReset                        other stand-ins clear their static state on it
// Start, Frame, SetFocus and Reset install the loop's SynchronizationContext on the calling thread (it stays installed,
// so async code that host calls start between frames resumes in the frames too).
// Per frame: scene loads asked for, Start, fixed steps (FixedUpdate, DOTween fixed, Physics.Simulate, WaitForFixedUpdate),
// Update, coroutines, async continuations, DOTween normal, LateUpdate, DOTween late, Cinemachine brain,
// OnRenderImage on each enabled Camera, WaitForEndOfFrame, destroys due, OnApplicationQuit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Every frame advances time by this fixed amount, whatever real time went by; Unity
        /// measures deltaTime from the real length of each frame instead.
        /// </summary>
        public static float FrameLength { get; set; } = 1f / 60f;
        public static bool Quit { get; set; }
        public static event Action OnReset;

        internal static readonly List<(string name, Action build)> s_BuildList = new List<(string, Action)>();
        static readonly Dictionary<string, Action> s_OutsideBuild = new Dictionary<string, Action>();
        internal static readonly List<SceneRecord> s_Scenes = new List<SceneRecord>();
        internal static SceneRecord s_ActiveScene, s_Building;
        static readonly List<(SceneRecord rec, LoadSceneMode mode, AsyncOperation op, bool unload)> s_SceneOps = new List<(SceneRecord, LoadSceneMode, AsyncOperation, bool)>();

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> s_DestroyQueue = new List<(Object, double)>();
        static readonly List<GameObject> s_Sleepers = new List<GameObject>();
        static int s_Suspend, s_FixedSteps;
        static bool s_QuitSent;
        static RenderTexture s_RenderSrc, s_RenderDst;
        static LoopContext s_Context = new LoopContext();

        // ---------- host API ----------

        public static void RegisterScene(string name, Action build, bool inBuild = true)
        {
            int i = s_BuildList.FindIndex(e => e.name == name);
            if (i >= 0) s_BuildList.RemoveAt(i);
            s_OutsideBuild.Remove(name);
            if (!inBuild) s_OutsideBuild[name] = build;
            else if (i >= 0) s_BuildList.Insert(i, (name, build));
            else s_BuildList.Add((name, build));
        }

        public static void Start(string firstScene)
        {
            Install();
            s_Context.Pace();
            var rec = NewRecord(firstScene);
            s_Scenes.Add(rec);
            s_ActiveScene = rec;
            RunInitializers(true);
            s_SceneOps.Insert(0, (rec, LoadSceneMode.Additive, new AsyncOperation(), false));
            DoSceneOps();
            RunInitializers(false);
            s_Context.EndFrame();
        }

        public static void Frame()
        {
            Install();
            s_Context.Pace();
            Time.frameCount++;
            float unscaled = FrameLength, dt = Mathf.Min(unscaled * Time.timeScale, Time.maximumDeltaTime);
            Time.s_Unscaled += unscaled;
            Time.s_Time += dt; Time.s_DeltaTime = dt;
            Input.BeginFrame();

            // Every queued scene load and unload whose activation is allowed finishes here in one
            // step, at the start of the next frame (or inside Start), while Unity's asynchronous
            // loads can take several frames and report progress in between.
            DoSceneOps();
            RunStarts();
            float fdt = Time.fixedDeltaTime;
            while (Time.timeScale > 0f && Time.s_FixedTime + fdt <= Time.s_Time + 1e-7)
            {
                Time.s_FixedTime += fdt;
                Time.s_FixedUnscaled += fdt / Time.timeScale;
                Time.s_InFixedStep = true;
                try
                {
                    RunStarts();
                    CallAll("FixedUpdate");
                    Guard(() => DG.Tweening.DOTween.EngineUpdate(DG.Tweening.UpdateType.Fixed, fdt, Time.fixedUnscaledDeltaTime));
                    Guard(() => Physics.Simulate(fdt));
                    s_FixedSteps++;
                    ResumeCoroutines(1);
                }
                finally { Time.s_InFixedStep = false; }
            }
            RunStarts();
            CallAll("Update");
            ResumeCoroutines(0);
            s_Context.RunPosted();
            Guard(() => DG.Tweening.DOTween.EngineUpdate(DG.Tweening.UpdateType.Normal, dt, unscaled));
            RunStarts();
            CallAll("LateUpdate");
            Guard(() => DG.Tweening.DOTween.EngineUpdate(DG.Tweening.UpdateType.Late, dt, unscaled));
            Guard(() => Cinemachine.CinemachineBrain.EngineUpdate(dt, unscaled));
            RenderImages();
            ResumeCoroutines(2);
            DestroyDue();
            // Setting Quit ends nothing: OnApplicationQuit is sent once and frames go on for as
            // long as the host calls Frame, whereas Application.Quit in a Unity player closes it.
            if (Quit && !s_QuitSent) { s_QuitSent = true; Broadcast("OnApplicationQuit", null); }
            Input.EndFrame();
            s_Context.EndFrame();
        }

        /// <summary>Runs another stand-in's update; an exception is logged, as Unity logs it, and the frame goes on.</summary>
        static void Guard(Action update)
        {
            try { update(); }
            catch (Exception e) { Debug.LogException(e); }
            s_Context.CheckTimers();
        }

        public static void SetFocus(bool focus)
        {
            Install();
            Application.isFocused = focus;
            Broadcast("OnApplicationFocus", focus);
        }

        public static void Reset()
        {
            Install();
            for (int guard = 0; guard < 10 && s_Objects.Exists(go => !go.m_Destroyed); guard++)
                foreach (var go in s_Objects.ToArray())
                    if (go.transform.parent is null) DestroyNow(go);
            foreach (var go in s_Objects) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Behaviours.Clear(); s_StartQueue.Clear(); s_Coroutines.Clear();
            s_DestroyQueue.Clear(); s_Sleepers.Clear(); s_SceneOps.Clear(); s_Scenes.Clear();
            s_ActiveScene = s_Building = null;
            s_Suspend = 0; s_FixedSteps = 0;
            s_QuitSent = false; Quit = false;
            s_RenderSrc = s_RenderDst = null;
            Time.Reset();
            Input.Reset();
            Cursor.Reset();
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            s_Context = new LoopContext();
            Install();
            OnReset?.Invoke();
        }

        static void Install()
        {
            if (SynchronizationContext.Current != s_Context) SynchronizationContext.SetSynchronizationContext(s_Context);
            s_Context.m_Thread = Thread.CurrentThread;
        }

        // ---------- scenes ----------

        static SceneRecord NewRecord(string name) => new SceneRecord { name = name, buildIndex = s_BuildList.FindIndex(e => e.name == name) };

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            if (s_BuildList.FindIndex(e => e.name == name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var rec = NewRecord(name);
            s_Scenes.Add(rec);
            var op = new AsyncOperation();
            s_SceneOps.Add((rec, mode, op, false));
            return op;
        }

        internal static AsyncOperation QueueUnload(SceneRecord rec)
        {
            if (rec == null || !rec.isLoaded || !s_Scenes.Contains(rec)) return null;
            var op = new AsyncOperation();
            s_SceneOps.Add((rec, LoadSceneMode.Additive, op, true));
            return op;
        }

        static void DoSceneOps()
        {
            while (true)
            {
                int i = s_SceneOps.FindIndex(o => o.unload || o.op.allowSceneActivation);
                if (i < 0) return;
                var (rec, mode, op, unload) = s_SceneOps[i];
                s_SceneOps.RemoveAt(i);
                if (unload) { if (rec.isLoaded) UnloadNow(rec); }
                else LoadNow(rec, mode);
                op.Complete();
            }
        }

        static void LoadNow(SceneRecord rec, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in s_Scenes.ToArray()) if (r != rec && r.isLoaded) UnloadNow(r);
                s_Scenes.RemoveAll(r => r != rec && !r.isLoaded && !s_SceneOps.Exists(o => o.rec == r));
            }
            Action build = rec.buildIndex >= 0 ? s_BuildList[rec.buildIndex].build : s_OutsideBuild.GetValueOrDefault(rec.name);
            var prev = s_Building;
            s_Building = rec;
            Suspend();
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = prev; }
            rec.isLoaded = true;
            if (mode == LoadSceneMode.Single) s_ActiveScene = rec;
            Resume();
        }

        static void UnloadNow(SceneRecord rec)
        {
            foreach (var go in new Scene(rec).GetRootGameObjects()) DestroyNow(go);
            rec.isLoaded = false;
            s_Scenes.Remove(rec);
            if (s_ActiveScene == rec) s_ActiveScene = s_Scenes.Find(r => r.isLoaded);
        }

        static void RunInitializers(bool beforeScene)
        {
            var list = new List<MethodInfo>();
            foreach (var asm in GameAssemblies())
                foreach (var t in TypesOf(asm))
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        // Every load type other than AfterSceneLoad is collected into the one pass
                        // before the first scene, so SubsystemRegistration, AfterAssembliesLoaded,
                        // BeforeSplashScreen and BeforeSceneLoad methods run mixed together; Unity
                        // runs these load types as separate stages in a set order.
                        if (a != null && (a.loadType != RuntimeInitializeLoadType.AfterSceneLoad) == beforeScene) list.Add(m);
                    }
            // Within a pass, methods run in ordinal order of declaring type full name plus method
            // name; Unity gives no such order among them.
            list.Sort((a, b) => string.CompareOrdinal(a.DeclaringType.FullName + "." + a.Name, b.DeclaringType.FullName + "." + b.Name));
            foreach (var m in list)
            {
                try { m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static Type[] TypesOf(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
        }

        /// <summary>Assemblies that reference this one, loaded or referenced by a loaded one.</summary>
        static List<Assembly> GameAssemblies()
        {
            string me = typeof(Engine).Assembly.GetName().Name;
            var all = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var names = new HashSet<string>();
            foreach (var a in all) names.Add(a.GetName().Name);
            for (int i = 0; i < all.Count; i++)
                foreach (var r in all[i].GetReferencedAssemblies())
                    if (!names.Contains(r.Name) && !r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft") && r.Name != "netstandard" && r.Name != "mscorlib")
                    {
                        names.Add(r.Name);
                        try { all.Add(Assembly.Load(r)); } catch (Exception) { }
                    }
            var result = all.FindAll(a => Array.Exists(a.GetReferencedAssemblies(), r => r.Name == me));
            result.Sort((a, b) => string.CompareOrdinal(a.GetName().Name, b.GetName().Name));
            return result;
        }

        // ---------- objects and life cycle ----------

        internal static void Register(GameObject go)
        {
            go.m_Scene = s_Building ?? s_ActiveScene;
            s_Objects.Add(go);
            if (s_Suspend > 0) { go.m_Sleeping = true; s_Sleepers.Add(go); }
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed) yield return go;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                else foreach (var c in go.m_Components.ToArray()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>While suspended (a scene build, an Instantiate), new objects sleep: no Awake/OnEnable until Resume.</summary>
        internal static void Suspend() => s_Suspend++;
        internal static void Resume()
        {
            if (--s_Suspend > 0) return;
            var sleepers = s_Sleepers.ToArray();
            s_Sleepers.Clear();
            foreach (var go in sleepers) go.m_Sleeping = false;
            foreach (var go in sleepers)
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Wake(mb);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is not MonoBehaviour mb) return;
            s_Behaviours.Add(mb);
            if (!c.m_GameObject.m_Sleeping && c.m_GameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_EnabledState && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnabledState = true;
                if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_StartQueue.Add(mb); }
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnabledState) return;
            mb.m_EnabledState = false;
            Call(mb, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.m_Sleeping || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (active != go.activeInHierarchy) return;
                    if (active) Wake(mb);
                    else { Disable(mb); StopCoroutines(mb, _ => true); }
                }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf && active == go.activeInHierarchy) ActivationChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is not MonoBehaviour mb || mb.m_Destroyed || mb.m_GameObject.m_Sleeping || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Wake(mb);
            else Disable(mb);
        }

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                var batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (var mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledState) continue;
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_EnabledState && mb.m_Started && !mb.m_Destroyed) Call(mb, message);
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Send(mb, message, arg);
        }

        // ---------- destroy ----------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null || obj.m_Destroyed) return;
            s_DestroyQueue.Add((obj, Time.s_Time + t));
        }

        static void DestroyDue()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                // Objects handed to Destroy are removed only at this point, after LateUpdate,
                // OnRenderImage and WaitForEndOfFrame coroutines have run; Unity destroys them
                // once the Update loop is over and before rendering.
                var due = s_DestroyQueue.FindAll(e => e.due <= Time.s_Time + 1e-9);
                if (due.Count == 0) break;
                s_DestroyQueue.RemoveAll(e => e.due <= Time.s_Time + 1e-9);
                foreach (var e in due) DestroyNow(e.obj);
            }
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Objects.RemoveAll(go => go.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.m_Parent?.m_Children.RemoveAll(t => ReferenceEquals(t, go.transform));
                go.transform.m_Parent = null;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb, _ => true); if (mb.m_Awoken) Call(mb, "OnDestroy"); }
                c.m_Destroyed = true;
                c.m_GameObject?.m_Components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    StopCoroutines(mb, _ => true);
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                }
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            foreach (var child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
        }

        // ---------- messages ----------

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>A message method by name (private and inherited private ones too) taking argCount parameters.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (s_Methods.TryGetValue((type, name, argCount), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
            return s_Methods[(type, name, argCount)] = found;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m != null) Invoke(mb, m, null);
        }

        /// <summary>Calls a message with an argument (or without, if the method takes none); false when there is no such method.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name, 1);
            if (m != null && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                Invoke(mb, m, new[] { arg });
            else if ((m = FindMethod(mb.GetType(), name, 0)) != null) Invoke(mb, m, null);
            else return false;
            return true;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // Awake and Update included; Unity runs Start this way but does not run Update as
                // a coroutine.
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (Exception e) { Debug.LogException(e); }
            s_Context.CheckTimers();
        }

        static void RenderImages()
        {
            // Nothing is rendered: each OnRenderImage, on every camera, gets the same pair of
            // blank textures sized to Screen, made again only when the screen size changes; Unity
            // passes in the camera's rendered image and chains the effects on one camera, each
            // destination becoming the next source.
            foreach (Camera cam in FindAll(typeof(Camera), false))
            {
                if (!cam.enabled) continue;
                foreach (var c in cam.m_GameObject.m_Components.ToArray())
                {
                    if (c is not MonoBehaviour mb || !mb.m_EnabledState || mb.m_Destroyed) continue;
                    var m = FindMethod(mb.GetType(), "OnRenderImage", 2);
                    if (m == null) continue;
                    if (s_RenderSrc == null || s_RenderSrc.width != Screen.width || s_RenderSrc.height != Screen.height)
                    {
                        s_RenderSrc = new RenderTexture(Screen.width, Screen.height, 24);
                        s_RenderDst = new RenderTexture(Screen.width, Screen.height, 24);
                    }
                    Invoke(mb, m, new object[] { s_RenderSrc, s_RenderDst });
                }
            }
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = mb };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var c in s_Coroutines.ToArray())
                if (c.m_Owner == (object)mb && !c.m_Done && match(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_Wait = null;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                finally { s_Context.CheckTimers(); }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitStep = s_FixedSteps;
                if (y is WaitForSeconds w) c.m_Until = Time.timeAsDouble + w.m_Seconds;
                return;
            }
        }

        /// <summary>phase 0: after Update; 1: after a fixed step's physics; 2: end of frame.</summary>
        static void ResumeCoroutines(int phase)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { Finish(c); continue; }
                bool ready = c.m_Wait switch
                {
                    WaitForFixedUpdate => phase == 1 && s_FixedSteps > c.m_WaitStep,
                    WaitForEndOfFrame => phase == 2,
                    _ when phase != 0 || Time.frameCount <= c.m_WaitFrame => false,
                    WaitForSeconds => Time.s_Time >= c.m_Until - 1e-7,
                    Coroutine other => other.m_Done,
                    AsyncOperation op => op.isDone,
                    _ => true,
                };
                if (ready) Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---------- async continuations ----------

        /// <summary>
        /// The loop thread's SynchronizationContext. Posts from the loop thread run at the next continuation point
        /// (after coroutines). Posts from other threads (the timers of Task.Delay) carry the real time they arrived.
        /// Once game code starts a timer while one of its `async void` methods is under way, frames are paced to
        /// real time from that moment (frame k after it starts k frame lengths later) until each timer started has
        /// posted back (or none has for a second: a timer of another part of the process), and frame k runs the
        /// posts that arrived before half a frame past its start, so `await Task.Delay(ms)` resumes in the frame
        /// about ms of frame time later, deterministically.
        /// </summary>
        sealed class LoopContext : SynchronizationContext
        {
            internal Thread m_Thread;
            readonly object m_Lock = new object();
            readonly List<(long stamp, SendOrPostCallback d, object state)> m_Queue = new List<(long, SendOrPostCallback, object)>();
            bool m_Paced;
            long m_Anchor, m_KnownTimers, m_LastCallback;
            int m_AnchorFrame, m_IdleFrames, m_Pending, m_Operations;

            internal LoopContext() { m_KnownTimers = Timer.ActiveCount; }

            public override void Post(SendOrPostCallback d, object state)
            {
                bool fromTimer = Thread.CurrentThread != m_Thread;
                lock (m_Lock)
                {
                    m_Queue.Add((fromTimer ? Stopwatch.GetTimestamp() : long.MinValue, d, state));
                    if (fromTimer) { m_Pending--; m_LastCallback = Stopwatch.GetTimestamp(); }
                }
            }
            /// <summary>
            /// The callback runs at once on the calling thread, even when that is not the loop
            /// thread; Unity's context queues a Send from another thread for the main thread and
            /// blocks the caller until it has run.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override void OperationStarted() => Interlocked.Increment(ref m_Operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref m_Operations);
            public override SynchronizationContext CreateCopy() => this;

            long FrameStart(int frame) => m_Anchor + (long)((frame - m_AnchorFrame) * (double)FrameLength * Stopwatch.Frequency);
            static void SleepUntil(long ticks)
            {
                for (long now; (now = Stopwatch.GetTimestamp()) < ticks;)
                    Thread.Sleep((int)((ticks - now) * 1000 / Stopwatch.Frequency));
            }

            /// <summary>Called after game code ran: a new timer starts the pacing.</summary>
            internal void CheckTimers()
            {
                long count = Timer.ActiveCount;
                if (count > m_KnownTimers && m_Operations > 0)
                {
                    lock (m_Lock) { m_Pending += (int)(count - m_KnownTimers); m_LastCallback = Stopwatch.GetTimestamp(); }
                    if (!m_Paced)
                    {
                        m_Paced = true; m_IdleFrames = 0;
                        m_Anchor = Stopwatch.GetTimestamp(); m_AnchorFrame = Time.frameCount;
                    }
                }
                m_KnownTimers = count;
            }

            internal void Pace()
            {
                m_KnownTimers = Timer.ActiveCount; // timers started between frames are not the game's
                // Unless pacing is on, nothing waits here, so frames run as fast as the host calls
                // Frame; in a Unity player each frame takes real time.
                if (m_Paced) SleepUntil(FrameStart(Time.frameCount + 1));
            }

            internal void RunPosted()
            {
                int frame = Time.frameCount;
                long cutoff = long.MaxValue;
                if (m_Paced)
                {
                    cutoff = frame == m_AnchorFrame ? m_Anchor : FrameStart(frame) + (long)(FrameLength * 0.5 * Stopwatch.Frequency);
                    SleepUntil(cutoff);
                }
                var batch = new List<(long, SendOrPostCallback d, object state)>();
                lock (m_Lock)
                {
                    batch.AddRange(m_Queue.FindAll(e => e.stamp <= cutoff));
                    m_Queue.RemoveAll(e => e.stamp <= cutoff);
                }
                foreach (var e in batch)
                {
                    try { e.d(e.state); }
                    catch (Exception ex) { Debug.LogException(ex); }
                    CheckTimers();
                }
            }

            internal void EndFrame()
            {
                CheckTimers();
                if (!m_Paced) return;
                bool waiting;
                lock (m_Lock)
                {
                    if (m_Operations <= 0 || Stopwatch.GetTimestamp() - m_LastCallback > Stopwatch.Frequency) m_Pending = 0;
                    waiting = m_Queue.Count > 0 || m_Pending > 0;
                }
                if (!waiting) { if (++m_IdleFrames >= 2) m_Paced = false; }
                else m_IdleFrames = 0;
            }

        }
    }
}
