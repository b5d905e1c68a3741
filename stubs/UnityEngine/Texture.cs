// Stand-in for UnityEngine (Unity 4 era): Texture and Texture2D, blank placeholder pictures that can be painted,
// read from the (blank) screen and encoded as PNG.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Format of a texture's pixels (only remembered).
	/// </summary>
	public enum TextureFormat
	{
		ARGB32 = 5
	}

	/// <summary>
	/// A picture with a size.
	/// </summary>
	public class Texture : Object
	{
		protected int m_width;
		protected int m_height;
	}

	/// <summary>
	/// A picture held as pixels; a new one is blank (transparent black is Unity's "uninitialised"; here it
	/// is clear). ReadPixels copies the screen, which is blank headless.
	/// </summary>
	public class Texture2D : Texture
	{
		#region Fields
		private Color[] m_pixels;
		private TextureFormat m_format;
		#endregion

		#region Construction
		/// <summary>
		/// A blank placeholder (Resources).
		/// </summary>
		internal Texture2D() : this(4, 4)
		{
		}

		public Texture2D(int InWidth, int InHeight) : this(InWidth, InHeight, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int InWidth, int InHeight, TextureFormat InFormat, bool InMipmap)
		{
			m_width = Math.Max(1, InWidth);
			m_height = Math.Max(1, InHeight);
			m_format = InFormat;
			m_pixels = new Color[m_width * m_height];
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = new Texture2D(m_width, m_height, m_format, false);
			Array.Copy(m_pixels, copy.m_pixels, m_pixels.Length);
			return copy;
		}
		#endregion
	}
}
