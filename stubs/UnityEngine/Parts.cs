// A plain stand-in for the Unity engine, not Unity: input, time, animation, sound, particles, gizmos,
// UI and navigation as the game's scripts use them. Sounds, particles and gizmos print a line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps per-frame input, game time and simple animator, agent and effect state that the host
    /// drives step by step. GetKeyDown compares the held keys with the set copied by EndFrame.
    /// ParticleSystem reads the microsecond clock that Time keeps. NavMeshAgent moves only through
    /// Move, after NavMeshSurface.BuildNavMesh has run.
    /// </summary>
    public enum KeyCode { A, D, E, F, S, W, Space, Escape, Mouse0, Mouse1 }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    /// <summary>Reads the state that the host sets for each frame with SetFrame.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static float mouseX, mouseY;

        public static void SetFrame(float mouseXDelta, float mouseYDelta, IEnumerable<KeyCode> keys)
        {
            held = new HashSet<KeyCode>(keys);
            mouseX = mouseXDelta;
            mouseY = mouseYDelta;
        }

        internal static void EndFrame() => before = new HashSet<KeyCode>(held);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0f;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time => micros / 1e6f;

        // Counted in whole microseconds, so that timers fire alike however long the game has run.
        internal static long micros;
        internal static long Micros(float seconds) => (long)Math.Round(seconds * 1e6);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum AvatarIKGoal { LeftHand, RightHand }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        /// <summary>behaviours[i] sits on the state states[i]; a bool parameter turning true enters the state of its name.</summary>
        public string[] states = new string[0];
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        readonly Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>(), ikRotationWeights = new Dictionary<AvatarIKGoal, float>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        /// <summary>
        /// The state is entered at once, inside SetBool, when the bool goes from false to true and
        /// a state bears its name. Unity instead moves between states through the controller's
        /// transitions during its own update.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bool entering = value && !GetBool(name);
            bools[name] = value;
            for (int i = 0; entering && i < states.Length; i++)
                if (states[i] == name)
                    behaviours[i].OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRotations[goal] = goalRotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPositionWeights[goal] = value;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikRotationWeights[goal] = value;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPositions.GetValueOrDefault(goal);
        public float GetIKPositionWeight(AvatarIKGoal goal) => ikPositionWeights.GetValueOrDefault(goal);
        public float GetIKRotationWeight(AvatarIKGoal goal) => ikRotationWeights.GetValueOrDefault(goal);
    }

    /// <summary>A clip is its name.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (!mute)
                Debug.Log($"Sound: {clip?.name} from {name} at volume {volumeScale:0.00}");
        }
    }

    /// <summary>Plays for 5 s of game time.</summary>
    public class ParticleSystem : Component
    {
        long started = long.MinValue / 2;
        public bool isPlaying => Time.micros < started + Time.Micros(5f);

        public void Play()
        {
            started = Time.micros;
            Debug.Log("Particles: " + name);
        }
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix;

        public static void DrawWireCube(Vector3 center, Vector3 size) =>
            Debug.Log($"Gizmo: wire cube at {matrix.MultiplyPoint(center)} of size {Vector3.Scale(size, matrix.scale)}");
    }

    /// <summary>Batching is a renderer's business: it does nothing here.</summary>
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshSurface : Behaviour
    {
        internal static bool baked;

        public void BuildNavMesh() => baked = true;
    }

    /// <summary>Walks straight toward its destination once a NavMesh is baked; no pathfinding.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3 target;

        /// <summary>
        /// This is always false here. Unity reports true while it is still computing a path for a
        /// new destination.
        /// </summary>
        public bool pathPending => false;
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }
        public float remainingDistance => hasPath ? Flat(target - transform.position).magnitude : 0f;

        public Vector3 destination
        {
            get => target;
            set
            {
                target = value;
                hasPath = true;
            }
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        internal void Move(float dt)
        {
            velocity = Vector3.zero;
            float distance = remainingDistance;
            if (!enabled || !NavMeshSurface.baked || !hasPath || distance <= stoppingDistance || dt <= 0f)
                return;
            var direction = Flat(target - transform.position) / distance;
            velocity = direction * speed;
            transform.position += direction * Math.Min(speed * dt, distance);
        }
    }
}
