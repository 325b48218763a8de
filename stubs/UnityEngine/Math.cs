// Stand-in for the Unity engine: vectors, rotations about z, curves and random numbers.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up
        {
            get { return new Vector2(0, 1); }
        }

        public static Vector2 right
        {
            get { return new Vector2(1, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        /// <summary>
        /// A vector too short to have a direction gives zero.
        /// </summary>
        public Vector2 normalized
        {
            get { return magnitude > 1e-5f ? this * (1 / magnitude) : new Vector2(); }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return a * d; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public override string ToString()
        {
            return ((Vector2)this).ToString();
        }
    }

    /// <summary>
    /// Only rotations about z, as a 2D game uses them: the angle in degrees.
    /// </summary>
    public struct Quaternion
    {
        internal float Angle;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { Angle = z };
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }
    }

    /// <summary>
    /// Straight lines between keys, holding the end values outside them.
    /// </summary>
    public class AnimationCurve
    {
        float[] _Times;
        float[] _Values;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { _Times = new[] { timeStart, timeEnd }, _Values = new[] { valueStart, valueEnd } };
        }

        public float Evaluate(float time)
        {
            if (time <= _Times[0])
            {
                return _Values[0];
            }
            for (int i = 1; i < _Times.Length; i++)
            {
                if (time < _Times[i])
                {
                    return _Values[i - 1] + (_Values[i] - _Values[i - 1]) * (time - _Times[i - 1]) / (_Times[i] - _Times[i - 1]);
                }
            }
            return _Values[_Values.Length - 1];
        }
    }

    public static class Random
    {
        static System.Random _Generator = new System.Random();

        public static void InitState(int seed)
        {
            _Generator = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)_Generator.NextDouble(); }
        }

        /// <summary>
        /// Between min and max, max excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return _Generator.Next(min, Math.Max(min, max));
        }
    }
}
