// Stand-in only: what the Unity player does around the scripts (scene loading, the player loop, input, the log);
// the host program and tests drive it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Frame advances unscaled time by exactly this step, whatever real time passes,
        /// unlike the Unity player, whose frame time is measured; at a timeScale of 0.5,
        /// Time.deltaTime is 1/120 on every frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static bool PointerOverUI;
        /// <summary>No network: every web request fails (reset with the scene).</summary>
        public static bool Offline;
        /// <summary>The device Application.platform reports (reset with the scene).</summary>
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static string PlayerPrefsFile;
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();

        internal enum Phase { Outside, Start, FixedUpdate, Update, Invokes, Coroutines, LateUpdate, EndOfFrame, Destroy }

        internal sealed class InvokeCall
        {
            internal MonoBehaviour m_Owner;
            internal string m_Method;
            internal double m_Due;
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        internal static readonly List<(Object, double)> s_Destroys = new List<(Object, double)>();
        internal static readonly List<Component> s_SceneQueue = new List<Component>();
        internal static bool s_Loading;
        internal static Phase s_Phase;

        // Until EndScene: AddComponent does not Awake, and the project's components get blank placeholders.
        public static void BeginScene()
        {
            s_Loading = true;
        }

        // Awake then OnEnable for each component added meanwhile, in order, if its object is active.
        public static void EndScene()
        {
            s_Loading = false;
            Component[] queued = s_SceneQueue.ToArray();
            s_SceneQueue.Clear();
            foreach (Component c in queued)
            {
                Lifecycle.Activate(c);
            }
        }

        public static void MarkPrefab(GameObject _go)
        {
            _go.m_Prefab = true;
        }

        public static IEnumerable<GameObject> SceneObjects => s_Objects.Where(_g => !_g.m_Destroyed && !_g.IsPrefab).ToList();

        public static void Tap(Vector2 _screenPosition)
        {
            Input.s_PendingTap = _screenPosition;
        }

        public static void Pause(bool _paused)
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c is MonoBehaviour && Live(c) && c.m_GameObject.activeInHierarchy)
                {
                    Messages.Send(c, "OnApplicationPause", _paused);
                }
            }
        }

        public static void Run(float _seconds)
        {
            double end = Time.s_UnscaledTime + _seconds - 1e-6;
            while (Time.s_UnscaledTime < end)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            float delta = FrameTime * Time.timeScale;
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = FrameTime;
            Time.s_UnscaledTime += FrameTime;
            Time.s_DeltaTime = delta;
            Time.s_Time += delta;
            // Only one tap exists per frame: a second Engine.Tap before the next Frame replaces
            // the first, and the tap is cleared after this frame, whereas Unity's touch input can
            // report several touches in one frame.
            Input.s_Tap = Input.s_PendingTap;
            Input.s_PendingTap = null;

            s_Phase = Phase.Start;
            for (int i = 0; i < s_Components.Count; i++)
            {
                Component c = s_Components[i];
                if (!c.m_Started && Runs(c))
                {
                    c.m_Started = true;
                    Messages.Send(c, "Start");
                }
            }

            s_Phase = Phase.FixedUpdate;
            while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedUpdate = true;
                SendToAll("FixedUpdate");
                Time.s_InFixedUpdate = false;
            }

            s_Phase = Phase.Update;
            SendToAll("Update");

            s_Phase = Phase.Invokes;
            RunInvokes();

            s_Phase = Phase.Coroutines;
            RunCoroutines(false);

            s_Phase = Phase.LateUpdate;
            SendToAll("LateUpdate");

            s_Phase = Phase.EndOfFrame;
            RunCoroutines(true);

            s_Phase = Phase.Destroy;
            RunDestroys();

            Input.s_Tap = null;
            s_Components.RemoveAll(_c => _c.m_Destroyed);
            s_Objects.RemoveAll(_g => _g.m_Destroyed);
            s_Phase = Phase.Outside;
        }

        static bool Live(Component _c) => !_c.m_Destroyed && _c.m_Awoken && !_c.m_GameObject.IsPrefab;

        // Started components of active objects, enabled if they are Behaviours, get the loop's messages.
        static bool Runs(Component _c) => Live(_c) && _c.m_GameObject.activeInHierarchy && (!(_c is Behaviour b) || b.m_Enabled);

        static void SendToAll(string _message)
        {
            Component[] all = s_Components.ToArray();
            foreach (Component c in all)
            {
                if (c.m_Started && Runs(c) && Messages.Has(c, _message))
                {
                    Messages.Send(c, _message);
                }
            }
        }

        static void RunInvokes()
        {
            List<InvokeCall> due = s_Invokes.Where(_i => _i.m_Due <= Time.s_Time + 1e-5).OrderBy(_i => _i.m_Due).ToList();
            s_Invokes.RemoveAll(due.Contains);
            foreach (InvokeCall call in due)
            {
                if (call.m_Owner.m_Destroyed)
                {
                    continue;
                }
                System.Reflection.MethodInfo m = Messages.Find(call.m_Owner.GetType(), call.m_Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + call.m_Owner.GetType().Name + "." + call.m_Method + " couldn't be called.");
                    continue;
                }
                Messages.Call(call.m_Owner, m, new object[0]);
            }
        }

        static void RunCoroutines(bool _endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.IsReady(_endOfFrame))
                {
                    c.Step();
                }
            }
            s_Coroutines.RemoveAll(_c => _c.m_Done);
        }

        static void RunDestroys()
        {
            while (true)
            {
                List<(Object, double)> due = s_Destroys.Where(_d => _d.Item2 <= Time.s_Time + 1e-5).ToList();
                if (due.Count == 0)
                {
                    return;
                }
                s_Destroys.RemoveAll(due.Contains);
                foreach ((Object obj, double _) in due)
                {
                    Lifecycle.DestroyNow(obj);
                }
            }
        }

        // Destroys every object at once (OnDestroy) and clears time, input, log, prefs and pending work.
        public static void Reset()
        {
            s_Loading = false;
            s_SceneQueue.Clear();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    Lifecycle.DestroyNow(go);
                }
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Phase = Phase.Outside;
            Time.Reset();
            Input.s_Tap = Input.s_PendingTap = null;
            PointerOverUI = Offline = false;
            Platform = RuntimePlatform.Android;
            PlayerPrefs.Reset();
            Log.Clear();
            OpenedUrls.Clear();
        }
    }
}
