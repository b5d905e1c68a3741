// Stand-in for UnityEngine (Unity 4 era): Renderer (MeshRenderer), Material and Shader. Nothing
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
	}

	/// <summary>
	/// A material: a shader and named colours.
	/// </summary>
	public class Material : Object
	{
		#region Fields
		private Shader m_shader;
		private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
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
			name = InSource.name;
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

		public void SetColor(string InName, Color InColor)
		{
			m_colors[InName] = InColor;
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
}
