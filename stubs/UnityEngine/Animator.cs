// Stand-in for Unity (UnityEngine): Animator parameters and layer states, and the controller asset
// (its state machine is described by the host through SetEntryState/AddTriggerState, as a scene file would hold it).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftFoot,
        RightFoot,
        LeftHand,
        RightHand
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public float normalizedTime { get; internal set; }

        public bool IsName(string name) { return state != null && (name == state || name.EndsWith("." + state)); }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<int, string> entry = new Dictionary<int, string>();
        internal readonly Dictionary<string, (int layer, string state, float length, string next)> triggers = new Dictionary<string, (int, string, float, string)>();

        // The state a layer is in when the controller starts (played as a 1 s loop).
        public void SetEntryState(int layer, string state) { entry[layer] = state; }

        // Setting `trigger` plays `state` on `layer` for `length` seconds, then goes to `next`.
        public void AddTriggerState(string trigger, int layer, string state, float length, string next) { triggers[trigger] = (layer, state, length, next); }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> all = new List<Animator>();
        RuntimeAnimatorController controller;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<int, (string state, float time, float length, string next)> layers = new Dictionary<int, (string, float, float, string)>();
        readonly Vector3[] ikPosition = new Vector3[4];
        readonly Quaternion[] ikRotation = new Quaternion[4];
        readonly float[] ikPositionWeight = new float[4];
        readonly float[] ikRotationWeight = new float[4];

        static Animator() { Engine.FrameUpdate += UpdateAll; }

        public Animator() { all.Add(this); }

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// Always zero in this stub, unlike Unity, where it holds the root motion of the last
        /// evaluated frame, so scripts that read it in OnAnimatorMove see no movement.
        /// </summary>
        public Vector3 deltaPosition { get { return Vector3.zero; } }

        // A new controller starts from its entry states with its parameters at their defaults.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                floats.Clear();
                ints.Clear();
                bools.Clear();
                layers.Clear();
            }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetTrigger(string name) { bools[name] = true; }

        /// <summary>
        /// IK goals and weights are only stored here and no pose is solved, unlike Unity, which
        /// moves the limbs toward them during the IK pass.
        /// </summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPosition[(int)goal] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRotation[(int)goal] = goalRotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPositionWeight[(int)goal] = value; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ikRotationWeight[(int)goal] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Layer(layerIndex);
            return new AnimatorStateInfo { state = s.state, normalizedTime = s.time / s.length };
        }

        (string state, float time, float length, string next) Layer(int index)
        {
            if (!layers.TryGetValue(index, out var s))
            {
                string entry = null;
                controller?.entry.TryGetValue(index, out entry);
                layers[index] = s = (controller == null ? null : entry, 0f, 1f, null);
            }
            return s;
        }

        // After the Update messages, as Unity's animation pass: time runs, a set trigger is consumed by its state,
        // then OnAnimatorMove and OnAnimatorIK go to the scripts on this object.
        void Tick(float dt)
        {
            foreach (int index in new List<int>(controller.entry.Keys))
            {
                Layer(index);
            }
            foreach (int index in new List<int>(layers.Keys))
            {
                var s = layers[index];
                s.time += dt * speed;
                layers[index] = s.next != null && s.time >= s.length ? (s.next, 0f, 1f, null) : s;
            }
            foreach (var move in controller.triggers)
            {
                if (GetBool(move.Key))
                {
                    bools[move.Key] = false;
                    layers[move.Value.layer] = (move.Value.state, 0f, move.Value.length, move.Value.next);
                }
            }
            SendMessage("OnAnimatorMove", SendMessageOptions.DontRequireReceiver);
            // Sent once per tick with layer index 0 whatever the layers' settings, unlike Unity,
            // which calls OnAnimatorIK only for layers with IK Pass enabled and passes each such
            // layer's index.
            SendMessage("OnAnimatorIK", 0, SendMessageOptions.DontRequireReceiver);
        }

        static void UpdateAll()
        {
            all.RemoveAll(a => a == null);
            foreach (Animator a in all.ToArray())
            {
                if (a != null && a.controller != null && a.isActiveAndEnabled && a.gameObject.InScene)
                {
                    a.Tick(Time.deltaTime);
                }
            }
        }
    }
}
