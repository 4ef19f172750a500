// Stand-in for the Unity engine and its Standard Assets (not their code): the components that the
// game's scripts call. No gravity, collisions, rendering or sound: forces move bodies, and the rest
// keeps the values that the scripts set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Forces change velocity and angular velocity (mass 1, no drag); each physics step moves
    /// and turns the body by them. A kinematic body takes none.</summary>
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * Time.deltaTime; }
        public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque * Time.deltaTime; }

        internal void Step(float deltaTime)
        {
            if (isKinematic) return;
            transform.position += velocity * deltaTime;
            float turn = angularVelocity.magnitude;
            if (turn > 0)
                transform.rotation = Quaternion.AngleAxis(turn * deltaTime * 180 / System.MathF.PI, angularVelocity * (1 / turn)) * transform.rotation;
        }
    }

    public class Collider : Component { }

    public class Collision { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;

        public void Play() { }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> parameters;

        public void SetInteger(string id, int value) { SetFloat(id, value); }
        public void SetFloat(string id, float value) { (parameters ??= new Dictionary<string, float>())[id] = value; }
        public int GetInteger(string id) { return (int)GetFloat(id); }
        public float GetFloat(string id) { return parameters != null && parameters.TryGetValue(id, out float v) ? v : 0; }
    }

    public class Animation : Behaviour
    {
        string playing;

        public void CrossFade(string animation) { playing = animation; }
        public bool IsPlaying(string animation) { return playing == animation; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Scene.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    /// <summary>Nothing is culled.</summary>
    public class Renderer : Component
    {
        public bool isVisible { get { return gameObject.activeInHierarchy; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string id, float value) { floats[id] = value; }
        public float GetFloat(string id) { return floats.TryGetValue(id, out float v) ? v : 0; }
    }

    public class Sprite : Object { }

    /// <summary>Nothing pauses a system here: it plays or is stopped.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get { return false; } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>The host's part feeds the player's input with SetAxis.</summary>
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : UnityEngine.MonoBehaviour
    {
        public bool m_UseHeadBob = true;
    }
}
