// Stand-in for the anti-cheat plug-in's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): an int that is
// kept XOR-obscured in memory with a per-instance key and converts implicitly to and from int.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// An int whose value is never held in plain form: it is stored XOR-ed with a random key chosen
	/// when the value is set. A default (never assigned) instance reads as 0. Arithmetic and
	/// comparisons go through the implicit conversion to int; ++ and -- re-key the result.
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		#region Fields
		private int m_key;
		private int m_hiddenValue;
		#endregion

		#region Construction
		private ObscuredInt(int InValue)
		{
			m_key = ObscuredKey.NewIntKey();
			m_hiddenValue = InValue ^ m_key;
		}
		#endregion

		#region Value
		/// <summary>
		/// Returns the plain value (the stored value XOR-ed back with this instance's key).
		/// </summary>
		public int GetDecrypted()
		{
			return m_hiddenValue ^ m_key;
		}
		#endregion

		#region Operators
		public static implicit operator ObscuredInt(int InValue)
		{
			return new ObscuredInt(InValue);
		}

		public static implicit operator int(ObscuredInt InValue)
		{
			return InValue.GetDecrypted();
		}

		public static ObscuredInt operator ++(ObscuredInt InValue)
		{
			return new ObscuredInt(InValue.GetDecrypted() + 1);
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
			if (InOther is ObscuredInt)
			{
				return Equals((ObscuredInt)InOther);
			}
			if (InOther is int)
			{
				return GetDecrypted() == (int)InOther;
			}
			return false;
		}

		public bool Equals(ObscuredInt InOther)
		{
			return GetDecrypted() == InOther.GetDecrypted();
		}

		public override int GetHashCode()
		{
			return GetDecrypted().GetHashCode();
		}
		#endregion
	}

	/// <summary>
	/// Source of the per-instance keys used by the obscured types. Never returns 0, so an assigned
	/// value is never stored in plain form.
	/// </summary>
	internal static class ObscuredKey
	{
		public static int NewIntKey()
		{
			int _key = 0;
			while (_key == 0)
			{
				_key = Random.Shared.Next(int.MinValue, int.MaxValue);
			}
			return _key;
		}

		public static char NewCharKey()
		{
			return (char)Random.Shared.Next(1, 0xD7FF);
		}
	}
}
