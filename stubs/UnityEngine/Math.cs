// Stand-in for the engine's value types and maths (Vector2/3, Quaternion, Color, Color32, Rect,
// Mathf, Random, AnimationCurve, LayerMask): the members the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x, y;
		public Vector2(float _x, float _y) { x = _x; y = _y; }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
		public static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }
		public static float Distance(Vector3 _a, Vector3 _b)
		{
			Vector3 d = _a - _b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion operator *(Quaternion _a, Quaternion _b)
		{
			return new Quaternion(
				_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
				_a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
				_a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
				_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
		}

		public static Vector3 operator *(Quaternion _q, Vector3 _v)
		{
			Quaternion r = _q * new Quaternion(_v.x, _v.y, _v.z, 0) * Inverse(_q);
			return new Vector3(r.x, r.y, r.z);
		}

		public static Quaternion Inverse(Quaternion _q) { return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w); }

		// The engine's order: Z, then X, then Y.
		public static Quaternion Euler(float _x, float _y, float _z)
		{
			return Axis(0, 1, 0, _y) * Axis(1, 0, 0, _x) * Axis(0, 0, 1, _z);
		}

		static Quaternion Axis(float _ax, float _ay, float _az, float _deg)
		{
			double h = _deg * Math.PI / 360.0, s = Math.Sin(h);
			return new Quaternion((float)(_ax * s), (float)(_ay * s), (float)(_az * s), (float)Math.Cos(h));
		}

		public Vector3 eulerAngles
		{
			get
			{
				double sx = 2 * (w * x - y * z);
				double ex = Math.Abs(sx) >= 1 ? Math.Sign(sx) * Math.PI / 2 : Math.Asin(sx);
				double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}

		static float Deg(double _rad) { double d = _rad * 180.0 / Math.PI; return (float)(d < 0 ? d + 360 : d); }
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float _r, float _g, float _b) : this(_r, _g, _b, 1f) { }
		public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
		public static Color operator +(Color _a, Color _b) { return new Color(_a.r + _b.r, _a.g + _b.g, _a.b + _b.b, _a.a + _b.a); }
		public static Color operator *(Color _a, float _d) { return new Color(_a.r * _d, _a.g * _d, _a.b * _d, _a.a * _d); }
		public static Color operator /(Color _a, float _d) { return new Color(_a.r / _d, _a.g / _d, _a.b / _d, _a.a / _d); }
		public static Color Lerp(Color _a, Color _b, float _t)
		{
			_t = Mathf.Clamp(_t, 0, 1);
			return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
		}
		public override string ToString() { return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")"; }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte _r, byte _g, byte _b, byte _a) { r = _r; g = _g; b = _b; a = _a; }
		public static implicit operator Color(Color32 _c) { return new Color(_c.r / 255f, _c.g / 255f, _c.b / 255f, _c.a / 255f); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
	}

	public struct Bounds { }

	public static class Mathf
	{
		public static float Abs(float _f) { return Math.Abs(_f); }
		public static int Abs(int _i) { return Math.Abs(_i); }
		public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
		public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
		public static int RoundToInt(float _f) { return (int)Math.Round(_f, MidpointRounding.ToEven); }
		public static float Clamp(float _v, float _min, float _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
		public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp(_t, 0, 1); }
		public static int Max(int _a, int _b) { return Math.Max(_a, _b); }
		public static float Min(float _a, float _b) { return Math.Min(_a, _b); }
		public static int Min(int _a, int _b) { return Math.Min(_a, _b); }
		public static float Sign(float _f) { return _f >= 0f ? 1f : -1f; }
		public static float PingPong(float _t, float _length)
		{
			float m = _t % (2 * _length);
			if (m < 0) m += 2 * _length;
			return _length - Math.Abs(m - _length);
		}
	}

	public static class Random
	{
		internal static System.Random s_Random = new System.Random();
		public static int RandomRange(int _min, int _max) { return _max <= _min ? _min : s_Random.Next(_min, _max); }
		public static float Range(float _min, float _max) { return _min + (float)s_Random.NextDouble() * (_max - _min); }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float _time, float _value) { time = _time; value = _value; }
	}

	// A curve through its keys, linear between them and flat beyond the ends.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] _keys) { keys = _keys; }
		public float Evaluate(float _time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (_time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (_time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (_time - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "Ignore Raycast", 2 }, { "UI", 5 }, { "Building", 8 }, { "Ground", 9 },
		};
		int m_Mask;
		public static int NameToLayer(string _name) { int l; return s_Layers.TryGetValue(_name, out l) ? l : -1; }
		public static implicit operator int(LayerMask _m) { return _m.m_Mask; }
		public static implicit operator LayerMask(int _i) { return new LayerMask { m_Mask = _i }; }
	}
}
