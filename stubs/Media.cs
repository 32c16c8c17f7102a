// A stand-in for the Unity engine's media and drawing side (audio, particles, animation, meshes,
// textures, gizmos, immediate-mode GUI), written for this project. Nothing is rendered or heard:
// what a player would notice is printed, and what gizmos draw is recorded for the current frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Nothing is heard: the play is only printed with the object's name, where Unity would
        /// start the source's clip.
        /// </summary>
        public void Play()
        {
            Host.Print("[audio] " + gameObject.name);
        }

        /// <summary>
        /// Empty body: there is no playback to halt, and no state such as isPlaying changes; in
        /// Unity Stop ends playback of the clip.
        /// </summary>
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        private float mEmissionRate;
        // A change of the rate shows on the printed screen.
        public float emissionRate
        {
            get { return mEmissionRate; }
            set { if (value != mEmissionRate) Host.Print("[particles] " + gameObject.name + " " + value); mEmissionRate = value; }
        }

        public void Play()
        {
            Host.Print("[particles] " + gameObject.name);
        }

        // Fast-forwards to time t and leaves the system paused, as Unity does.
        public void Simulate(float t) { }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool loop;
        private readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();

        public AnimationEvent[] events => mEvents.ToArray();

        public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
    }

    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] private string mState;
        [NonSerialized] private float mTime;
        [NonSerialized] private bool mFresh;
        [NonSerialized] private int mPlays;

        public string state => mState;

        public void Play(string stateName)
        {
            mState = stateName;
            mTime = 0f;
            mFresh = true;
            mPlays++;
        }

        internal override void EngineUpdate(float dt)
        {
            if (mState == null) return;
            AnimationClip clip = null;
            foreach (AnimationClip c in clips)
                if (c != null && c.name == mState) { clip = c; break; }
            if (clip == null) { mTime += dt; return; }

            int plays = mPlays;
            float from = mTime;
            float to = mTime + dt;
            bool inclusive = mFresh;
            mFresh = false;
            if (!clip.loop || clip.length <= 0f)
            {
                to = Math.Min(to, Math.Max(clip.length, 0f));
                mTime = to;
                Fire(clip, from, to, inclusive, plays);
                return;
            }
            while (to >= clip.length)
            {
                mTime = clip.length;
                if (!Fire(clip, from, clip.length, inclusive, plays)) return;
                to -= clip.length;
                from = 0f;
                inclusive = true;
            }
            mTime = to;
            Fire(clip, from, to, inclusive, plays);
        }

        // Sends the events whose time lies in (from, to] ([from, to] when inclusive). Returns false
        // once an event has started another state, so the rest of this clip is dropped.
        private bool Fire(AnimationClip clip, float from, float to, bool inclusive, int plays)
        {
            foreach (AnimationEvent e in clip.events)
            {
                if (e.time > to || e.time < from || (!inclusive && e.time == from)) continue;
                Host.SendMessage(gameObject, e.functionName, null);
                if (mPlays != plays) return false;
            }
            return true;
        }
    }

    public class AnimationState
    {
        public float time;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        private readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (mStates.TryGetValue(name, out AnimationState s)) return s;
                if (clip != null && clip.name == name) { AddClip(clip, name); return mStates[name]; }
                return null;
            }
        }

        public void AddClip(AnimationClip newClip, string newName)
        {
            mStates[newName] = new AnimationState();
            if (clip == null) clip = newClip;
        }

        /// <summary>
        /// No clip is played and no time advances; the result only says whether a default clip is
        /// set, which matches the false Unity returns when there is none.
        /// </summary>
        public bool Play() { return clip != null; }

        /// <summary>
        /// Empty body: no animated values are applied, whereas Unity's Sample writes the current
        /// state's pose to the object.
        /// </summary>
        public void Sample() { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat format;
        private readonly Color[] mPixels;

        /// <summary>
        /// The mipmap argument is ignored and only one level of pixels is kept; Unity would
        /// allocate a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            mPixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
        }

        // Copies a screen rectangle (bottom-left origin) to (destX, destY). The screen is blank: black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int x0 = Math.Max(0, (int)source.x), y0 = Math.Max(0, (int)source.y);
            int x1 = Math.Min(Screen.width, (int)(source.x + source.width));
            int y1 = Math.Min(Screen.height, (int)(source.y + source.height));
            for (int y = y0; y < y1; y++)
            {
                int ty = destY + y - y0;
                if (ty < 0 || ty >= height) continue;
                for (int x = x0; x < x1; x++)
                {
                    int tx = destX + x - x0;
                    if (tx >= 0 && tx < width) mPixels[ty * width + tx] = Color.black;
                }
            }
        }

        /// <summary>
        /// Empty body: the pixels live only in this array, so there is nothing to upload, unlike
        /// Unity, where Apply sends changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            bool alpha = format == TextureFormat.ARGB32;
            int bpp = alpha ? 4 : 3;
            byte[] raw = new byte[height * (1 + width * bpp)];
            int i = 0;
            for (int y = height - 1; y >= 0; y--) // PNG rows run top to bottom; texture rows bottom up
            {
                raw[i++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color c = mPixels[y * width + x];
                    raw[i++] = ToByte(c.r);
                    raw[i++] = ToByte(c.g);
                    raw[i++] = ToByte(c.b);
                    if (alpha) raw[i++] = ToByte(c.a);
                }
            }
            byte[] idat;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                idat = ms.ToArray();
            }
            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, width);
            PutInt(ihdr, 4, height);
            ihdr[8] = 8;                      // bit depth
            ihdr[9] = (byte)(alpha ? 6 : 2);  // colour type: RGBA or RGB
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                Chunk(png, "IHDR", ihdr);
                Chunk(png, "IDAT", idat);
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

        private static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            PutInt(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32(0xFFFFFFFFu, head, 4, 4);
            crc = Crc32(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        private static uint[] sCrcTable;

        private static uint Crc32(uint crc, byte[] b, int start, int count)
        {
            if (sCrcTable == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                sCrcTable = t;
            }
            for (int i = start; i < start + count; i++) crc = sCrcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    // One thing drawn this frame. Line, Ray and DebugLine: start to end (a ray's end is start + direction);
    // WireSphere: start = centre, radius; WireCube: start = centre, size; Button and Box: text, size = (width, height, 0).
    public sealed class Drawing
    {
        public string kind;
        public Vector3 start, end, size;
        public float radius;
        public Color color;

        public override string ToString()
        {
            switch (kind)
            {
                case "WireSphere": return string.Format(CultureInfo.InvariantCulture, "WireSphere {0} r={1:0.###} {2}", start, radius, color);
                case "WireCube": return "WireCube " + start + " size " + size + " " + color;
                default: return kind + " " + start + " -> " + end + " " + color;
            }
        }
    }

    public static class Gizmos
    {
        private static readonly List<Drawing> sDrawn = new List<Drawing>();
        public static IList<Drawing> drawn => sDrawn.AsReadOnly();
        public static Color color = Color.white;

        internal static void BeginFrame()
        {
            sDrawn.Clear();
            color = Color.white;
            GUI.color = Color.white;
        }

        internal static void Record(string kind, Vector3 start, Vector3 end, Color c)
        {
            sDrawn.Add(new Drawing { kind = kind, start = start, end = end, color = c });
        }

        public static void DrawLine(Vector3 from, Vector3 to) { Record("Line", from, to, color); }
        public static void DrawRay(Vector3 from, Vector3 direction) { Record("Ray", from, from + direction, color); }
        public static void DrawWireSphere(Vector3 center, float radius) { sDrawn.Add(new Drawing { kind = "WireSphere", start = center, radius = radius, color = color }); }
        public static void DrawWireCube(Vector3 center, Vector3 size) { sDrawn.Add(new Drawing { kind = "WireCube", start = center, size = size, color = color }); }
    }

    public static partial class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { Gizmos.Record("DebugLine", start, end, color); }
    }

    public static class GUI
    {
        public static Color color = Color.white;
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        // Nobody can press an on-screen GUI button here, so it never reports a press.
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void Box(string text, params GUILayoutOption[] options) { }
    }
}
