// Stand-in for the Unity engine's animation: Animator (keeps parameters, triggers, layer weights
// and the state last played; no state machine), AnimatorStateInfo, AnimatorClipInfo,
// RuntimeAnimatorController, the legacy Animation component and AnimationClip.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Read-only in Unity; the host may set it here.</summary>
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>Read-only in Unity; the host may set it here. A played state's clip is the one
        /// named like the state.</summary>
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string shortName, fullPath;

        public bool IsName(string name) { return name != null && (name == shortName || name == fullPath); }
        public int nameHash { get { return Animator.StringToHash(fullPath ?? ""); } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip clipValue;
        public AnimationClip clip { get { return clipValue; } }
    }

    public class Animator : Behaviour
    {
        sealed class State { public string shortName, fullPath; public AnimationClip clip; }

        RuntimeAnimatorController controller;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        Dictionary<int, State> states = new Dictionary<int, State>();

        /// <summary>Every trigger set, in order (the stand-in's own record, for the host to read).</summary>
        public List<string> Triggers { get; private set; } = new List<string>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        /// <summary>Setting a controller starts the animator afresh, as Unity does.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; ClearState(); }
        }

        internal override void ResetEngineState(GameObject go)
        {
            base.ResetEngineState(go);
            ClearState();
            Triggers = new List<string>();
        }

        void ClearState()
        {
            bools = new Dictionary<string, bool>();
            layerWeights = new Dictionary<int, float>();
            states = new Dictionary<int, State>();
        }

        public void SetTrigger(string name) { bools[name] = true; Triggers.Add(name); }
        // Unity only warns of a parameter it does not have, a null name included.
        public void ResetTrigger(string name) { if (name != null) bools[name] = false; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex)
        {
            return layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f;
        }

        /// <summary>Makes the state current on the layer ("Name" or "Layer.Name"; -1 is layer 0).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int index = layer < 0 ? 0 : layer;
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            AnimationClip clip = controller?.animationClips?.FirstOrDefault(c => c != null && c.name == shortName)
                                 ?? new AnimationClip { name = shortName };
            states[index] = new State
            {
                shortName = shortName,
                fullPath = dot >= 0 ? stateName : (index == 0 ? "Base Layer" : "Layer " + index) + "." + stateName,
                clip = clip,
            };
        }

        /// <summary>Obsolete in Unity 5; the stand-in does nothing.</summary>
        public void Stop() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return states.TryGetValue(layerIndex, out State s) ? new AnimatorStateInfo { shortName = s.shortName, fullPath = s.fullPath } : new AnimatorStateInfo();
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return states.TryGetValue(layerIndex, out State s) ? new[] { new AnimatorClipInfo { clipValue = s.clip } } : new AnimatorClipInfo[0];
        }

        /// <summary>Unity's hash of a state or parameter name (CRC-32 of the text).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }

    /// <summary>The legacy Animation component: plays its clip for the clip's length.</summary>
    public class Animation : Behaviour
    {
        AnimationClip playing;
        float playStart;

        public AnimationClip clip { get; set; }

        internal override void ResetEngineState(GameObject go) { base.ResetEngineState(go); playing = null; }

        public bool Play()
        {
            if (clip == null) return false;
            playing = clip;
            playStart = Time.time;
            return true;
        }

        public bool isPlaying { get { return playing != null && Runs && Time.time - playStart < playing.length; } }
    }
}
