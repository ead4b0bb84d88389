// Stand-in for the Unity engine: vectors, colours, random numbers and the Range attribute,
// with only the members that src/Assets calls.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    // rotation is not kept: nothing in these scenes turns
    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green { get { return new Color(0f, 1f, 0f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }

        public static Color operator *(float f, Color c)
        {
            return new Color(f * c.r, f * c.g, f * c.b, f * c.a);
        }

        public static Color operator +(Color c, Color d)
        {
            return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
        }
    }

    // a colour of bytes, 0 to 255
    public struct Color32
    {
        public byte r, g, b, a;

        public static implicit operator Color32(Color c)
        {
            return new Color32 { r = Byte(c.r), g = Byte(c.g), b = Byte(c.b), a = Byte(c.a) };
        }

        private static byte Byte(float f)
        {
            return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        // a float from min to max
        public static float Range(float min, float max)
        {
            // Max is never reached here, unlike Unity, whose float Range can return max itself.
            return min + (float)generator.NextDouble() * (max - min);
        }

        // an int from min up to max, max left out
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    // the bounds that the editor's inspector keeps a field in
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here; Unity keeps them as the attribute's min and max.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
