// Stand-in for XNA 3.1's math types (Vector2, Vector3, Vector4, Matrix, MathHelper, Color,
// Rectangle, Point, PlayerIndex). The math is handed on to System.Numerics, which uses the same
// row-vector layout; the fields stay writable as in XNA.
using Num = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 Zero { get { return new Vector2(); } }
        Num.Vector2 V => new Num.Vector2(X, Y);
        static Vector2 From(Num.Vector2 v) => new Vector2(v.X, v.Y);
        public float Length() => V.Length();
        public void Normalize() { this = From(Num.Vector2.Normalize(V)); }
        public static float Dot(Vector2 a, Vector2 b) => Num.Vector2.Dot(a.V, b.V);
        public static Vector2 Transform(Vector2 v, Matrix m) => From(Num.Vector2.Transform(v.V, m.M));
        public static Vector2 operator +(Vector2 a, Vector2 b) => From(a.V + b.V);
        public static Vector2 operator *(Vector2 a, float s) => From(a.V * s);
        public static bool operator ==(Vector2 a, Vector2 b) => a.V == b.V;
        public static bool operator !=(Vector2 a, Vector2 b) => a.V != b.V;
        public override bool Equals(object obj) => obj is Vector2 v && v == this;
        public override int GetHashCode() => V.GetHashCode();
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) : this(value, value, value) { }
        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 One { get { return new Vector3(1f); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        internal Num.Vector3 V => new Num.Vector3(X, Y, Z);
        static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public void Normalize() { this = From(Num.Vector3.Normalize(V)); }
        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.V + b.V);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.V - b.V);
        public static Vector3 operator -(Vector3 a) => From(-a.V);
        public static Vector3 operator *(Vector3 a, float s) => From(a.V * s);
        public static bool operator ==(Vector3 a, Vector3 b) => a.V == b.V;
        public static bool operator !=(Vector3 a, Vector3 b) => a.V != b.V;
        public override bool Equals(object obj) => obj is Vector3 v && v == this;
        public override int GetHashCode() => V.GetHashCode();
    }

    public struct Vector4
    {
        public float X, Y, Z, W;
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    public struct Matrix
    {
        /// <summary>
        /// Elements are reachable only through M. XNA's public fields M11 to M44 are not here.
        /// </summary>
        internal Num.Matrix4x4 M;
        Matrix(Num.Matrix4x4 m) { M = m; }
        public static Matrix Identity { get { return new Matrix(Num.Matrix4x4.Identity); } }
        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up) => new Matrix(Num.Matrix4x4.CreateLookAt(position.V, target.V, up.V));
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlane, float farPlane) => new Matrix(Num.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlane, farPlane));
        public static Matrix CreateRotationY(float radians) => new Matrix(Num.Matrix4x4.CreateRotationY(radians));
        public static Matrix CreateRotationZ(float radians) => new Matrix(Num.Matrix4x4.CreateRotationZ(radians));
        public static Matrix CreateScale(float scale) => new Matrix(Num.Matrix4x4.CreateScale(scale));
        public static Matrix CreateScale(Vector3 scales) => new Matrix(Num.Matrix4x4.CreateScale(scales.V));
        public static Matrix CreateTranslation(Vector3 position) => new Matrix(Num.Matrix4x4.CreateTranslation(position.V));
        public static Matrix Transpose(Matrix matrix) => new Matrix(Num.Matrix4x4.Transpose(matrix.M));
        public static Matrix Invert(Matrix matrix)
        {
            Num.Matrix4x4.Invert(matrix.M, out Num.Matrix4x4 result);
            return new Matrix(result);
        }
        public static Matrix operator *(Matrix a, Matrix b) => new Matrix(a.M * b.M);
    }

    public static class MathHelper
    {
        public const float TwoPi = (float)(System.Math.PI * 2);
        public static float ToRadians(float degrees) => degrees * (float)System.Math.PI / 180f;
        /// <summary>
        /// System.Math.Clamp throws ArgumentException when min is greater than max, where XNA's
        /// Clamp only compares and never throws.
        /// </summary>
        public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
    }

    public struct Color
    {
        /// <summary>
        /// The channels are internal here, so game code cannot read them. XNA exposes R, G, B and A
        /// publicly, and its byte constructor is public too.
        /// </summary>
        internal byte R, G, B, A;
        internal Color(byte r, byte g, byte b) { R = r; G = g; B = b; A = 255; }
        public Color(Color rgb, byte a) { this = rgb; A = a; }
        public Vector4 ToVector4() => new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
    }

    public struct Point
    {
        public int X, Y;
        public Point(int x, int y) { X = x; Y = y; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }
    }
}
