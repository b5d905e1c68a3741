// Stand-in for UnityEngine (Unity 4 era): Texture and Texture2D, blank placeholder pictures with a size.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A picture with a size.
	/// </summary>
	public class Texture : Object
	{
		protected int m_width;
		protected int m_height;
	}

	/// <summary>
	/// A blank picture (nothing is drawn headless).
	/// </summary>
	public class Texture2D : Texture
	{
		#region Construction
		/// <summary>
		/// A blank placeholder (Resources).
		/// </summary>
		internal Texture2D() : this(4, 4)
		{
		}

		public Texture2D(int InWidth, int InHeight)
		{
			m_width = Math.Max(1, InWidth);
			m_height = Math.Max(1, InHeight);
		}

		internal override Object CloneAsset()
		{
			return new Texture2D(m_width, m_height);
		}
		#endregion
	}
}
