// Stand-in for Unity's rendering components: Camera, Canvas, Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader,
// ParticleSystem, ParticleSystemRenderer, Light, RenderSettings, QualitySettings, Gizmos, Rendering.ShadowCastingMode.
// Nothing is drawn: the components keep their state; Camera.Render does nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1 }
}

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;

		// the first enabled camera of the active objects tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		public void Render() { }

		// perspective camera looking along the transform's forward; screen pixels from Screen.width/height
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = Screen.width, h = Screen.height;
			float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
			Vector3 local = new Vector3((position.x / w * 2f - 1f) * tanHalf * (w / h), (position.y / h * 2f - 1f) * tanHalf, 1f);
			Vector3 dir = transform.rotation * local;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		private Shader _shader;
		private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		private Dictionary<string, float> _floats = new Dictionary<string, float>();
		private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		internal Renderer _owner; // the renderer this is the instance of (Renderer.material)

		public Material(Shader shader) { _shader = shader; name = ""; }
		public Material(Material source)
		{
			_shader = source._shader;
			name = source.name;
			_colors = new Dictionary<string, Color>(source._colors);
			_floats = new Dictionary<string, float>(source._floats);
			_offsets = new Dictionary<string, Vector2>(source._offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string propertyName, Color value) { _colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return _colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return _floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { _offsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		private bool _rendererEnabled = true;
		private Material _sharedMaterial;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

		public bool enabled { get { return _rendererEnabled; } set { _rendererEnabled = value; } }

		// no cameras are simulated: visible while enabled on an active object
		public bool isVisible { get { return _rendererEnabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial { get { return _sharedMaterial; } set { _sharedMaterial = value; } }

		// as Unity: the first read makes a copy of the shared material for this renderer, which then is its shared material too
		public Material material
		{
			get
			{
				if (_sharedMaterial == null || _sharedMaterial._owner == this) return _sharedMaterial;
				Material copy = new Material(_sharedMaterial);
				copy.name = _sharedMaterial.name + " (Instance)";
				copy._owner = this;
				_sharedMaterial = copy;
				return copy;
			}
			set { _sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		internal MeshFilter _owner; // the filter this is the instance of (MeshFilter.mesh)

		public Mesh() { }
		internal Mesh(Mesh source) { name = source.name; _vertices = (Vector3[])source._vertices.Clone(); }

		// a copy each way, as Unity
		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }

		public void RecalculateNormals() { }
	}

	public sealed class MeshFilter : Component
	{
		private Mesh _sharedMesh;

		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; } }

		// as Unity: the first read makes a copy of the shared mesh for this filter
		public Mesh mesh
		{
			get
			{
				if (_sharedMesh != null && _sharedMesh._owner == this) return _sharedMesh;
				Mesh copy = _sharedMesh != null ? new Mesh(_sharedMesh) : new Mesh();
				if (_sharedMesh != null) copy.name = _sharedMesh.name + " Instance";
				copy._owner = this;
				_sharedMesh = copy;
				return copy;
			}
			set { _sharedMesh = value; }
		}
	}

	public sealed class ParticleSystem : Component
	{
		private bool _playing;
		public Color startColor = Color.white;

		public bool isPlaying { get { return _playing; } }
		public bool isStopped { get { return !_playing; } }

		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh;
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public static class RenderSettings
	{
		public static float ambientIntensity = 1f;
	}

	public static class QualitySettings
	{
		public static void SetQualityLevel(int index) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
