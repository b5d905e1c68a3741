// Stand-in for UnityEngine (Unity 4 era): the Quaternion value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Rotation as a unit quaternion (x, y, z vector part, w scalar part). Follows Unity's
	/// conventions: angles in degrees, Euler angles applied Z first, then X, then Y
	/// (q = qY * qX * qZ), eulerAngles reported in 0..360.
	/// </summary>
	[Serializable]
	public struct Quaternion
	{
		#region Constants
		public const float kEpsilon = 1E-06f;
		#endregion

		#region Fields
		public float x;
		public float y;
		public float z;
		public float w;
		#endregion

		#region Construction
		public Quaternion(float InX, float InY, float InZ, float InW)
		{
			x = InX;
			y = InY;
			z = InZ;
			w = InW;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}
		#endregion

		#region Properties
		/// <summary>
		/// The rotation as Euler angles in degrees, each in 0..360 (Unity's ZXY order). Setting it
		/// replaces the rotation with Euler(value).
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
			set { this = Euler(value); }
		}
		#endregion

		#region Methods
		public override bool Equals(object InOther)
		{
			if (!(InOther is Quaternion))
			{
				return false;
			}
			Quaternion other = (Quaternion)InOther;
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		/// <summary>Unity's text form, one decimal: "(0.0, 0.0, 0.0, 1.0)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
		#endregion

		#region Static methods
		public static float Dot(Quaternion InA, Quaternion InB)
		{
			return InA.x * InB.x + InA.y * InB.y + InA.z * InB.z + InA.w * InB.w;
		}

		/// <summary>Rotation by InZ degrees about z, then InX about x, then InY about y.</summary>
		public static Quaternion Euler(float InX, float InY, float InZ)
		{
			double hx = InX * Mathf.Deg2Rad * 0.5;
			double hy = InY * Mathf.Deg2Rad * 0.5;
			double hz = InZ * Mathf.Deg2Rad * 0.5;
			double cx = Math.Cos(hx), sx = Math.Sin(hx);
			double cy = Math.Cos(hy), sy = Math.Sin(hy);
			double cz = Math.Cos(hz), sz = Math.Sin(hz);
			// qY * qX * qZ written out.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 InEuler)
		{
			return Euler(InEuler.x, InEuler.y, InEuler.z);
		}

		/// <summary>Rotation whose forward (z) axis points along InForward and whose up leans toward InUp.</summary>
		public static Quaternion LookRotation(Vector3 InForward, Vector3 InUp)
		{
			Vector3 fwd = InForward.normalized;
			if (fwd.sqrMagnitude < 0.5f)
			{
				return identity;
			}
			Vector3 right = Vector3.Cross(InUp, fwd);
			if (right.sqrMagnitude < 1e-10f)
			{
				// Up and forward are parallel: take any right axis perpendicular to forward.
				right = Vector3.Cross(Math.Abs(fwd.x) < 0.9f ? Vector3.right : Vector3.up, fwd);
				right = Vector3.Cross(fwd, right);
			}
			right = right.normalized;
			Vector3 up = Vector3.Cross(fwd, right);
			return FromBasis(right, up, fwd);
		}

		public static Quaternion LookRotation(Vector3 InForward)
		{
			return LookRotation(InForward, Vector3.up);
		}

		public static Quaternion Inverse(Quaternion InRotation)
		{
			float sqr = Dot(InRotation, InRotation);
			if (sqr < 1e-20f)
			{
				return identity;
			}
			return new Quaternion(-InRotation.x / sqr, -InRotation.y / sqr, -InRotation.z / sqr, InRotation.w / sqr);
		}

		/// <summary>Angle in degrees between two rotations (0..180).</summary>
		public static float Angle(Quaternion InA, Quaternion InB)
		{
			float dot = Math.Abs(Dot(Normalized(InA), Normalized(InB)));
			return (float)Math.Acos(Math.Min(dot, 1f)) * 2f * Mathf.Rad2Deg;
		}

		/// <summary>Blend along the shorter arc, InT clamped to 0..1, result normalised (Unity's Lerp).</summary>
		public static Quaternion Lerp(Quaternion InFrom, Quaternion InTo, float InT)
		{
			return LerpUnclamped(InFrom, InTo, Mathf.Clamp01(InT));
		}

		public static Quaternion LerpUnclamped(Quaternion InFrom, Quaternion InTo, float InT)
		{
			if (Dot(InFrom, InTo) < 0f)
			{
				InTo = new Quaternion(-InTo.x, -InTo.y, -InTo.z, -InTo.w);
			}
			Quaternion q = new Quaternion(
				InFrom.x + (InTo.x - InFrom.x) * InT,
				InFrom.y + (InTo.y - InFrom.y) * InT,
				InFrom.z + (InTo.z - InFrom.z) * InT,
				InFrom.w + (InTo.w - InFrom.w) * InT);
			return Normalized(q);
		}

		/// <summary>Spherical blend at constant angular speed along the shorter arc, InT clamped to 0..1.</summary>
		public static Quaternion Slerp(Quaternion InFrom, Quaternion InTo, float InT)
		{
			return SlerpUnclamped(InFrom, InTo, Mathf.Clamp01(InT));
		}

		public static Quaternion SlerpUnclamped(Quaternion InFrom, Quaternion InTo, float InT)
		{
			InFrom = Normalized(InFrom);
			InTo = Normalized(InTo);
			double dot = Dot(InFrom, InTo);
			if (dot < 0.0)
			{
				InTo = new Quaternion(-InTo.x, -InTo.y, -InTo.z, -InTo.w);
				dot = -dot;
			}
			if (dot > 0.9995)
			{
				return LerpUnclamped(InFrom, InTo, InT);
			}
			double theta = Math.Acos(Math.Min(dot, 1.0));
			double sinTheta = Math.Sin(theta);
			float a = (float)(Math.Sin((1.0 - InT) * theta) / sinTheta);
			float b = (float)(Math.Sin(InT * theta) / sinTheta);
			return new Quaternion(
				InFrom.x * a + InTo.x * b,
				InFrom.y * a + InTo.y * b,
				InFrom.z * a + InTo.z * b,
				InFrom.w * a + InTo.w * b);
		}
		#endregion

		#region Internals
		private static Quaternion Normalized(Quaternion InValue)
		{
			float mag = (float)Math.Sqrt(Dot(InValue, InValue));
			if (mag < 1e-10f)
			{
				return identity;
			}
			return new Quaternion(InValue.x / mag, InValue.y / mag, InValue.z / mag, InValue.w / mag);
		}

		/// <summary>Quaternion from an orthonormal basis given as the rotated x, y and z axes (matrix columns).</summary>
		internal static Quaternion FromBasis(Vector3 InRight, Vector3 InUp, Vector3 InForward)
		{
			float m00 = InRight.x, m01 = InUp.x, m02 = InForward.x;
			float m10 = InRight.y, m11 = InUp.y, m12 = InForward.y;
			float m20 = InRight.z, m21 = InUp.z, m22 = InForward.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalized(q);
		}

		/// <summary>
		/// Euler angles of a rotation for R = Ry * Rx * Rz: x from -m12, y from m02/m22, z from m10/m11;
		/// at x = +-90 degrees z is set to 0 and y takes the whole turn, as Unity does.
		/// </summary>
		private static Vector3 ToEuler(Quaternion InRotation)
		{
			Quaternion q = Normalized(InRotation);
			double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
			double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
			double m02 = 2.0 * (qx * qz + qw * qy);
			double m10 = 2.0 * (qx * qy + qw * qz);
			double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
			double m12 = 2.0 * (qy * qz - qw * qx);
			double m20 = 2.0 * (qx * qz - qw * qy);
			double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
			double sinX = Math.Max(-1.0, Math.Min(1.0, -m12));
			double ex, ey, ez;
			if (Math.Abs(sinX) < 0.9999995)
			{
				ex = Math.Asin(sinX);
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else
			{
				ex = sinX > 0.0 ? Math.PI * 0.5 : -Math.PI * 0.5;
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			}
			return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
		}

		/// <summary>Radians to degrees in 0..360.</summary>
		private static float WrapDegrees(double InRadians)
		{
			double deg = InRadians * (180.0 / Math.PI);
			deg = deg % 360.0;
			if (deg < 0.0)
			{
				deg += 360.0;
			}
			float result = (float)deg;
			if (result >= 360f)
			{
				result = 0f;
			}
			return result;
		}
		#endregion

		#region Operators
		/// <summary>Combined rotation: InRhs applied first, then InLhs.</summary>
		public static Quaternion operator *(Quaternion InLhs, Quaternion InRhs)
		{
			return new Quaternion(
				InLhs.w * InRhs.x + InLhs.x * InRhs.w + InLhs.y * InRhs.z - InLhs.z * InRhs.y,
				InLhs.w * InRhs.y + InLhs.y * InRhs.w + InLhs.z * InRhs.x - InLhs.x * InRhs.z,
				InLhs.w * InRhs.z + InLhs.z * InRhs.w + InLhs.x * InRhs.y - InLhs.y * InRhs.x,
				InLhs.w * InRhs.w - InLhs.x * InRhs.x - InLhs.y * InRhs.y - InLhs.z * InRhs.z);
		}

		/// <summary>The point InPoint rotated by InRotation.</summary>
		public static Vector3 operator *(Quaternion InRotation, Vector3 InPoint)
		{
			float x2 = InRotation.x * 2f, y2 = InRotation.y * 2f, z2 = InRotation.z * 2f;
			float xx = InRotation.x * x2, yy = InRotation.y * y2, zz = InRotation.z * z2;
			float xy = InRotation.x * y2, xz = InRotation.x * z2, yz = InRotation.y * z2;
			float wx = InRotation.w * x2, wy = InRotation.w * y2, wz = InRotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * InPoint.x + (xy - wz) * InPoint.y + (xz + wy) * InPoint.z,
				(xy + wz) * InPoint.x + (1f - (xx + zz)) * InPoint.y + (yz - wx) * InPoint.z,
				(xz - wy) * InPoint.x + (yz + wx) * InPoint.y + (1f - (xx + yy)) * InPoint.z);
		}

		/// <summary>Unity's equality: the same rotation within a tiny tolerance.</summary>
		public static bool operator ==(Quaternion InA, Quaternion InB)
		{
			return Dot(InA, InB) > 1f - kEpsilon;
		}

		public static bool operator !=(Quaternion InA, Quaternion InB)
		{
			return !(InA == InB);
		}
		#endregion
	}
}
