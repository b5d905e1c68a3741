// Stand-in for UnityEngine (Unity 4 era): Renderer (MeshRenderer, SkinnedMeshRenderer), Material and Shader. Nothing
// is drawn; materials hold their named properties and a renderer is visible when its position is in Camera.main's view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A shader, known by name only. Shader.Find gives one placeholder per name.
	/// </summary>
	public sealed class Shader : Object
	{
		#region Fields
		private static readonly Dictionary<string, Shader> m_shaders = new Dictionary<string, Shader>();
		#endregion

		public static Shader Find(string InName)
		{
			if (InName == null)
			{
				return null;
			}
			Shader shader;
			if (!m_shaders.TryGetValue(InName, out shader) || !shader)
			{
				shader = new Shader();
				shader.name = InName;
				m_shaders[InName] = shader;
			}
			return shader;
		}

		public bool isSupported
		{
			get { return true; }
		}
	}

	/// <summary>
	/// A material: a shader and named colours, numbers and textures ("_Color" is color, "_MainTex" is
	/// mainTexture).
	/// </summary>
	public class Material : Object
	{
		#region Fields
		private Shader m_shader;
		private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		private int m_renderQueue = 2000;
		#endregion

		#region Construction
		public Material(Shader InShader)
		{
			m_shader = InShader;
			name = "New Material";
		}

		/// <summary>
		/// A copy of another material with all its properties.
		/// </summary>
		public Material(Material InSource)
		{
			m_shader = InSource.m_shader;
			m_colors = new Dictionary<string, Color>(InSource.m_colors);
			m_floats = new Dictionary<string, float>(InSource.m_floats);
			m_textures = new Dictionary<string, Texture>(InSource.m_textures);
			m_renderQueue = InSource.m_renderQueue;
			name = InSource.name;
		}

		public Material(string InContents) : this(Shader.Find("Diffuse"))
		{
		}

		internal override Object CloneAsset()
		{
			return new Material(this);
		}
		#endregion

		#region Properties
		public Shader shader
		{
			get { return m_shader; }
			set { m_shader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public int renderQueue
		{
			get { return m_renderQueue; }
			set { m_renderQueue = value; }
		}

		public void SetColor(string InName, Color InColor)
		{
			m_colors[InName] = InColor;
		}

		/// <summary>
		/// The colour set under the name; white when none was (a blank material).
		/// </summary>
		public Color GetColor(string InName)
		{
			Color value;
			return m_colors.TryGetValue(InName, out value) ? value : Color.white;
		}

		public void SetFloat(string InName, float InValue)
		{
			m_floats[InName] = InValue;
		}

		public float GetFloat(string InName)
		{
			float value;
			return m_floats.TryGetValue(InName, out value) ? value : 0f;
		}

		public void SetTexture(string InName, Texture InTexture)
		{
			m_textures[InName] = InTexture;
		}

		public Texture GetTexture(string InName)
		{
			Texture value;
			return m_textures.TryGetValue(InName, out value) ? value : null;
		}

		/// <summary>
		/// Placeholder shaders declare whatever the scripts use: a property counts once set, and the
		/// common ones always do.
		/// </summary>
		public bool HasProperty(string InName)
		{
			return m_colors.ContainsKey(InName) || m_floats.ContainsKey(InName) || m_textures.ContainsKey(InName) || InName == "_Color" || InName == "_MainTex";
		}

		public void CopyPropertiesFromMaterial(Material InSource)
		{
			m_colors = new Dictionary<string, Color>(InSource.m_colors);
			m_floats = new Dictionary<string, float>(InSource.m_floats);
			m_textures = new Dictionary<string, Texture>(InSource.m_textures);
		}
		#endregion
	}

	/// <summary>
	/// Draws an object (headless: remembers its materials). Reading material makes this renderer's own copy
	/// of the shared material, like Unity; a renderer without one gets a blank placeholder.
	/// </summary>
	public class Renderer : Component
	{
		#region Fields
		private bool m_enabled = true;
		private Material[] m_sharedMaterials = new Material[0];
		private bool m_castShadows = true;
		private bool m_receiveShadows = true;
		private int m_sortingOrder;
		[NonSerialized]
		private bool m_materialInstanced;
		#endregion

		#region Properties
		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>
		/// True while enabled on an active object whose position lies inside Camera.main's viewport.
		/// </summary>
		public bool isVisible
		{
			get
			{
				if (m_destroyed || !m_enabled || !m_gameObject.activeInHierarchy)
				{
					return false;
				}
				Camera camera = Camera.main;
				if ((object)camera == null)
				{
					return false;
				}
				Vector3 v = camera.WorldToViewportPoint(transform.position);
				return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
			}
		}

		public bool castShadows
		{
			get { return m_castShadows; }
			set { m_castShadows = value; }
		}

		public bool receiveShadows
		{
			get { return m_receiveShadows; }
			set { m_receiveShadows = value; }
		}

		public int sortingOrder
		{
			get { return m_sortingOrder; }
			set { m_sortingOrder = value; }
		}

		/// <summary>
		/// A box at the object's position the size of its world scale.
		/// </summary>
		public Bounds bounds
		{
			get { return new Bounds(transform.position, transform.lossyScale); }
		}
		#endregion

		#region Materials
		public Material sharedMaterial
		{
			get
			{
				if (m_sharedMaterials.Length == 0 || (object)m_sharedMaterials[0] == null)
				{
					Material blank = new Material(Shader.Find("Diffuse"));
					blank.name = "Default-Diffuse";
					SetFirst(blank);
				}
				return m_sharedMaterials[0];
			}
			set
			{
				SetFirst(value);
				m_materialInstanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_sharedMaterials.Clone(); }
			set
			{
				m_sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
				m_materialInstanced = false;
			}
		}

		/// <summary>
		/// This renderer's own material: the first read copies the shared one (named "... (Instance)").
		/// </summary>
		public Material material
		{
			get
			{
				if (!m_materialInstanced)
				{
					Material instance = new Material(sharedMaterial);
					instance.name = sharedMaterial.name + " (Instance)";
					SetFirst(instance);
					m_materialInstanced = true;
				}
				return m_sharedMaterials[0];
			}
			set
			{
				SetFirst(value);
				m_materialInstanced = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Material first = material;
				return (Material[])m_sharedMaterials.Clone();
			}
			set
			{
				m_sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
				m_materialInstanced = true;
			}
		}

		private void SetFirst(Material InMaterial)
		{
			if (m_sharedMaterials.Length == 0)
			{
				m_sharedMaterials = new Material[1];
			}
			m_sharedMaterials[0] = InMaterial;
		}
		#endregion
	}

	/// <summary>
	/// Renders a mesh.
	/// </summary>
	public class MeshRenderer : Renderer
	{
	}

	/// <summary>
	/// Renders a skinned (animated) mesh.
	/// </summary>
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	/// <summary>
	/// Mesh data: a name and a placeholder shape.
	/// </summary>
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public int[] triangles { get; set; }

		public Mesh()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
		}
	}

	/// <summary>
	/// Holds the mesh a MeshRenderer draws.
	/// </summary>
	public class MeshFilter : Component
	{
		private Mesh m_sharedMesh;

		public Mesh sharedMesh
		{
			get { return m_sharedMesh; }
			set { m_sharedMesh = value; }
		}

		public Mesh mesh
		{
			get
			{
				if ((object)m_sharedMesh == null)
				{
					m_sharedMesh = new Mesh();
				}
				return m_sharedMesh;
			}
			set { m_sharedMesh = value; }
		}
	}
}
