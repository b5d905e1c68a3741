// Stand-in for the anti-cheat plug-in's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes): a float that
// is kept XOR-obscured in memory with a per-instance key and converts implicitly to and from float.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A float whose bit pattern is stored XOR-ed with a random key chosen when the value is set. A
	/// default (never assigned) instance reads as 0. Arithmetic and comparisons go through the
	/// implicit conversion to float; ++ and -- re-key the result.
	/// </summary>
	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
	{
		#region Fields
		private int m_key;
		private int m_hiddenValue;
		#endregion

		#region Construction
		private ObscuredFloat(float InValue)
		{
			m_key = ObscuredKey.NewIntKey();
			m_hiddenValue = BitConverter.SingleToInt32Bits(InValue) ^ m_key;
		}
		#endregion

		#region Value
		/// <summary>
		/// Returns the plain value (the stored bits XOR-ed back with this instance's key).
		/// </summary>
		public float GetDecrypted()
		{
			return BitConverter.Int32BitsToSingle(m_hiddenValue ^ m_key);
		}
		#endregion

		#region Operators
		public static implicit operator ObscuredFloat(float InValue)
		{
			return new ObscuredFloat(InValue);
		}

		public static implicit operator float(ObscuredFloat InValue)
		{
			return InValue.GetDecrypted();
		}
		#endregion

		#region Object
		public override string ToString()
		{
			return GetDecrypted().ToString();
		}

		public string ToString(string InFormat, IFormatProvider InProvider)
		{
			return GetDecrypted().ToString(InFormat, InProvider);
		}

		public override bool Equals(object InOther)
		{
			if (InOther is ObscuredFloat)
			{
				return Equals((ObscuredFloat)InOther);
			}
			if (InOther is float)
			{
				return GetDecrypted().Equals((float)InOther);
			}
			return false;
		}

		public bool Equals(ObscuredFloat InOther)
		{
			return GetDecrypted().Equals(InOther.GetDecrypted());
		}

		public override int GetHashCode()
		{
			return GetDecrypted().GetHashCode();
		}
		#endregion
	}
}
