// Stand-in for the Unity engine: camera, audio, animator, particles, renderers, 2D colliders and the
// assets they use. Nothing is drawn or heard; device-like calls write one line to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
        public float length;
        /// <summary>The event method called on the Animator's object when the clip has played.</summary>
        public string functionName;
    }

    /// <summary>A default clip played when the Animator becomes active, and a clip for each trigger.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip defaultClip;
        public Dictionary<string, AnimationClip> triggers = new Dictionary<string, AnimationClip>();
    }

    /// <summary>An orthographic camera on a screen of Screen.width by Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// Unlike Unity, which also handles perspective and rotated cameras, this stub always maps
        /// points as an unrotated orthographic camera, whatever orthographic says.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / HalfWidth * Screen.width / 2 + Screen.width / 2,
                (p.y - c.y) / orthographicSize * Screen.height / 2 + Screen.height / 2, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth,
                c.y + (p.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize, c.z + p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        bool playing;

        /// <summary>
        /// This stays true until Stop in this stub, while Unity clears it once a clip that does not
        /// loop has finished.
        /// </summary>
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// This stub only prints the clip's name, while Unity creates a temporary object whose
        /// AudioSource plays the clip and is then destroyed.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
            Console.WriteLine("[sound] " + (clip ? clip.name : "(none)"));
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        /// <summary>
        /// This stays true until Stop in this stub, while Unity reports a non-looping system as
        /// stopped once it has finished.
        /// </summary>
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    /// <summary>
    /// Plays the controller's clips: the default clip on becoming active, a trigger's clip on
    /// SetTrigger; when a clip's length has passed its event method is called on the object.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        AnimationClip playing;
        float played;

        internal override void Enabled()
        {
            Play(runtimeAnimatorController == null ? null : runtimeAnimatorController.defaultClip);
        }

        void Play(AnimationClip clip)
        {
            playing = clip;
            played = 0;
        }

        public void SetTrigger(string name)
        {
            AnimationClip clip;
            if (isActiveAndEnabled && runtimeAnimatorController != null && runtimeAnimatorController.triggers.TryGetValue(name, out clip))
            {
                Play(clip);
            }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(name, out v) ? v : 0;
        }

        internal void Tick(float deltaTime)
        {
            if (playing == null)
            {
                return;
            }
            played += deltaTime;
            if (played >= playing.length)
            {
                AnimationClip done = playing;
                playing = null;
                if (!string.IsNullOrEmpty(done.functionName))
                {
                    foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
                    {
                        Engine.Send(b, done.functionName);
                    }
                }
            }
        }
    }

    /// <summary>A trigger shape; overlapping active colliders send the trigger messages every fixed step.</summary>
    public abstract class Collider2D : Behaviour
    {
        /// <summary>
        /// This defaults to true in this stub, while a new Unity collider is not a trigger.
        /// </summary>
        public bool isTrigger = true;

        internal abstract Vector3[] Corners();

        internal Vector3 Center { get { return transform.position; } }

        internal virtual bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D)
            {
                return other.Overlaps(this);
            }
            Vector3[] a = Corners(), b = other.Corners();
            return !Separated(a, b) && !Separated(b, a);
        }

        /// <summary>True when one edge normal of the first box separates the two boxes.</summary>
        static bool Separated(Vector3[] a, Vector3[] b)
        {
            for (int i = 0; i < 4; i++)
            {
                Vector3 edge = a[(i + 1) % 4] - a[i];
                Vector3 axis = new Vector3(-edge.y, edge.x, 0);
                float aMin = a.Min(p => Vector3.Dot(p, axis)), aMax = a.Max(p => Vector3.Dot(p, axis));
                float bMin = b.Min(p => Vector3.Dot(p, axis)), bMax = b.Max(p => Vector3.Dot(p, axis));
                if (aMax < bMin || bMax < aMin)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal override Vector3[] Corners()
        {
            float r = WorldRadius;
            Vector3 c = Center;
            return new[] { c + new Vector3(-r, -r), c + new Vector3(r, -r), c + new Vector3(r, r), c + new Vector3(-r, r) };
        }

        internal override bool Overlaps(Collider2D other)
        {
            Vector3 c = Center;
            if (other is CircleCollider2D)
            {
                return Vector3.Distance(c, other.Center) < WorldRadius + ((CircleCollider2D)other).WorldRadius;
            }
            BoxCollider2D box = (BoxCollider2D)other;
            Vector3 local = Quaternion.Inverse(box.transform.rotation) * (c - box.Center);
            Vector3 half = box.Half;
            Vector3 nearest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), 0);
            return Vector3.Distance(new Vector3(local.x, local.y, 0), nearest) < WorldRadius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector3 Half
        {
            get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, 0); }
        }

        internal override Vector3[] Corners()
        {
            Vector3 h = Half;
            Quaternion r = transform.rotation;
            Vector3 c = Center;
            return new[] { c + r * new Vector3(-h.x, -h.y), c + r * new Vector3(h.x, -h.y), c + r * new Vector3(h.x, h.y), c + r * new Vector3(-h.x, h.y) };
        }
    }
}
