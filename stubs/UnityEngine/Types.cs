// Stand-in for Unity's engine: values, components and named placeholder assets (no art, no sound
// device: a sound that plays writes a line naming its clip).
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator *(float d, Vector3 a) => a * d;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public struct Color
    {
        /// <summary>
        /// Gives a default Color with no fields here, unlike Unity, where red is (1, 0, 0, 1).
        /// </summary>
        public static Color red => new Color();
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal int frame;
        internal float resume;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;
        public float nearClipPlane = 0.3f;

        public static Camera main => Array.Find(Object.FindObjectsOfType<Camera>(), c => c.tag == "MainCamera");

        /// <summary>
        /// Returns the position unchanged, unlike Unity, which maps screen coordinates through the
        /// camera into world space.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        Vector3 force;

        /// <summary>
        /// Only adds the force to a private total, unlike Unity, which pushes the body with the
        /// force in the body's local space.
        /// </summary>
        public void AddRelativeForce(Vector3 force)
        {
            this.force += force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider;

        public Collision(Collider collider)
        {
            this.collider = collider;
        }
    }

    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;

        internal override void OnEnabled()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip && enabled && gameObject.activeInHierarchy)
            {
                Console.WriteLine("sound: " + clip.name);
            }
        }
    }
}
