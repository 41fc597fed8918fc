// Stand-in for UnityEngine's Mathf and Random (Unity is not here): float math helpers and a random source.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float _f) => Math.Abs(_f);
        public static int Abs(int _i) => Math.Abs(_i);
        public static float Sin(float _f) => (float)Math.Sin(_f);
        public static float Cos(float _f) => (float)Math.Cos(_f);
        public static float Tan(float _f) => (float)Math.Tan(_f);
        public static float Asin(float _f) => (float)Math.Asin(_f);
        public static float Atan(float _f) => (float)Math.Atan(_f);
        public static float Atan2(float _y, float _x) => (float)Math.Atan2(_y, _x);
        public static float Sqrt(float _f) => (float)Math.Sqrt(_f);
        public static float Round(float _f) => (float)Math.Round(_f, MidpointRounding.ToEven);
        public static int CeilToInt(float _f) => (int)Math.Ceiling(_f);
        public static int FloorToInt(float _f) => (int)Math.Floor(_f);
        public static float Min(float _a, float _b) => _a < _b ? _a : _b;
        public static int Min(int _a, int _b) => _a < _b ? _a : _b;
        public static float Max(float _a, float _b) => _a > _b ? _a : _b;
        public static int Max(int _a, int _b) => _a > _b ? _a : _b;
        public static float Clamp(float _value, float _min, float _max) => _value < _min ? _min : _value > _max ? _max : _value;
        public static int Clamp(int _value, int _min, int _max) => _value < _min ? _min : _value > _max ? _max : _value;
        public static float Clamp01(float _value) => Clamp(_value, 0f, 1f);
        public static float Lerp(float _a, float _b, float _t) => _a + (_b - _a) * Clamp01(_t);
        public static float LerpUnclamped(float _a, float _b, float _t) => _a + (_b - _a) * _t;
        public static float Repeat(float _t, float _length) => Clamp(_t - (float)Math.Floor(_t / _length) * _length, 0f, _length);
    }

    public static class Random
    {
        /// <summary>
        /// The generator cannot be seeded in this stub, unlike Unity, whose Random.InitState makes
        /// the sequence repeatable.
        /// </summary>
        static System.Random rng = new System.Random();

        // Integer range: max exclusive (min when the range is empty).
        public static int Range(int _min, int _max) => _min < _max ? rng.Next(_min, _max) : _min;

        // Float range: both ends included.
        public static float Range(float _min, float _max) => _min + (float)rng.NextDouble() * (_max - _min);
    }
}
