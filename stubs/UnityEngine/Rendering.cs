// Plain stand-in of the Unity engine: rendering, lights, particles, animation and video hold state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
        public void SetFloat(int id, float value) { floats[id] = value; }
    }

    public class Sprite : Object { }

    /// <summary>Holds its material; reading material gives this renderer its own copy first, as Unity does.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        // The material this renderer has as its own; a copy made by Instantiate shares it until it asks for its own.
        [NonSerialized] Material instance;
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial != instance)
                    sharedMaterial = instance = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                return sharedMaterial;
            }
            set { sharedMaterial = instance = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string n) { return name == n; }
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Stores its parameters. The scene gives it the few states the code asks for: a state is entered when its
    /// parameter takes its value and left when its leaving parameter takes its; leaving calls OnStateExit of
    /// that state's behaviours.
    /// </summary>
    public class Animator : Behaviour
    {
        class State
        {
            public string name, enter, leave;
            public object enterValue, leaveValue;
            public Vector3? scale;
            public StateMachineBehaviour[] behaviours;
        }
        List<State> states = new List<State>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        State current;

        /// <summary>A state; scale, when given, is the pose its clip leaves the object in.</summary>
        public void AddState(string name, string enter, object enterValue, string leave = null, object leaveValue = null, Vector3? scale = null, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, enter = enter, enterValue = enterValue, leave = leave, leaveValue = leaveValue, scale = scale, behaviours = behaviours });
        }

        public void SetBool(string n, bool v) { Set(n, v); }
        public void SetInteger(string n, int v) { Set(n, v); }
        public void SetFloat(string n, float v) { Set(n, v); }
        public bool GetBool(string n) { object v; return parameters.TryGetValue(n, out v) && (bool)v; }
        public int GetInteger(string n) { object v; return parameters.TryGetValue(n, out v) ? (int)v : 0; }
        public IEnumerable<KeyValuePair<string, object>> Parameters { get { return parameters; } }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { name = current == null ? "" : current.name }; }

        bool Holds(string p, object value) { object v; return p != null && parameters.TryGetValue(p, out v) && v.Equals(value); }

        void Set(string n, object v)
        {
            parameters[n] = v;
            if (current != null && Holds(current.leave, current.leaveValue))
            {
                State left = current;
                current = null;
                foreach (StateMachineBehaviour b in left.behaviours) b.OnStateExit(this, new AnimatorStateInfo { name = left.name }, 0);
            }
            if (current == null)
            {
                current = states.Find(s => Holds(s.enter, s.enterValue) && !Holds(s.leave, s.leaveValue));
                if (current != null && current.scale.HasValue) transform.localScale = current.scale.Value;
            }
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
