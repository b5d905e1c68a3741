// Stand-in for UnityEngine (Unity 4 era): the Rect value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Axis-aligned rectangle: corner (x, y) with width and height. xMin/xMax/yMin/yMax move one
	/// edge and keep the other; center moves the rectangle and keeps its size.
	/// </summary>
	[Serializable]
	public struct Rect
	{
		#region Fields
		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;
		#endregion

		#region Construction
		public Rect(float InX, float InY, float InWidth, float InHeight)
		{
			m_XMin = InX;
			m_YMin = InY;
			m_Width = InWidth;
			m_Height = InHeight;
		}
		#endregion

		#region Properties
		public float x
		{
			get { return m_XMin; }
			set { m_XMin = value; }
		}

		public float y
		{
			get { return m_YMin; }
			set { m_YMin = value; }
		}

		public float width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		/// <summary>Centre point; setting it moves the rectangle and keeps its size.</summary>
		public Vector2 center
		{
			get { return new Vector2(m_XMin + m_Width * 0.5f, m_YMin + m_Height * 0.5f); }
			set
			{
				m_XMin = value.x - m_Width * 0.5f;
				m_YMin = value.y - m_Height * 0.5f;
			}
		}
		#endregion

		#region Methods
		public override bool Equals(object InOther)
		{
			if (!(InOther is Rect))
			{
				return false;
			}
			Rect other = (Rect)InOther;
			return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
		}

		/// <summary>Unity's text form: "(x:0.00, y:0.00, width:1.00, height:1.00)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
		#endregion
	}
}
