// Stand-in for UnityEngine animation: the Animator keeps its parameters; no state machine runs, no clip is evaluated.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
    }

    // No clip plays, so a state has no length and no tag.
    public struct AnimatorStateInfo
    {
        public float length => 0f;
        public bool IsTag(string tag) => false;
    }

    public struct AnimatorTransitionInfo
    {
        public bool IsUserName(string name) => false;
    }

    public class Animator : Behaviour
    {
        // A list of engine objects, so that Instantiate gives the clone its own copy.
        private List<Parameter> m_Parameters = new List<Parameter>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public bool isInitialized => enabled && gameObject != null && gameObject.activeInHierarchy;

        public void SetFloat(string name, float value) => Find(name, true).value = value;
        public float GetFloat(string name) => Find(name, false)?.value ?? 0f;
        public void SetBool(string name, bool value) => SetFloat(name, value ? 1f : 0f);
        public bool GetBool(string name) => GetFloat(name) != 0f;

        // A trigger stays set until reset: no transition consumes it here.
        public void SetTrigger(string name) => SetBool(name, true);
        public void ResetTrigger(string name) => SetBool(name, false);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default(AnimatorStateInfo);
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default(AnimatorTransitionInfo);

        private Parameter Find(string name, bool add)
        {
            foreach (Parameter p in m_Parameters)
            {
                if (p.name == name)
                    return p;
            }
            if (!add)
                return null;
            var n = new Parameter { name = name };
            m_Parameters.Add(n);
            return n;
        }

        private class Parameter
        {
            public string name;
            public float value;
        }
    }

    // Called by an animator state machine; none runs here.
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // Legacy animation component.
    public sealed class Animation : Behaviour
    {
        public bool Play() => false;
    }
}
