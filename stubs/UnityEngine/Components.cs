// Stand-in for the engine's rendering, audio, physics and navigation components: plain holders of
// the state the game's scripts set and read. No renderer, mixer or physics engine is rebuilt.
using System.Collections.Generic;
using UnityEngine.AI;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public int cullingMask = -1;
		public bool useOcclusionCulling = true;
		public bool RenderToCubemap(RenderTexture _cubemap, int _faceMask) { return true; }
		public Vector3 WorldToScreenPoint(Vector3 _p) { Vector3 v = WorldToViewportPoint(_p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		// A plain pinhole camera looking along its forward axis with a 60 degree field of view.
		public Vector3 WorldToViewportPoint(Vector3 _p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (_p - transform.position);
			float f = l.z == 0f ? 1e-4f : l.z, k = 1f / 0.57735f;
			return new Vector3(0.5f + 0.5f * k * l.x / f * Screen.height / Screen.width, 0.5f + 0.5f * k * l.y / f, l.z);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(string _name) { name = _name; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public bool HasProperty(string _name) { return m_Props.ContainsKey(_name) || _name == "_Color"; }
		public void SetColor(string _name, Color _c) { m_Props[_name] = _c; }
		public Color GetColor(string _name) { object v; return m_Props.TryGetValue(_name, out v) ? (Color)v : Color.white; }
		public void SetFloat(string _name, float _f) { m_Props[_name] = _f; }
		public void SetTexture(string _name, Texture _t) { m_Props[_name] = _t; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials;
		public bool enabled = true;
		public Material[] materials { get { return m_Materials ?? (m_Materials = new[] { new Material(name) }); } set { m_Materials = value; } }
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; }
	public class LensFlare : Behaviour { public float brightness = 1f; public Color color = Color.white; }
	public class Projector : Behaviour { }

	public class Texture : Object { public virtual int width { get { return 1; } } }
	public class Texture2D : Texture
	{
		readonly int m_Width, m_Height;
		Color[] m_Pixels;
		public Texture2D(int _w, int _h) { m_Width = _w; m_Height = _h; m_Pixels = new Color[_w * _h]; }
		public override int width { get { return m_Width; } }
		public void SetPixels(Color[] _colors) { m_Pixels = (Color[])_colors.Clone(); }
		public Color[] GetPixels(int _x, int _y, int _w, int _h)
		{
			var r = new Color[_w * _h];
			for (int j = 0; j < _h; j++)
				for (int i = 0; i < _w; i++) r[j * _w + i] = m_Pixels[(_y + j) * m_Width + _x + i];
			return r;
		}
		public void Apply() { }
	}
	public class RenderTexture : Texture
	{
		public bool isCubemap;
		public RenderTexture(int _w, int _h, int _depth) { }
	}
	public class Sprite : Object
	{
		public Texture2D texture = new Texture2D(1, 1);
		public Rect rect { get { return new Rect(0, 0, 1, 1); } }
		public Rect textureRect { get { return rect; } }
	}

	public class AudioClip : Object
	{
		internal bool m_Ready = true;
		public float length { get { return 180f; } }
		public bool isReadyToPlay { get { return m_Ready; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public int priority = 128;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		float m_Start, m_Paused = -1f;
		public float time
		{
			get { return !isPlaying ? (m_Paused >= 0 ? m_Paused : 0f) : Time.time - m_Start; }
			set { m_Start = Time.time - value; if (m_Paused >= 0) m_Paused = value; }
		}
		public void Play() { isPlaying = clip != null; m_Start = Time.time; m_Paused = -1f; }
		public void Stop() { isPlaying = false; m_Paused = -1f; }
		public void Pause() { if (isPlaying) { m_Paused = time; isPlaying = false; } }
		public void UnPause() { if (m_Paused >= 0) { m_Start = Time.time - m_Paused; isPlaying = true; m_Paused = -1f; } }
	}

	public enum ForceMode { Force = 0, VelocityChange = 2 }

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool isKinematic;
		public Vector3 velocity;
		public void AddForce(Vector3 _f, ForceMode _mode) { velocity = velocity + (_mode == ForceMode.VelocityChange ? _f : _f / mass * Time.deltaTime); }
	}

	public class Collider : Component { public bool isTrigger; }
	public class BoxCollider : Collider { }
	public class Collision { internal Collider m_Collider; public Collider collider { get { return m_Collider; } } }

	public struct WheelFrictionCurve { public float extremumSlip; }
	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public WheelFrictionCurve sidewaysFriction;
	}
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;
		public float stoppingDistance;
		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return Vector3.Distance(transform.position, m_Destination); } }
		public bool SetDestination(Vector3 _target) { m_Destination = _target; return true; }
	}
}
