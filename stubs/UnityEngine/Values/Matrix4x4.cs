// Stand-in for UnityEngine (Unity 4 era): the Matrix4x4 value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// 4x4 float matrix for transforms and camera projection. Fields are named mRowColumn; the
	/// single-index indexer runs column by column like Unity's (index = row + column * 4). Points are
	/// column vectors: M * p, translation in the last column.
	/// </summary>
	[Serializable]
	public struct Matrix4x4
	{
		#region Fields
		public float m00;
		public float m10;
		public float m20;
		public float m30;
		public float m01;
		public float m11;
		public float m21;
		public float m31;
		public float m02;
		public float m12;
		public float m22;
		public float m32;
		public float m03;
		public float m13;
		public float m23;
		public float m33;
		#endregion

		#region Static values
		public static Matrix4x4 zero
		{
			get { return new Matrix4x4(); }
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}
		#endregion

		#region Indexers
		/// <summary>Element at InRow, InColumn.</summary>
		public float this[int InRow, int InColumn]
		{
			get { return this[InRow + InColumn * 4]; }
			set { this[InRow + InColumn * 4] = value; }
		}

		/// <summary>Element by column-major index 0..15.</summary>
		public float this[int InIndex]
		{
			get
			{
				switch (InIndex)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (InIndex)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}
		#endregion

		#region Properties
		public bool isIdentity
		{
			get { return this == identity; }
		}

		public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 r = new Matrix4x4();
				for (int row = 0; row < 4; row++)
				{
					for (int col = 0; col < 4; col++)
					{
						r[row, col] = this[col, row];
					}
				}
				return r;
			}
		}

		/// <summary>The inverse matrix (by cofactors, in double); zero when the matrix is singular.</summary>
		public Matrix4x4 inverse
		{
			get { return Inverse(this); }
		}

		public float determinant
		{
			get
			{
				double[] a = ToArray(this);
				double[] inv = Cofactors(a);
				return (float)(a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12]);
			}
		}
		#endregion

		#region Methods
		public Vector4 GetColumn(int InIndex)
		{
			return new Vector4(this[0, InIndex], this[1, InIndex], this[2, InIndex], this[3, InIndex]);
		}

		public Vector4 GetRow(int InIndex)
		{
			return new Vector4(this[InIndex, 0], this[InIndex, 1], this[InIndex, 2], this[InIndex, 3]);
		}

		public void SetColumn(int InIndex, Vector4 InColumn)
		{
			this[0, InIndex] = InColumn.x;
			this[1, InIndex] = InColumn.y;
			this[2, InIndex] = InColumn.z;
			this[3, InIndex] = InColumn.w;
		}

		public void SetRow(int InIndex, Vector4 InRow)
		{
			this[InIndex, 0] = InRow.x;
			this[InIndex, 1] = InRow.y;
			this[InIndex, 2] = InRow.z;
			this[InIndex, 3] = InRow.w;
		}

		/// <summary>Transforms a point with the full matrix, dividing by the resulting w (projections).</summary>
		public Vector3 MultiplyPoint(Vector3 InPoint)
		{
			float x = m00 * InPoint.x + m01 * InPoint.y + m02 * InPoint.z + m03;
			float y = m10 * InPoint.x + m11 * InPoint.y + m12 * InPoint.z + m13;
			float z = m20 * InPoint.x + m21 * InPoint.y + m22 * InPoint.z + m23;
			float w = m30 * InPoint.x + m31 * InPoint.y + m32 * InPoint.z + m33;
			if (w != 0f)
			{
				w = 1f / w;
				x *= w;
				y *= w;
				z *= w;
			}
			return new Vector3(x, y, z);
		}

		/// <summary>Transforms a point by the rotation, scale and translation rows only (no projection).</summary>
		public Vector3 MultiplyPoint3x4(Vector3 InPoint)
		{
			return new Vector3(
				m00 * InPoint.x + m01 * InPoint.y + m02 * InPoint.z + m03,
				m10 * InPoint.x + m11 * InPoint.y + m12 * InPoint.z + m13,
				m20 * InPoint.x + m21 * InPoint.y + m22 * InPoint.z + m23);
		}

		/// <summary>Transforms a direction (no translation).</summary>
		public Vector3 MultiplyVector(Vector3 InVector)
		{
			return new Vector3(
				m00 * InVector.x + m01 * InVector.y + m02 * InVector.z,
				m10 * InVector.x + m11 * InVector.y + m12 * InVector.z,
				m20 * InVector.x + m21 * InVector.y + m22 * InVector.z);
		}

		public void SetTRS(Vector3 InPosition, Quaternion InRotation, Vector3 InScale)
		{
			this = TRS(InPosition, InRotation, InScale);
		}

		public override bool Equals(object InOther)
		{
			if (!(InOther is Matrix4x4))
			{
				return false;
			}
			Matrix4x4 other = (Matrix4x4)InOther;
			for (int i = 0; i < 16; i++)
			{
				if (!this[i].Equals(other[i]))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
		}

		/// <summary>Unity's text form: four rows of five-decimal numbers separated by tabs.</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
		#endregion

		#region Static methods
		/// <summary>Translation, then rotation, then scale: M * p = InPosition + InRotation * (InScale * p).</summary>
		public static Matrix4x4 TRS(Vector3 InPosition, Quaternion InRotation, Vector3 InScale)
		{
			Vector3 right = InRotation * new Vector3(InScale.x, 0f, 0f);
			Vector3 up = InRotation * new Vector3(0f, InScale.y, 0f);
			Vector3 fwd = InRotation * new Vector3(0f, 0f, InScale.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = right.x; m.m10 = right.y; m.m20 = right.z;
			m.m01 = up.x; m.m11 = up.y; m.m21 = up.z;
			m.m02 = fwd.x; m.m12 = fwd.y; m.m22 = fwd.z;
			m.m03 = InPosition.x; m.m13 = InPosition.y; m.m23 = InPosition.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Scale(Vector3 InScale)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = InScale.x;
			m.m11 = InScale.y;
			m.m22 = InScale.z;
			m.m33 = 1f;
			return m;
		}

		/// <summary>
		/// OpenGL-style perspective projection, as Unity's: view space looks down -z, clip space z
		/// runs -1 at the near plane to +1 at the far plane. InFov is the vertical field of view in degrees.
		/// </summary>
		public static Matrix4x4 Perspective(float InFov, float InAspect, float InZNear, float InZFar)
		{
			float f = 1f / (float)Math.Tan(InFov * Mathf.Deg2Rad * 0.5f);
			float depth = InZNear - InZFar;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = f / InAspect;
			m.m11 = f;
			m.m22 = (InZFar + InZNear) / depth;
			m.m23 = 2f * InZFar * InZNear / depth;
			m.m32 = -1f;
			return m;
		}

		/// <summary>OpenGL-style orthographic projection (view space looks down -z).</summary>
		public static Matrix4x4 Ortho(float InLeft, float InRight, float InBottom, float InTop, float InZNear, float InZFar)
		{
			Matrix4x4 m = identity;
			m.m00 = 2f / (InRight - InLeft);
			m.m11 = 2f / (InTop - InBottom);
			m.m22 = -2f / (InZFar - InZNear);
			m.m03 = -(InRight + InLeft) / (InRight - InLeft);
			m.m13 = -(InTop + InBottom) / (InTop - InBottom);
			m.m23 = -(InZFar + InZNear) / (InZFar - InZNear);
			return m;
		}

		public static Matrix4x4 Inverse(Matrix4x4 InMatrix)
		{
			double[] a = ToArray(InMatrix);
			double[] inv = Cofactors(a);
			double det = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
			Matrix4x4 r = new Matrix4x4();
			if (det == 0.0)
			{
				return r;
			}
			det = 1.0 / det;
			for (int i = 0; i < 16; i++)
			{
				r[i / 4, i % 4] = (float)(inv[i] * det);
			}
			return r;
		}

		public static Matrix4x4 Transpose(Matrix4x4 InMatrix)
		{
			return InMatrix.transpose;
		}
		#endregion

		#region Internals
		/// <summary>Row-major copy in double: a[row * 4 + col].</summary>
		private static double[] ToArray(Matrix4x4 InMatrix)
		{
			double[] a = new double[16];
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					a[row * 4 + col] = InMatrix[row, col];
				}
			}
			return a;
		}

		/// <summary>Adjugate of a row-major 4x4 matrix (row-major result, not yet divided by the determinant).</summary>
		private static double[] Cofactors(double[] m)
		{
			double[] inv = new double[16];
			inv[0] = m[5] * m[10] * m[15] - m[5] * m[11] * m[14] - m[9] * m[6] * m[15] + m[9] * m[7] * m[14] + m[13] * m[6] * m[11] - m[13] * m[7] * m[10];
			inv[4] = -m[4] * m[10] * m[15] + m[4] * m[11] * m[14] + m[8] * m[6] * m[15] - m[8] * m[7] * m[14] - m[12] * m[6] * m[11] + m[12] * m[7] * m[10];
			inv[8] = m[4] * m[9] * m[15] - m[4] * m[11] * m[13] - m[8] * m[5] * m[15] + m[8] * m[7] * m[13] + m[12] * m[5] * m[11] - m[12] * m[7] * m[9];
			inv[12] = -m[4] * m[9] * m[14] + m[4] * m[10] * m[13] + m[8] * m[5] * m[14] - m[8] * m[6] * m[13] - m[12] * m[5] * m[10] + m[12] * m[6] * m[9];
			inv[1] = -m[1] * m[10] * m[15] + m[1] * m[11] * m[14] + m[9] * m[2] * m[15] - m[9] * m[3] * m[14] - m[13] * m[2] * m[11] + m[13] * m[3] * m[10];
			inv[5] = m[0] * m[10] * m[15] - m[0] * m[11] * m[14] - m[8] * m[2] * m[15] + m[8] * m[3] * m[14] + m[12] * m[2] * m[11] - m[12] * m[3] * m[10];
			inv[9] = -m[0] * m[9] * m[15] + m[0] * m[11] * m[13] + m[8] * m[1] * m[15] - m[8] * m[3] * m[13] - m[12] * m[1] * m[11] + m[12] * m[3] * m[9];
			inv[13] = m[0] * m[9] * m[14] - m[0] * m[10] * m[13] - m[8] * m[1] * m[14] + m[8] * m[2] * m[13] + m[12] * m[1] * m[10] - m[12] * m[2] * m[9];
			inv[2] = m[1] * m[6] * m[15] - m[1] * m[7] * m[14] - m[5] * m[2] * m[15] + m[5] * m[3] * m[14] + m[13] * m[2] * m[7] - m[13] * m[3] * m[6];
			inv[6] = -m[0] * m[6] * m[15] + m[0] * m[7] * m[14] + m[4] * m[2] * m[15] - m[4] * m[3] * m[14] - m[12] * m[2] * m[7] + m[12] * m[3] * m[6];
			inv[10] = m[0] * m[5] * m[15] - m[0] * m[7] * m[13] - m[4] * m[1] * m[15] + m[4] * m[3] * m[13] + m[12] * m[1] * m[7] - m[12] * m[3] * m[5];
			inv[14] = -m[0] * m[5] * m[14] + m[0] * m[6] * m[13] + m[4] * m[1] * m[14] - m[4] * m[2] * m[13] - m[12] * m[1] * m[6] + m[12] * m[2] * m[5];
			inv[3] = -m[1] * m[6] * m[11] + m[1] * m[7] * m[10] + m[5] * m[2] * m[11] - m[5] * m[3] * m[10] - m[9] * m[2] * m[7] + m[9] * m[3] * m[6];
			inv[7] = m[0] * m[6] * m[11] - m[0] * m[7] * m[10] - m[4] * m[2] * m[11] + m[4] * m[3] * m[10] + m[8] * m[2] * m[7] - m[8] * m[3] * m[6];
			inv[11] = -m[0] * m[5] * m[11] + m[0] * m[7] * m[9] + m[4] * m[1] * m[11] - m[4] * m[3] * m[9] - m[8] * m[1] * m[7] + m[8] * m[3] * m[5];
			inv[15] = m[0] * m[5] * m[10] - m[0] * m[6] * m[9] - m[4] * m[1] * m[10] + m[4] * m[2] * m[9] + m[8] * m[1] * m[6] - m[8] * m[2] * m[5];
			return inv;
		}
		#endregion

		#region Operators
		public static Matrix4x4 operator *(Matrix4x4 InLhs, Matrix4x4 InRhs)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					r[row, col] = InLhs[row, 0] * InRhs[0, col] + InLhs[row, 1] * InRhs[1, col] + InLhs[row, 2] * InRhs[2, col] + InLhs[row, 3] * InRhs[3, col];
				}
			}
			return r;
		}

		public static Vector4 operator *(Matrix4x4 InLhs, Vector4 InVector)
		{
			return new Vector4(
				InLhs.m00 * InVector.x + InLhs.m01 * InVector.y + InLhs.m02 * InVector.z + InLhs.m03 * InVector.w,
				InLhs.m10 * InVector.x + InLhs.m11 * InVector.y + InLhs.m12 * InVector.z + InLhs.m13 * InVector.w,
				InLhs.m20 * InVector.x + InLhs.m21 * InVector.y + InLhs.m22 * InVector.z + InLhs.m23 * InVector.w,
				InLhs.m30 * InVector.x + InLhs.m31 * InVector.y + InLhs.m32 * InVector.z + InLhs.m33 * InVector.w);
		}

		public static bool operator ==(Matrix4x4 InA, Matrix4x4 InB)
		{
			return InA.GetColumn(0) == InB.GetColumn(0) && InA.GetColumn(1) == InB.GetColumn(1)
				&& InA.GetColumn(2) == InB.GetColumn(2) && InA.GetColumn(3) == InB.GetColumn(3);
		}

		public static bool operator !=(Matrix4x4 InA, Matrix4x4 InB)
		{
			return !(InA == InB);
		}
		#endregion
	}
}
