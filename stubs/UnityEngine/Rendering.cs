// Stand-in for Unity's textures, Shader, Material, Mesh, MeshFilter, renderers, ParticleSystem and Gizmos: data holders that draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        public int width
        {
            get { return m_width; }
        }

        public int height
        {
            get { return m_height; }
        }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        /// <summary>
        /// The format and mipmap arguments are ignored: the texture keeps only its size and one
        /// Color per pixel, whereas Unity allocates it in that format, with or without mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
        }

        Color[] Pixels
        {
            get
            {
                if (m_pixels == null || m_pixels.Length != m_width * m_height)
                {
                    m_pixels = new Color[m_width * m_height];
                }
                return m_pixels;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_width && y < m_height)
            {
                Pixels[y * m_width + x] = color;
            }
        }

        // Row by row from the bottom, as Unity.
        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_width * m_height)
            {
                throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture.");
            }
            m_pixels = (Color[])colors.Clone();
        }

        // Uploads to the graphics card in Unity; nothing to do here.
        public void Apply()
        {
        }

        // Nothing is ever rendered, so the region read from the active render target is opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color black = new Color(0f, 0f, 0f, 1f);
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, black);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(m_width, m_height, Pixels);
        }

        // Takes the size from the PNG's header; the pixels start blank.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            // Only a PNG header is read, so JPG data, which Unity decodes, returns false here and
            // leaves the texture's size and pixels unchanged.
            if (!Png.ReadSize(data, out w, out h))
            {
                return false;
            }
            m_width = w;
            m_height = h;
            m_pixels = null;
            return true;
        }

        internal static Texture2D FromPng(byte[] png)
        {
            Texture2D tex = new Texture2D(0, 0);
            if (!tex.LoadImage(png))
            {
                Debug.LogWarning("Texture2D: not a PNG file.");
            }
            return tex;
        }
    }

    // PNG header reading and an 8-bit RGBA encoder (rows top first, filter 0, zlib).
    static class Png
    {
        static readonly byte[] s_signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_crcTable;

        internal static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < 8; i++)
            {
                if (data[i] != s_signature[i])
                {
                    return false;
                }
            }
            if (Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
            {
                return false;
            }
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        static int BigEndian(byte[] b, int i)
        {
            return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        }

        internal static byte[] Encode(int width, int height, Color[] pixels)
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        row[1 + x * 4] = c.r;
                        row[2 + x * 4] = c.g;
                        row[3 + x * 4] = c.b;
                        row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(s_signature, 0, 8);
            byte[] header = new byte[13];
            PutBigEndian(header, 0, width);
            PutBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutBigEndian(byte[] b, int i, int v)
        {
            b[i] = (byte)(v >> 24);
            b[i + 1] = (byte)(v >> 16);
            b[i + 2] = (byte)(v >> 8);
            b[i + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            PutBigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            PutBigEndian(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] b, int offset, int count)
        {
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_crcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
            {
                crc = s_crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth argument is ignored and no buffer is made; Unity allocates a depth buffer with
        /// that many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            m_width = width;
            m_height = height;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        // The same Shader for the same name.
        public static Shader Find(string name)
        {
            Shader shader;
            // Any name yields a shader, made on the first request; Unity's Shader.Find returns
            // null for a name it does not know.
            if (!s_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_shaders[name] = shader;
            }
            return shader;
        }
    }

    // Keeps the properties set on it by name; "_MainTex" and "_Color" back mainTexture and color.
    public class Material : Object
    {
        Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_floats = new Dictionary<string, float>();
        Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        // The renderer this material was instanced for by Renderer.material(s).
        [NonSerialized]
        internal Renderer m_owner;

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_textures = new Dictionary<string, Texture>(source.m_textures);
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_scales = new Dictionary<string, Vector2>(source.m_scales);
            m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureScale
        {
            get
            {
                Vector2 s;
                return m_scales.TryGetValue("_MainTex", out s) ? s : new Vector2(1f, 1f);
            }
            set { m_scales["_MainTex"] = value; }
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_textures[propertyName] = texture;
        }

        Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetColor(string propertyName, Color color)
        {
            m_colors[propertyName] = color;
        }

        Color GetColor(string propertyName)
        {
            Color c;
            return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            m_vectors[propertyName] = vector;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_floats[propertyName] = value;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Bounds m_bounds;

        public Vector2[] uv = new Vector2[0];
        /// <summary>
        /// Unity checks on assignment that every triangle index falls within the vertex array;
        /// these plain fields take any array unchecked.
        /// </summary>
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];
        public int subMeshCount = 1;

        // Setting the vertices recomputes the bounds, as Unity.
        public Vector3[] vertices
        {
            // Gives the stored array itself, whereas Unity returns a copy; writing into its
            // elements here changes the mesh without the bounds being recomputed.
            get { return m_vertices; }
            set
            {
                m_vertices = value ?? new Vector3[0];
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get { return m_bounds; }
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
            colors = new Color[0];
            normals = new Vector3[0];
            m_bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            m_bounds = BoundsOf(m_vertices);
        }

        // One unit normal per vertex, averaged over its triangles.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].Unit();
            }
            normals = n;
        }

        // Keeps the vertices of each distinct source mesh; one sub-mesh per instance unless merged.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // useMatrices and each subMeshIndex are ignored, and triangles, uv, colors and normals
            // keep their old values, whereas Unity moves each instance by its matrix, joins all of
            // their data and repeats a mesh listed twice.
            List<Vector3> verts = new List<Vector3>();
            List<Mesh> seen = new List<Mesh>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh != null && !seen.Contains(ci.mesh))
                {
                    seen.Add(ci.mesh);
                    verts.AddRange(ci.mesh.vertices);
                }
            }
            vertices = verts.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : Math.Max(1, combine.Length);
        }

        // The smallest box holding the points (empty box at the origin for none).
        internal static Bounds BoundsOf(IList<Vector3> points)
        {
            if (points.Count == 0)
            {
                return new Bounds(Vector3.zero, Vector3.zero);
            }
            Vector3 min = points[0];
            Vector3 max = points[0];
            foreach (Vector3 p in points)
            {
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        // The world box around a local box moved by a transform.
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 lo = local.min;
            Vector3 hi = local.max;
            List<Vector3> corners = new List<Vector3>(8);
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
                corners.Add(t.TransformPoint(c));
            }
            return BoundsOf(corners);
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // Unity copies the mesh on first read; the set is what is used here.
        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set { m_materials = value == null ? new Material[0] : new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The first access copies the shared material for this renderer alone, as Unity.
        public Material material
        {
            get { return m_materials.Length > 0 ? Own(0) : null; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_materials.Length; i++)
                {
                    Own(i);
                }
                return (Material[])m_materials.Clone();
            }
        }

        Material Own(int i)
        {
            Material m = m_materials[i];
            if (m != null && m.m_owner != this)
            {
                Material copy = new Material(m);
                copy.name = m.name + " (Instance)";
                copy.m_owner = this;
                m_materials[i] = copy;
                m = copy;
            }
            return m;
        }

        // Mesh the bounds are taken from, if any.
        internal virtual Mesh BoundsMesh()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            return f != null ? f.sharedMesh : null;
        }

        // World box of the mesh, or of a unit cube around the object when it has no vertices.
        public Bounds bounds
        {
            get
            {
                Mesh m = BoundsMesh();
                Bounds local = m != null && m.vertices.Length > 0 ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
                return Mesh.WorldBounds(transform, local);
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;

        internal override Mesh BoundsMesh()
        {
            return sharedMesh ?? base.BoundsMesh();
        }
    }

    public sealed class ParticleSystem : Component
    {
        Particle[] m_particles = new Particle[0];

        public struct Particle
        {
            public Vector3 position;
            public Color32 color;
            public float size;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            // The particles are only stored, never updated or drawn, unlike Unity's system, which
            // simulates and renders the particles it is given.
            m_particles = new Particle[size];
            Array.Copy(particles, m_particles, size);
        }
    }

    // Scene-view drawing of the editor: draws nothing.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
