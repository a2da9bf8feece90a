// A stand-in for the Unity engine, which can't run here: its maths, and the terrain, physics,
// rendering and UI data that the scripts read and the host fills in. Textures hold pixels, but
// nothing is drawn.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        static Quaternion Turn(float degrees, float x, float y, float z)
        {
            var half = degrees * Mathf.Deg2Rad / 2;
            return new Quaternion(x * MathF.Sin(half), y * MathF.Sin(half), z * MathF.Sin(half), MathF.Cos(half));
        }

        /// <summary>Turns by z, then x, then y degrees.</summary>
        public static Quaternion Euler(Vector3 e) => Turn(e.y, 0, 1, 0) * Turn(e.x, 1, 0, 0) * Turn(e.z, 0, 0, 1);

        public Vector3 eulerAngles
        {
            get
            {
                float Degrees(float radians) => (radians / Mathf.Deg2Rad + 360) % 360;
                return new Vector3(Degrees(MathF.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1))),
                    Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                    Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
            }
        }

        public static Quaternion LookRotation(Vector3 forward) => Euler(new Vector3(
            -MathF.Asin(forward.y / forward.magnitude) / Mathf.Deg2Rad, MathF.Atan2(forward.x, forward.z) / Mathf.Deg2Rad, 0));
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
        public static Color Lerp(Color x, Color y, float t) => new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180;
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public class Terrain : Component
    {
        public TerrainData terrainData;
    }

    public class SplatPrototype { }

    /// <summary>Heights (0 to 1) and splat weights, each indexed [row y, column x].</summary>
    public class TerrainData : Object
    {
        float[,] heights = new float[0, 0];
        float[,,] alphamaps;
        public SplatPrototype[] splatPrototypes = new SplatPrototype[0];
        public int alphamapResolution;
        public int alphamapWidth => alphamapResolution;

        /// <summary>
        /// Any size is accepted and the heights are reset to zero; Unity rounds the resolution to a
        /// power of two plus one.
        /// </summary>
        public int heightmapResolution
        {
            get => heights.GetLength(0);
            set => heights = new float[value, value];
        }

        /// <summary>
        /// Sized from alphamapResolution and splatPrototypes on first use and kept at that size,
        /// unlike Unity, which resizes the maps when the resolution changes.
        /// </summary>
        float[,,] Alphamaps => alphamaps ??= new float[alphamapResolution, alphamapResolution, splatPrototypes.Length];

        /// <summary>
        /// Returns the stored 0 to 1 sample at column x, row y, whereas Unity's GetHeight gives the
        /// height in world units, scaled by the terrain's height.
        /// </summary>
        public float GetHeight(int x, int y) => heights[y, x];

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var result = new float[height, width];
            for (var y = 0; y < height; y++)
                for (var x = 0; x < width; x++)
                    result[y, x] = heights[yBase + y, xBase + x];
            return result;
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (var y = 0; y < values.GetLength(0); y++)
                for (var x = 0; x < values.GetLength(1); x++)
                    heights[yBase + y, xBase + x] = Mathf.Clamp01(values[y, x]);
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var result = new float[height, width, splatPrototypes.Length];
            for (var i = 0; i < height; i++)
                for (var j = 0; j < width; j++)
                    for (var layer = 0; layer < splatPrototypes.Length; layer++)
                        result[i, j, layer] = Alphamaps[y + i, x + j, layer];
            return result;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (var i = 0; i < map.GetLength(0); i++)
                for (var j = 0; j < map.GetLength(1); j++)
                    for (var layer = 0; layer < map.GetLength(2); layer++)
                        Alphamaps[y + i, x + j, layer] = map[i, j, layer];
        }
    }

    public class Collider : Component { }

    public class WheelCollider : Collider
    {
        public float rpm;
        /// <summary>Where the wheel touches the ground; the host sets it, null in the air.</summary>
        public WheelHit? groundHit;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = groundHit ?? default;
            return groundHit != null;
        }
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Collider otherCollider;
    }

    public class Shader : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Coordinates outside the texture throw or land on another row here, whereas Unity clamps
        /// or repeats them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);
        /// <summary>Nothing to upload: the stand-in draws nothing.</summary>
        public void Apply() { }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            shader = source.shader;
        }
    }

    public class Renderer : Component
    {
        Material[] materials = new Material[0];

        /// <summary>A copy of the renderer's materials, as in the engine.</summary>
        public Material[] sharedMaterials { get => (Material[])materials.Clone(); set => materials = (Material[])value.Clone(); }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Plain fields that give the same array on each read; Unity's Mesh returns a fresh copy of
        /// vertices, triangles and uv each time they are read.
        /// </summary>
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Canvas : Component { }
}

namespace UnityEngine.UI
{
    public class Button : Component { }

    public class Text : Component
    {
        public string text;
    }
}
