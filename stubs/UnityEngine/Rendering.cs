// Stand-in for Unity's UnityEngine (not rebuilt): rendering data only (nothing is drawn): camera projection, renderers, materials, meshes, textures.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				// Unlike Unity, this lookup does not check whether the camera is enabled.
				GameObject g = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(o => o.GetComponent<Camera>() != null);
				return g ? g.GetComponent<Camera>() : null;
			}
		}

		float Focal { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3(Screen.width / 2f + l.x / z * Focal, Screen.height / 2f + l.y / z * Focal, l.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 d = new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, Focal);
			return new Ray(transform.position, transform.rotation * d);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 d = new Vector3((s.x - Screen.width / 2f) / Focal * s.z, (s.y - Screen.height / 2f) / Focal * s.z, s.z);
			return transform.position + transform.rotation * d;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Every name gives a new shader, whereas Unity returns null when no shader of that name is
		/// found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
		}
		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color c) { if(x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void Apply() { }
	}

	public class Material : Object
	{
		public Shader shader;
		internal Renderer Owner;
		internal Dictionary<string, Color> Colors = new Dictionary<string, Color>();
		internal Dictionary<string, float> Floats = new Dictionary<string, float>();
		internal Dictionary<string, Texture> Textures = new Dictionary<string, Texture>();
		internal Dictionary<string, Vector2> Offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
			Colors["_Color"] = Color.white;
			Textures["_MainTex"] = null;
		}
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			Colors = new Dictionary<string, Color>(source.Colors);
			Floats = new Dictionary<string, float>(source.Floats);
			Textures = new Dictionary<string, Texture>(source.Textures);
			Offsets = new Dictionary<string, Vector2>(source.Offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public bool HasProperty(string p) { return Colors.ContainsKey(p) || Floats.ContainsKey(p) || Textures.ContainsKey(p); }
		public Color GetColor(string p) { Color c; return Colors.TryGetValue(p, out c) ? c : Color.black; }
		public void SetColor(string p, Color c) { Colors[p] = c; }
		public float GetFloat(string p) { float f; return Floats.TryGetValue(p, out f) ? f : 0; }
		public void SetFloat(string p, float f) { Floats[p] = f; }
		public Texture GetTexture(string p) { Texture t; return Textures.TryGetValue(p, out t) ? t : null; }
		public void SetTexture(string p, Texture t) { Textures[p] = t; }
		public Vector2 GetTextureOffset(string p) { Vector2 v; return Offsets.TryGetValue(p, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string p, Vector2 v) { Offsets[p] = v; }
	}

	public class Renderer : Component
	{
		bool enabledValue = true;
		Material[] shared = new Material[0];

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool castShadows = true;
		public bool receiveShadows = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }

		/// <summary>As in Unity: reading gives this renderer's own copies, made from any material it does not own yet.</summary>
		public Material[] materials
		{
			get
			{
				for(int i = 0; i < shared.Length; i++)
					if(shared[i] != null && shared[i].Owner != this)
						shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", Owner = this };
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); }
		}
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { shared = new[] { value }; }
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = f != null ? f.sharedMesh : null;
				if(m == null || m.vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Matrix4x4 w = transform.localToWorldMatrix;
				Bounds b = new Bounds(w.MultiplyPoint3x4(m.vertices[0]), Vector3.zero);
				foreach(Vector3 v in m.vertices) b.Encapsulate(w.MultiplyPoint3x4(v));
				return b;
			}
		}

		public bool isVisible
		{
			get
			{
				Camera c = Camera.main;
				if(!enabledValue || !gameObject.activeInHierarchy || c == null) return false;
				// This uses only the main camera and checks only whether the bounds centre is in
				// front of it, with no frustum or occlusion test; Unity counts a renderer as
				// visible when any camera draws it, including for shadows.
				return c.WorldToScreenPoint(bounds.center).z > 0;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh meshValue;
		bool instanced;
		public Mesh sharedMesh { get { return meshValue; } set { meshValue = value; instanced = false; } }
		public Mesh mesh
		{
			get
			{
				if(meshValue == null) { meshValue = new Mesh(); instanced = true; }
				else if(!instanced) { meshValue = meshValue.Copy(); meshValue.name += " Instance"; instanced = true; }
				return meshValue;
			}
			set { meshValue = value; instanced = true; }
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public int vertexCount { get { return verts.Length; } }
		public int[] triangles
		{
			get { return subMeshes.SelectMany(s => s).ToArray(); }
			set { subMeshes = new List<int[]> { (int[])value.Clone() }; }
		}
		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set { while(subMeshes.Count < value) subMeshes.Add(new int[0]); if(subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value); }
		}
		public int[] GetTriangles(int i) { return (int[])subMeshes[i].Clone(); }
		public void SetTriangles(int[] t, int i)
		{
			if(i >= subMeshes.Count) subMeshCount = i + 1;
			subMeshes[i] = (int[])t.Clone();
		}
		public void Clear()
		{
			verts = new Vector3[0];
			subMeshes = new List<int[]> { new int[0] };
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			colors = new Color[0];
		}
		public void RecalculateBounds()
		{
			if(verts.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach(Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			int[] t = triangles;
			for(int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(verts[t[i + 1]] - verts[t[i]], verts[t[i + 2]] - verts[t[i]]);
				n[t[i]] += f;
				n[t[i + 1]] += f;
				n[t[i + 2]] += f;
			}
			normals = n.Select(v => v.normalized).ToArray();
		}
		public void Optimize() { }

		internal Mesh Copy()
		{
			Mesh m = new Mesh { name = name, verts = verts, uv = uv, uv2 = uv2, normals = normals, tangents = tangents, colors = colors, bounds = bounds };
			m.subMeshes = subMeshes.Select(s => (int[])s.Clone()).ToList();
			return m;
		}

		internal static Mesh Primitive(PrimitiveType type)
		{
			Mesh m = new Mesh { name = type.ToString() };
			if(type == PrimitiveType.Plane || type == PrimitiveType.Quad)
			{
				// Unity's built-in plane is a subdivided 10 by 10 grid, but here it is a single
				// quad of four vertices with the same extent.
				float h = type == PrimitiveType.Plane ? 5 : 0.5f;
				m.vertices = type == PrimitiveType.Plane
					? new[] { new Vector3(-h, 0, -h), new Vector3(h, 0, -h), new Vector3(h, 0, h), new Vector3(-h, 0, h) }
					: new[] { new Vector3(-h, -h, 0), new Vector3(h, -h, 0), new Vector3(h, h, 0), new Vector3(-h, h, 0) };
				m.triangles = new[] { 0, 2, 1, 0, 3, 2 };
				m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
			}
			else
			{
				List<Vector3> v = new List<Vector3>();
				// The cube shares 8 corner vertices, so RecalculateNormals averages them across
				// faces; Unity's cube has 24 vertices with flat per-face normals and per-face UVs.
				for(int i = 0; i < 8; i++) v.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
				m.vertices = v.ToArray();
				m.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
				m.uv = v.Select(p => new Vector2(p.x + 0.5f, p.y + 0.5f)).ToArray();
			}
			m.RecalculateNormals();
			m.RecalculateBounds();
			return m;
		}
	}

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public float characterSize = 1;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public Color color = Color.white;
		public float range = 10;
	}
}
