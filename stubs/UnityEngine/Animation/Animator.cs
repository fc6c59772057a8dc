// Stand-in for UnityEngine.Animator: runs the controller it is given (m_Controller), each frame after the scripts' Update (the player
// loop's PreLateUpdate.DirectorUpdateAnimationBegin): each layer enters its first state, plays the state's blank clip for its length,
// fires the clip's events as their times pass, and takes the first transition whose conditions hold (a trigger is
// consumed by it) and whose exit time is reached, at once (no blending); the states' behaviours, its own copies of the controller's, get
// their enter, update and exit calls. Parameters are kept by StringToHash id, those the controller lacks too. Nothing is posed, so the
// root stays at the transform. With no controller a played state is only recorded.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.Animations;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private sealed class LayerRun
        {
            public AnimatorLayerData Data;
            public StateMachineBehaviour[][] Behaviours;
            public int State = -1;
            public float Time;
            public int Pending = -1;
            public float PendingTime;
        }

        private static readonly List<Animator> s_Animators = new List<Animator>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_EventMethods = new Dictionary<(Type, string), MethodInfo>();
        private static uint[] s_CrcTable;

        [SerializeField]
        private RuntimeAnimatorController m_Controller;
        [NonSerialized]
        private readonly Dictionary<int, AnimatorControllerParameter> m_Parameters = new Dictionary<int, AnimatorControllerParameter>();
        [NonSerialized]
        private readonly Dictionary<int, float> m_Values = new Dictionary<int, float>();
        [NonSerialized]
        private readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();
        [NonSerialized]
        private LayerRun[] m_Layers;
        [NonSerialized]
        private bool m_WasActive;

        public Animator()
        {
            s_Animators.Add(this);
        }

        public float speed { get; set; } = 1f;
        public bool fireEvents { get; set; } = true;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => runtimeAnimatorController != null && isActiveAndEnabled;
        /// <summary>
        /// velocity, deltaPosition and deltaRotation stay at rest whatever plays, where Unity
        /// reports the root motion of its last evaluation.
        /// </summary>
        public Vector3 velocity => Vector3.zero;
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        public Vector3 rootPosition => transform.position;
        public Quaternion rootRotation => transform.rotation;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                m_Controller = value;
                m_Layers = null;
                m_Values.Clear();
                m_States.Clear();
            }
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                // The array also holds parameters that were only ever set by script, while Unity's
                // lists just the controller's own.
                Bind();
                return new List<AnimatorControllerParameter>(m_Parameters.Values).ToArray();
            }
        }

        public static int StringToHash(string name)
        {
            if (s_CrcTable == null)
            {
                var table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[i] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)~crc;
        }

        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public void SetBool(int id, bool value) => Set(id, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Get(id) != 0f;
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 1f);
        public void SetTrigger(int id) => Set(id, AnimatorControllerParameterType.Trigger, 1f);
        public void ResetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 0f);
        public void ResetTrigger(int id) => Set(id, AnimatorControllerParameterType.Trigger, 0f);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public void SetFloat(int id, float value) => Set(id, AnimatorControllerParameterType.Float, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Get(id);
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public void SetInteger(int id, int value) => Set(id, AnimatorControllerParameterType.Int, value);
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => (int)Get(id);

        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = Get(id);
            float t = dampTime > 0f ? 1f - Mathf.Exp(-deltaTime / dampTime) : 1f;
            SetFloat(id, current + (value - current) * t);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);

        // The state starts at the next update, as the transitions' states do.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            Bind();
            if (m_Layers.Length == 0)
            {
                m_States[layer < 0 ? 0 : layer] = new AnimatorStateInfo(stateNameHash, normalizedTime);
                return;
            }
            for (int i = 0; i < m_Layers.Length; i++)
            {
                int state = layer < 0 || layer == i ? FindState(m_Layers[i].Data, stateNameHash) : -1;
                if (state >= 0)
                {
                    m_Layers[i].Pending = state;
                    // Negative infinity, Unity's default for this argument, is taken here as the
                    // state's start.
                    m_Layers[i].PendingTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
                    return;
                }
            }
            Debug.LogWarning($"Animator.GotoState: State could not be found ({stateNameHash}) on {name}");
        }

        /// <summary>
        /// The transition duration is dropped and the state is switched to as Play does, where
        /// Unity blends into it over that duration.
        /// </summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f)
        {
            Play(stateHashName, layer, normalizedTimeOffset);
        }

        /// <summary>
        /// Both overloads drop the duration and go to the state at once, from its start, in the
        /// first layer that has it.
        /// </summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Play(stateName);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration) => Play(stateHashName);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Bind();
            if (layerIndex < m_Layers.Length)
            {
                LayerRun run = m_Layers[layerIndex];
                return Info(run, run.State >= 0 ? run.State : run.Data.m_States.Length > 0 ? 0 : -1);
            }
            return m_States.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : default;
        }

        /// <summary>
        /// Always empty, since no transition here lasts beyond the update it is taken in, while
        /// Unity reports the state being blended into.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            Bind();
            if (layerIndex >= m_Layers.Length || m_Layers[layerIndex].State < 0)
            {
                return new AnimatorClipInfo[0];
            }
            AnimationClip clip = m_Layers[layerIndex].Data.m_States[m_Layers[layerIndex].State].m_Motion;
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip) };
        }

        // A transition takes no time here.
        public bool IsInTransition(int layerIndex) => false;

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            Bind();
            var found = new List<T>();
            foreach (LayerRun run in m_Layers)
            {
                foreach (StateMachineBehaviour[] behaviours in run.Behaviours)
                {
                    foreach (StateMachineBehaviour behaviour in behaviours)
                    {
                        if (behaviour is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Always null here, while Unity returns the bone's transform for a humanoid avatar.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
        public TransformStreamHandle BindStreamTransform(Transform transform) => new TransformStreamHandle(transform);

        public void Update(float deltaTime)
        {
            Bind();
            for (int i = 0; i < m_Layers.Length; i++)
            {
                Step(m_Layers[i], i, deltaTime * speed);
            }
        }

        /// <summary>
        /// Does nothing here, while Unity leaves the animator's recorder playback mode.
        /// </summary>
        public void StopPlayback()
        {
        }

        // The player loop's animation update: every active and enabled animator of the scenes, by its update mode's time. One that was
        // disabled since starts again from its default states and parameters, unless it keeps them.
        internal static void UpdateAnimators()
        {
            s_Animators.RemoveAll(a => a.m_Destroyed);
            foreach (Animator animator in s_Animators.ToArray())
            {
                bool active = animator.isActiveAndEnabled && !animator.m_Destroyed;
                if (!active && animator.m_WasActive && !animator.keepAnimatorControllerStateOnDisable)
                {
                    animator.Rewind();
                }
                animator.m_WasActive = active;
                if (active && animator.m_Controller != null)
                {
                    // AnimatePhysics runs like Normal here, in the frame update with the scaled
                    // delta time, whereas Unity steps such animators in the physics loop.
                    animator.Update(animator.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
        }

        private void Rewind()
        {
            foreach (LayerRun run in m_Layers ?? new LayerRun[0])
            {
                run.State = -1;
                run.Pending = -1;
            }
            m_Values.Clear();
        }

        // The controller's layers and parameters, and the animator's own copies of its states' behaviours.
        private void Bind()
        {
            if (m_Layers != null)
            {
                return;
            }
            if (m_Controller == null)
            {
                m_Layers = new LayerRun[0];
                return;
            }
            foreach (AnimatorControllerParameter parameter in m_Controller.m_Parameters)
            {
                int id = StringToHash(parameter.m_Name);
                parameter.nameHash = id;
                m_Parameters[id] = parameter;
            }
            m_Layers = new LayerRun[m_Controller.m_Layers.Length];
            for (int i = 0; i < m_Layers.Length; i++)
            {
                AnimatorLayerData data = m_Controller.m_Layers[i];
                var run = new LayerRun { Data = data, Behaviours = new StateMachineBehaviour[data.m_States.Length][] };
                for (int s = 0; s < data.m_States.Length; s++)
                {
                    StateMachineBehaviour[] templates = data.m_States[s].m_StateMachineBehaviours;
                    run.Behaviours[s] = new StateMachineBehaviour[templates.Length];
                    for (int b = 0; b < templates.Length; b++)
                    {
                        run.Behaviours[s][b] = (StateMachineBehaviour)ObjectCloner.Instantiate(templates[b], null, false, null, null);
                    }
                }
                m_Layers[i] = run;
            }
        }

        private void Step(LayerRun run, int layer, float deltaTime)
        {
            if (run.Data.m_States.Length == 0)
            {
                return;
            }
            if (run.Pending >= 0)
            {
                int pending = run.Pending;
                run.Pending = -1;
                Enter(run, layer, pending, run.PendingTime);
                return;
            }
            if (run.State < 0)
            {
                // Unity starts a layer in its state machine's default state, which need not be the
                // first one listed.
                Enter(run, layer, 0, 0f);
                return;
            }
            AnimatorStateData state = run.Data.m_States[run.State];
            float previous = run.Time;
            run.Time += deltaTime;
            FireEvents(state, previous, run.Time, false);
            AnimatorTransitionData transition = FindTransition(run);
            if (transition != null)
            {
                Enter(run, layer, FindState(run.Data, StringToHash(transition.m_DestinationState)), 0f);
                return;
            }
            AnimatorStateInfo info = Info(run, run.State);
            foreach (StateMachineBehaviour behaviour in run.Behaviours[run.State])
            {
                Call(() => behaviour.OnStateUpdate(this, info, layer));
                Call(() => behaviour.OnStateUpdate(this, info, layer, default(AnimatorControllerPlayable)));
            }
        }

        private void Enter(LayerRun run, int layer, int state, float normalizedTime)
        {
            if (state < 0)
            {
                return;
            }
            if (run.State >= 0)
            {
                AnimatorStateInfo left = Info(run, run.State);
                foreach (StateMachineBehaviour behaviour in run.Behaviours[run.State])
                {
                    Call(() => behaviour.OnStateExit(this, left, layer));
                    Call(() => behaviour.OnStateExit(this, left, layer, default(AnimatorControllerPlayable)));
                }
            }
            run.State = state;
            run.Time = normalizedTime * Length(run.Data.m_States[state]);
            AnimatorStateInfo info = Info(run, state);
            foreach (StateMachineBehaviour behaviour in run.Behaviours[state])
            {
                Call(() => behaviour.OnStateEnter(this, info, layer));
            }
            FireEvents(run.Data.m_States[state], run.Time, run.Time, true);
        }

        private AnimatorTransitionData FindTransition(LayerRun run)
        {
            AnimatorStateData state = run.Data.m_States[run.State];
            float normalizedTime = run.Time / Length(state);
            foreach (AnimatorTransitionData transition in state.m_Transitions)
            {
                if (transition.m_HasExitTime && normalizedTime < transition.m_ExitTime || !transition.m_HasExitTime && transition.m_Conditions.Length == 0
                    || !Array.TrueForAll(transition.m_Conditions, Holds))
                {
                    continue;
                }
                foreach (AnimatorConditionData condition in transition.m_Conditions)
                {
                    int id = StringToHash(condition.m_Parameter);
                    if (m_Parameters.TryGetValue(id, out AnimatorControllerParameter parameter) && parameter.type == AnimatorControllerParameterType.Trigger)
                    {
                        m_Values[id] = 0f;
                    }
                }
                return transition;
            }
            return null;
        }

        private bool Holds(AnimatorConditionData condition)
        {
            float value = GetFloat(condition.m_Parameter);
            switch (condition.m_Mode)
            {
                case AnimatorConditionMode.If:
                    return value != 0f;
                case AnimatorConditionMode.IfNot:
                    return value == 0f;
                case AnimatorConditionMode.Greater:
                    return value > condition.m_Threshold;
                case AnimatorConditionMode.Less:
                    return value < condition.m_Threshold;
                case AnimatorConditionMode.Equals:
                    return value == condition.m_Threshold;
                default:
                    return value != condition.m_Threshold;
            }
        }

        // The clip's events whose times the state's time passed, from (or, entering, at) the start; a looping clip's on each round.
        private void FireEvents(AnimatorStateData state, float from, float to, bool entering)
        {
            AnimationClip clip = state.m_Motion;
            if (clip == null || !fireEvents)
            {
                return;
            }
            float length = Length(state);
            foreach (AnimationEvent animationEvent in clip.events)
            {
                for (int round = clip.isLooping ? Mathf.Max(0, Mathf.FloorToInt(from / length)) : 0; ; round++)
                {
                    float time = round * length + animationEvent.time;
                    if (time > to || !clip.isLooping && round > 0)
                    {
                        break;
                    }
                    if (time > from || entering && time >= from)
                    {
                        SendEvent(state, animationEvent);
                    }
                }
            }
        }

        private void SendEvent(AnimatorStateData state, AnimationEvent animationEvent)
        {
            bool received = false;
            foreach (Component component in gameObject.m_Components.ToArray())
            {
                if (!(component is MonoBehaviour behaviour) || !behaviour.m_Awoken || behaviour.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method = EventMethod(behaviour.GetType(), animationEvent.functionName);
                if (method == null)
                {
                    continue;
                }
                received = true;
                ParameterInfo[] parameters = method.GetParameters();
                object[] arguments = parameters.Length == 0 ? null : new[] { Argument(parameters[0].ParameterType, animationEvent) };
                Call(() => method.Invoke(behaviour, arguments));
            }
            if (!received)
            {
                Debug.LogError($"AnimationEvent '{animationEvent.functionName}' of the state '{state.m_Name}' has no receiver on {name}.");
            }
        }

        private static MethodInfo EventMethod(Type type, string name)
        {
            if (s_EventMethods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1)
                    {
                        found = method;
                        break;
                    }
                }
            }
            return s_EventMethods[(type, name)] = found;
        }

        private static object Argument(Type type, AnimationEvent animationEvent)
        {
            if (type == typeof(AnimationEvent))
            {
                return animationEvent;
            }
            if (type == typeof(string))
            {
                return animationEvent.stringParameter;
            }
            if (type == typeof(float))
            {
                return animationEvent.floatParameter;
            }
            if (type == typeof(bool))
            {
                return animationEvent.intParameter != 0;
            }
            return type.IsEnum ? Enum.ToObject(type, animationEvent.intParameter) : animationEvent.intParameter;
        }

        private static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private AnimatorStateInfo Info(LayerRun run, int state)
        {
            if (state < 0)
            {
                return default;
            }
            AnimatorStateData data = run.Data.m_States[state];
            float length = Length(data);
            float time = run.State == state ? run.Time : 0f;
            return new AnimatorStateInfo(StringToHash(run.Data.m_Name + "." + data.m_Name), StringToHash(data.m_Name), StringToHash(data.m_Tag), time / length, length, data.m_Motion != null && data.m_Motion.isLooping);
        }

        private static float Length(AnimatorStateData state) => state.m_Motion != null && state.m_Motion.length > 0f ? state.m_Motion.length : 1f;

        private static int FindState(AnimatorLayerData layer, int hash)
        {
            for (int i = 0; i < layer.m_States.Length; i++)
            {
                string name = layer.m_States[i].m_Name;
                if (StringToHash(name) == hash || StringToHash(layer.m_Name + "." + name) == hash)
                {
                    return i;
                }
            }
            return -1;
        }

        private void Set(string name, AnimatorControllerParameterType type, float value)
        {
            int id = StringToHash(name);
            Set(id, type, value);
            m_Parameters[id].name = name;
        }

        /// <summary>
        /// A parameter the controller lacks is created here with this setter's type and keeps its
        /// value, where Unity only warns that it does not exist.
        /// </summary>
        private void Set(int id, AnimatorControllerParameterType type, float value)
        {
            Bind();
            m_Values[id] = value;
            if (!m_Parameters.ContainsKey(id))
            {
                m_Parameters.Add(id, new AnimatorControllerParameter { nameHash = id, type = type });
            }
        }

        private float Get(int id) => m_Values.TryGetValue(id, out float value) ? value : 0f;
    }
}
