// Stand-in for Unity's components and assets (UnityEngine), not the engine: animator and audio clocks that the
// player loop advances, particles, physics bodies and colliders, renderers and materials, each keeping only the state
// that its callers read back. Clips are assets that the host makes with their name and length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Animator : Component
    {
        // The state that the scene's controller plays; the host sets it.
        public AnimationClip clip;

        public float speed = 1f;

        float time;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return clip == null ? new AnimatorStateInfo() : new AnimatorStateInfo(clip.name, time, clip.length);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            time = normalizedTime * clip.length;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            time = normalizedTime * clip.length;
        }

        // The state's time keeps growing past its end.
        internal override void Advance(float deltaTime)
        {
            time += deltaTime * speed;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;

        internal AnimatorStateInfo(string name, float time, float length)
        {
            this.name = name;
            this.length = length;
            normalizedTime = time / length;
            nameHash = name.GetHashCode();
        }

        public float normalizedTime { get; }

        public float length { get; }

        public int nameHash { get; }

        public bool IsName(string name)
        {
            return name == this.name;
        }
    }

    public class AudioSource : Component
    {
        AudioClip mClip;

        public float volume = 1f;
        public float pitch = 1f;
        public float pan;
        public bool loop;

        // Seconds into the clip; it stops at the clip's length when the clip ends.
        public float time;

        public bool isPlaying { get; private set; }

        // A new clip starts from the beginning.
        public AudioClip clip
        {
            get { return mClip; }
            set { mClip = value; Stop(); }
        }

        // Goes on from the current time, so Play after Pause resumes.
        public void Play()
        {
            isPlaying = mClip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        internal override void Advance(float deltaTime)
        {
            if (!isPlaying)
                return;
            time = Math.Min(time + deltaTime, mClip.length);
            isPlaying = time < mClip.length;
        }
    }

    public class ParticleSystem : Component
    {
        public float time;
        public float emissionRate;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }

    // Keeps its paths as copies, as Unity does.
    public class PolygonCollider2D : Component
    {
        readonly List<Vector2[]> paths = new List<Vector2[]> { new Vector2[0] };

        // The first path; setting it leaves that one path alone.
        public Vector2[] points
        {
            get { return GetPath(0); }
            set { pathCount = 1; SetPath(0, value); }
        }

        public int pathCount
        {
            get { return paths.Count; }
            set
            {
                while (paths.Count < value)
                    paths.Add(new Vector2[0]);
                paths.RemoveRange(value, paths.Count - value);
            }
        }

        public void SetPath(int index, Vector2[] points)
        {
            paths[index] = Mesh.Copy(points);
        }

        public Vector2[] GetPath(int index)
        {
            return Mesh.Copy(paths[index]);
        }
    }
}
