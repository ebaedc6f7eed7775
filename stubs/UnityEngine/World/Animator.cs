// Stand-in for UnityEngine.Animator (Unity engine).
//
// There is no animation controller here: the Animator keeps its parameters and plays "clips" that
// a view describes. A clip is a named timeline whose events carry the logic that Unity's animation
// events carry (calling a method on the object's scripts, or raising a flag).
//
// View format (the Animator component of a view, read through IViewData.ReadView):
//
//   { "type": "UnityEngine.Animator",
//     "speed": 1.0,                      (optional, default 1)
//     "defaultClip": "Idle",             (optional: the clip that starts whenever the Animator is enabled,
//                                         like the controller's default state)
//     "clips": {
//       "ClipName": {
//         "layer": "Finger",             (optional: the layer the clip plays on; default the base layer)
//         "when": { "FingerPop": true }, (optional: the clip starts each time SetBool/SetInteger sets that
//                                         parameter to that value, like a controller transition)
//         "length": 1.0,                 (seconds; default: the time of the last event, or 0)
//         "loop": false,                 (a looping clip starts over at its end, firing its events again)
//         "events": [
//           { "time": 1.0, "function": "ShootBullet" },                 calls ShootBullet()
//           { "time": 1.0, "function": "SetLevel", "int": 2 },          calls SetLevel(2)
//           { "time": 1.0, "function": "SetAlpha", "float": 0.5 },      calls SetAlpha(0.5f)
//           { "time": 1.0, "function": "Say", "string": "x" },          calls Say("x")
//           { "time": 1.0, "set": "battleOverAnimEnd", "value": true }  sets a bool/int/float/string field
//           { "time": 1.0, "activate": "Child/Path", "value": false }  SetActive(false) on that child object
//         ] } } }
//
// A "function" event calls the method of that name (any access level) on every MonoBehaviour of the
// Animator's GameObject, with the event's argument when the method takes one parameter. A "set" event
// sets the field of that name on the first MonoBehaviour of the GameObject that has it. An "activate" event
// switches a child object (a path under the Animator's object) on or off, as a clip's m_IsActive curve does
// (for example a hit box that exists only for part of an attack).
// Play(state) starts the clip named state; SetTrigger(name) starts the clip named name and consumes the
// trigger (a trigger with no clip of its name stays set until ResetTrigger). As the layers of a controller
// run side by side, each layer plays one clip at a time: a clip that starts replaces only the clip of its
// own layer (a state with no clip belongs to the base layer). Clips advance by Time.deltaTime * speed each
// frame while the Animator is enabled on an active object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Animator : Behaviour, UnityEngine.StandIn.IViewData
    {
        public float speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController;

        [SerializeField]
        private string m_DefaultClip;

        [SerializeField]
        private List<AnimatorClipData> m_ClipTable = new List<AnimatorClipData>();

        [NonSerialized]
        private Dictionary<int, float> _floats = new Dictionary<int, float>();

        [NonSerialized]
        private Dictionary<int, int> _ints = new Dictionary<int, int>();

        [NonSerialized]
        private Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        [NonSerialized]
        private HashSet<int> _triggers = new HashSet<int>();

        // The clip each layer plays, by layer name ("" is the base layer).
        [NonSerialized]
        private Dictionary<string, LayerState> _layers = new Dictionary<string, LayerState>();

        [NonSerialized]
        private bool _initialized;

        public bool isInitialized
        {
            get { return _initialized; }
        }

        public static int StringToHash(string name)
        {
            // FNV-1a over the UTF-16 code units: stable across runs, which is all the callers need.
            unchecked
            {
                uint hash = 2166136261;
                if (name != null)
                {
                    foreach (char c in name)
                    {
                        hash ^= c;
                        hash *= 16777619;
                    }
                }
                return (int)hash;
            }
        }

        // ---- parameters ----

        public void SetTrigger(string name)
        {
            if (!StartClip(name, true))
            {
                Params_Triggers.Add(StringToHash(name));
            }
        }

        public void SetBool(string name, bool value)
        {
            Params_Bools[StringToHash(name)] = value;
            StartWhen(name, value ? "true" : "false");
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            bool value;
            return Params_Bools.TryGetValue(id, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            Params_Floats[StringToHash(name)] = value;
        }

        public void SetInteger(string name, int value)
        {
            Params_Ints[StringToHash(name)] = value;
            StartWhen(name, value.ToString(CultureInfo.InvariantCulture));
        }

        // ---- states ----

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // As in Unity, playing the state that is already current without a time keeps it running.
            if (float.IsNegativeInfinity(normalizedTime) && Current(stateName)?.stateName == stateName)
            {
                return;
            }
            EnterState(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (BaseLayerClip() == null)
            {
                return new AnimatorClipInfo[0];
            }
            return new[] { new AnimatorClipInfo() };
        }

        /// <summary>The state of the base layer; an idle layer has length 0.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorClipData clip = BaseLayerClip();
            return new AnimatorStateInfo(clip != null ? clip.length : 0f);
        }

        // The clip the base layer (the view's clips without a layer) plays now, or null.
        private AnimatorClipData BaseLayerClip()
        {
            LayerState state;
            return Layers.TryGetValue("", out state) ? state.clip : null;
        }

        // ---- view ----

        public void ReadView(JsonElement component)
        {
            JsonElement value;
            if (component.TryGetProperty("defaultClip", out value) && value.ValueKind == JsonValueKind.String)
            {
                m_DefaultClip = value.GetString();
            }
            if (component.TryGetProperty("speed", out value) && value.ValueKind == JsonValueKind.Number)
            {
                speed = value.GetSingle();
            }
            if (!component.TryGetProperty("clips", out value) || value.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            m_ClipTable = new List<AnimatorClipData>();
            foreach (JsonProperty clipProperty in value.EnumerateObject())
            {
                m_ClipTable.Add(AnimatorClipData.Read(clipProperty.Name, clipProperty.Value));
            }
        }

        // ---- frames ----

        private void Awake()
        {
            _initialized = true;
        }

        private void OnEnable()
        {
            _initialized = true;
            if (!string.IsNullOrEmpty(m_DefaultClip) && Current(m_DefaultClip) == null)
            {
                EnterState(m_DefaultClip, 0f);
            }
        }

        private void OnDisable()
        {
            // Unity rebuilds the state machine when the object is enabled again; the default clip restarts.
            if (!string.IsNullOrEmpty(m_DefaultClip))
            {
                Layers.Clear();
            }
        }

        private void Update()
        {
            Update(Time.deltaTime);
        }

        /// <summary>Advances every playing layer by deltaTime seconds at the Animator's speed.</summary>
        public void Update(float deltaTime)
        {
            float step = deltaTime * speed;
            if (step <= 0f)
            {
                return;
            }
            foreach (LayerState state in new List<LayerState>(Layers.Values))
            {
                // A clip that an event of another layer started this frame begins on the next one.
                if (state.clip != null && IsCurrent(state))
                {
                    Advance(state, step);
                }
                if (this == null || !isActiveAndEnabled)
                {
                    return;
                }
            }
        }

        private void Advance(LayerState state, float step)
        {
            AnimatorClipData clip = state.clip;
            float time = state.time + step;
            if (clip.loop && clip.length > 0f)
            {
                while (time >= clip.length)
                {
                    if (!FireEvents(state, state.firedUpTo, clip.length))
                    {
                        return;
                    }
                    time -= clip.length;
                    state.firedUpTo = -1f;
                    state.time = 0f;
                }
            }
            state.time = time;
            if (FireEvents(state, state.firedUpTo, time))
            {
                state.firedUpTo = time;
            }
        }

        // Fires the events in (from, to]. Returns false when an event started another clip on this layer or this object went away.
        private bool FireEvents(LayerState state, float from, float to)
        {
            if (state.clip.events == null)
            {
                return true;
            }
            foreach (AnimatorClipEvent clipEvent in state.clip.events)
            {
                if (clipEvent.time > from && clipEvent.time <= to)
                {
                    // Record progress first so a re-entrant Update never fires the same event twice.
                    state.firedUpTo = clipEvent.time;
                    Fire(clipEvent);
                    if (!IsCurrent(state) || this == null || !isActiveAndEnabled)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void Fire(AnimatorClipEvent clipEvent)
        {
            if (!string.IsNullOrEmpty(clipEvent.activate))
            {
                Transform child = transform.Find(clipEvent.activate);
                if (child == null)
                {
                    Debug.LogWarning("Animator: " + gameObject.name + " has no child " + clipEvent.activate);
                    return;
                }
                child.gameObject.SetActive(clipEvent.argValue == "true");
                return;
            }
            MonoBehaviour[] behaviours = gameObject.GetComponents<MonoBehaviour>();
            if (!string.IsNullOrEmpty(clipEvent.set))
            {
                foreach (MonoBehaviour behaviour in behaviours)
                {
                    if (behaviour != null && SetField(behaviour, clipEvent.set, clipEvent.argKind, clipEvent.argValue))
                    {
                        return;
                    }
                }
                Debug.LogWarning("Animator: no script on " + gameObject.name + " has a field named " + clipEvent.set);
                return;
            }
            if (string.IsNullOrEmpty(clipEvent.function))
            {
                return;
            }
            bool found = false;
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour == null)
                {
                    continue;
                }
                MethodInfo method = FindMethod(behaviour.GetType(), clipEvent.function);
                if (method == null)
                {
                    continue;
                }
                found = true;
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = parameters.Length == 0
                    ? null
                    : new[] { ConvertArgument(parameters[0].ParameterType, clipEvent.argKind, clipEvent.argValue) };
                try
                {
                    method.Invoke(behaviour, args);
                }
                catch (TargetInvocationException e)
                {
                    UnityEngine.StandIn.Engine.LogException(e.InnerException ?? e);
                }
            }
            if (!found)
            {
                Debug.LogWarning("Animator: no script on " + gameObject.name + " has a method named " + clipEvent.function);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo oneParameter = null;
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name != name)
                    {
                        continue;
                    }
                    int count = method.GetParameters().Length;
                    if (count == 0)
                    {
                        return method;
                    }
                    if (count == 1 && oneParameter == null)
                    {
                        oneParameter = method;
                    }
                }
                if (oneParameter != null)
                {
                    return oneParameter;
                }
            }
            return null;
        }

        private static bool SetField(MonoBehaviour behaviour, string name, string kind, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, flags);
                if (field != null)
                {
                    field.SetValue(behaviour, ConvertArgument(field.FieldType, kind, value));
                    return true;
                }
            }
            return false;
        }

        private static object ConvertArgument(Type type, string kind, string value)
        {
            if (type == typeof(string))
            {
                return value;
            }
            if (type == typeof(bool))
            {
                if (kind == "bool")
                {
                    return value == "true";
                }
                return !string.IsNullOrEmpty(value) && value != "0";
            }
            if (type == typeof(int))
            {
                double number;
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
            }
            if (type == typeof(float))
            {
                float number;
                return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0f;
            }
            if (type == typeof(double))
            {
                double number;
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0d;
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private bool StartClip(string name, bool restart)
        {
            AnimatorClipData clip = FindClip(name);
            if (clip == null)
            {
                return false;
            }
            if (!restart && Current(name)?.stateName == name)
            {
                return true;
            }
            EnterState(name, 0f);
            return true;
        }

        private void StartWhen(string parameter, string value)
        {
            foreach (AnimatorClipData clip in m_ClipTable ?? new List<AnimatorClipData>())
            {
                if (clip != null && clip.whenParameter == parameter && clip.whenValue == value)
                {
                    EnterState(clip.name, 0f);
                }
            }
        }

        private void EnterState(string stateName, float normalizedTime)
        {
            LayerState state = new LayerState();
            state.stateName = stateName;
            state.clip = FindClip(stateName);
            float length = state.clip != null ? state.clip.length : 0f;
            state.time = normalizedTime * length;
            // Events at the start time itself still fire on the next frame.
            state.firedUpTo = normalizedTime <= 0f ? -1f : state.time;
            state.layer = LayerOf(stateName);
            Layers[state.layer] = state;
        }

        // Whether the state still plays on its layer (no other clip of that layer started since).
        private bool IsCurrent(LayerState state)
        {
            LayerState current;
            return Layers.TryGetValue(state.layer, out current) && current == state;
        }

        // The state the layer of stateName plays now, or null.
        private LayerState Current(string stateName)
        {
            LayerState state;
            return Layers.TryGetValue(LayerOf(stateName), out state) ? state : null;
        }

        private string LayerOf(string stateName)
        {
            AnimatorClipData clip = FindClip(stateName);
            return clip != null && clip.layer != null ? clip.layer : "";
        }

        private AnimatorClipData FindClip(string name)
        {
            if (m_ClipTable == null || name == null)
            {
                return null;
            }
            foreach (AnimatorClipData clip in m_ClipTable)
            {
                if (clip != null && clip.name == name)
                {
                    return clip;
                }
            }
            return null;
        }

        private Dictionary<string, LayerState> Layers
        {
            get { return _layers ?? (_layers = new Dictionary<string, LayerState>()); }
        }

        private Dictionary<int, float> Params_Floats
        {
            get { return _floats ?? (_floats = new Dictionary<int, float>()); }
        }

        private Dictionary<int, int> Params_Ints
        {
            get { return _ints ?? (_ints = new Dictionary<int, int>()); }
        }

        private Dictionary<int, bool> Params_Bools
        {
            get { return _bools ?? (_bools = new Dictionary<int, bool>()); }
        }

        private HashSet<int> Params_Triggers
        {
            get { return _triggers ?? (_triggers = new HashSet<int>()); }
        }

        private class LayerState
        {
            public string layer;
            public string stateName;
            public AnimatorClipData clip;
            public float time;
            public float firedUpTo;
        }
    }

    /// <summary>One clip of a stand-in Animator, as the view describes it.</summary>
    [Serializable]
    internal class AnimatorClipData
    {
        public string name;
        public string layer;
        public string whenParameter;
        public string whenValue;
        public float length;
        public bool loop;
        public List<AnimatorClipEvent> events = new List<AnimatorClipEvent>();

        internal static AnimatorClipData Read(string name, JsonElement element)
        {
            AnimatorClipData clip = new AnimatorClipData();
            clip.name = name;
            JsonElement value;
            if (element.ValueKind != JsonValueKind.Object)
            {
                return clip;
            }
            if (element.TryGetProperty("loop", out value) && (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False))
            {
                clip.loop = value.GetBoolean();
            }
            if (element.TryGetProperty("layer", out value) && value.ValueKind == JsonValueKind.String)
            {
                clip.layer = value.GetString();
            }
            if (element.TryGetProperty("when", out value) && value.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty condition in value.EnumerateObject())
                {
                    clip.whenParameter = condition.Name;
                    clip.whenValue = condition.Value.ValueKind == JsonValueKind.True ? "true"
                        : condition.Value.ValueKind == JsonValueKind.False ? "false"
                        : condition.Value.GetRawText();
                }
            }
            float lastEvent = 0f;
            if (element.TryGetProperty("events", out value) && value.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in value.EnumerateArray())
                {
                    AnimatorClipEvent clipEvent = AnimatorClipEvent.Read(item);
                    clip.events.Add(clipEvent);
                    lastEvent = Math.Max(lastEvent, clipEvent.time);
                }
            }
            clip.events.Sort((a, b) => a.time.CompareTo(b.time));
            clip.length = element.TryGetProperty("length", out value) && value.ValueKind == JsonValueKind.Number
                ? value.GetSingle()
                : lastEvent;
            return clip;
        }
    }

    /// <summary>One event of a stand-in clip: a method call ("function") or a field assignment ("set").</summary>
    [Serializable]
    internal class AnimatorClipEvent
    {
        public float time;
        public string function;
        public string set;
        public string activate;
        public string argKind;
        public string argValue;

        internal static AnimatorClipEvent Read(JsonElement element)
        {
            AnimatorClipEvent clipEvent = new AnimatorClipEvent();
            JsonElement value;
            if (element.TryGetProperty("time", out value) && value.ValueKind == JsonValueKind.Number)
            {
                clipEvent.time = value.GetSingle();
            }
            if (element.TryGetProperty("function", out value) && value.ValueKind == JsonValueKind.String)
            {
                clipEvent.function = value.GetString();
            }
            if (element.TryGetProperty("set", out value) && value.ValueKind == JsonValueKind.String)
            {
                clipEvent.set = value.GetString();
            }
            if (element.TryGetProperty("activate", out value) && value.ValueKind == JsonValueKind.String)
            {
                clipEvent.activate = value.GetString();
            }
            foreach (string kind in new[] { "int", "float", "string", "value" })
            {
                if (element.TryGetProperty(kind, out value))
                {
                    clipEvent.argKind = value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False ? "bool" : kind;
                    clipEvent.argValue = value.ValueKind == JsonValueKind.String
                        ? value.GetString()
                        : value.ValueKind == JsonValueKind.True ? "true"
                        : value.ValueKind == JsonValueKind.False ? "false"
                        : value.GetRawText();
                    break;
                }
            }
            return clipEvent;
        }
    }
}
