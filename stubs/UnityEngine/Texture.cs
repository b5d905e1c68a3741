// Stand-in for UnityEngine (Unity 4 era): Texture and Texture2D, blank placeholder pictures that can be painted,
// read from the (blank) screen and encoded as PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Format of a texture's pixels (only remembered).
	/// </summary>
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	/// <summary>
	/// A picture with a size.
	/// </summary>
	public class Texture : Object
	{
		protected int m_width;
		protected int m_height;

		public virtual int width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public virtual int height
		{
			get { return m_height; }
			set { m_height = value; }
		}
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

		#region Pixels
		public TextureFormat format
		{
			get { return m_format; }
		}

		public Color GetPixel(int InX, int InY)
		{
			InX = Mathf.Clamp(InX, 0, m_width - 1);
			InY = Mathf.Clamp(InY, 0, m_height - 1);
			return m_pixels[InY * m_width + InX];
		}

		public void SetPixel(int InX, int InY, Color InColor)
		{
			if (InX >= 0 && InY >= 0 && InX < m_width && InY < m_height)
			{
				m_pixels[InY * m_width + InX] = InColor;
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])m_pixels.Clone();
		}

		public void SetPixels(Color[] InColors)
		{
			Array.Copy(InColors, m_pixels, Math.Min(InColors.Length, m_pixels.Length));
		}

		/// <summary>
		/// Copies a block of the screen, which headless is blank black.
		/// </summary>
		public void ReadPixels(Rect InSource, int InDestX, int InDestY)
		{
			for (int y = 0; y < (int)InSource.height; ++y)
			{
				for (int x = 0; x < (int)InSource.width; ++x)
				{
					SetPixel(InDestX + x, InDestY + y, Color.black);
				}
			}
		}

		public void ReadPixels(Rect InSource, int InDestX, int InDestY, bool InRecalculateMipMaps)
		{
			ReadPixels(InSource, InDestX, InDestY);
		}

		public void Apply()
		{
		}

		public void Apply(bool InUpdateMipmaps)
		{
		}

		public bool Resize(int InWidth, int InHeight)
		{
			m_width = Math.Max(1, InWidth);
			m_height = Math.Max(1, InHeight);
			m_pixels = new Color[m_width * m_height];
			return true;
		}
		#endregion

		#region PNG
		/// <summary>
		/// The pixels as a PNG file (8-bit RGBA, rows from the top like any picture file).
		/// </summary>
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[m_height * (1 + m_width * 4)];
			int at = 0;
			for (int y = m_height - 1; y >= 0; --y)
			{
				raw[at++] = 0;
				for (int x = 0; x < m_width; ++x)
				{
					Color c = m_pixels[y * m_width + x];
					raw[at++] = ToByte(c.r);
					raw[at++] = ToByte(c.g);
					raw[at++] = ToByte(c.b);
					raw[at++] = ToByte(c.a);
				}
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				zlib.Write(raw, 0, raw.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)m_width);
			WriteBigEndian(header, 4, (uint)m_height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte ToByte(float InValue)
		{
			return (byte)Math.Round(Math.Clamp(InValue, 0f, 1f) * 255f);
		}

		private static void WriteBigEndian(byte[] InBuffer, int InOffset, uint InValue)
		{
			InBuffer[InOffset] = (byte)(InValue >> 24);
			InBuffer[InOffset + 1] = (byte)(InValue >> 16);
			InBuffer[InOffset + 2] = (byte)(InValue >> 8);
			InBuffer[InOffset + 3] = (byte)InValue;
		}

		private static void WriteChunk(Stream InStream, string InType, byte[] InData)
		{
			byte[] length = new byte[4];
			WriteBigEndian(length, 0, (uint)InData.Length);
			InStream.Write(length, 0, 4);
			byte[] typeAndData = new byte[4 + InData.Length];
			for (int i = 0; i < 4; ++i)
			{
				typeAndData[i] = (byte)InType[i];
			}
			Array.Copy(InData, 0, typeAndData, 4, InData.Length);
			InStream.Write(typeAndData, 0, typeAndData.Length);
			byte[] crc = new byte[4];
			WriteBigEndian(crc, 0, Crc32(typeAndData));
			InStream.Write(crc, 0, 4);
		}

		private static uint Crc32(byte[] InData)
		{
			uint crc = 0xFFFFFFFFu;
			for (int i = 0; i < InData.Length; ++i)
			{
				crc ^= InData[i];
				for (int k = 0; k < 8; ++k)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return crc ^ 0xFFFFFFFFu;
		}
		#endregion
	}
}
