/*
 * Stand-in for the engine's rendering, physics, particle and audio components, kept plain: renderers
 * hold materials (an instance on first .material), mesh filters hold meshes (an instance per filter
 * on first .mesh), non-kinematic rigidbodies fall with their impulses, particle systems play and
 * stop, and audio sources print what they play unless AudioListener.pause is set.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Mesh : Object
    {
        Vector2[] uvs = new Vector2[0];
        Vector2[] uvs2 = new Vector2[0];

        /// <summary>
        /// A plain field, so the array read here is the mesh's own and edits to it change the mesh,
        /// unlike Unity's vertices, which returns a copy.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];

        // Like the engine, the arrays are copied in and out.
        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = (Vector2[])value.Clone(); }
        }

        public Vector2[] uv2
        {
            get { return (Vector2[])uvs2.Clone(); }
            set { uvs2 = (Vector2[])value.Clone(); }
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh { name = name + " Instance", vertices = (Vector3[])vertices.Clone() };
            m.uvs = uv;
            m.uvs2 = uv2;
            return m;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool instanced;

        internal override void OnCloned() { instanced = false; }

        public Mesh mesh
        {
            get
            {
                if (!instanced)
                {
                    sharedMesh = sharedMesh.Copy();
                    instanced = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                instanced = true;
            }
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public bool enabled = true;
        bool instanced;

        internal override void OnCloned() { instanced = false; }

        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1f;
        public float time = 1f;
    }

    public class Light : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Starts orthographic here, whereas a new camera in Unity uses a perspective projection.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            // Only ForceMode.Impulse has an effect here, while Unity also applies the other modes.
            if (mode == ForceMode.Impulse) velocity += transform.rotation * force / mass;
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // Only impulses act, scaled by the mass, whereas Unity applies every mode and scales
            // torque by the inertia tensor.
            if (mode == ForceMode.Impulse) angularVelocity += transform.rotation * torque / mass;
        }

        internal void Simulate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float startLifetime = 1f;
        public float startSpeed = 1f;
        public float startSize = 1f;
        internal float radius = 1f;
        internal MinMaxCurve rate = new MinMaxCurve(10f);

        public bool isPlaying { get; private set; }

        public ShapeModule shape { get { return new ShapeModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // Modules are views on their system, so a copy writes through.
        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public float radius
            {
                get { return system.radius; }
                set { system.radius = value; }
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rate
            {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public static class AudioListener
    {
        static bool paused;

        // Pausing mutes every source; the change is printed.
        public static bool pause
        {
            get { return paused; }
            set
            {
                if (paused != value) Console.WriteLine(value ? "[audio] muted" : "[audio] unmuted");
                paused = value;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public int timeSamples;

        /// <summary>
        /// Stays true until Stop, unlike Unity, where it turns false once a clip that does not loop
        /// ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (!AudioListener.pause) Console.WriteLine("[audio] play " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying && !AudioListener.pause) Console.WriteLine("[audio] stop " + clip.name);
            isPlaying = false;
        }

        /// <summary>
        /// The volume scale is ignored here, while Unity scales the shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip sound, float volumeScale)
        {
            if (!AudioListener.pause) Console.WriteLine("[audio] " + sound.name);
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // A blank (black) image: there is no renderer here.
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public static class ScreenCapture
    {
        // Saves the screen (blank: nothing renders here) as a PNG file.
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
            Console.WriteLine("[screen] saved " + filename);
        }
    }

    public class Canvas : Behaviour { }
}
