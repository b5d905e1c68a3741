// Stand-in for the anti-cheat plug-in's ObscuredString (CodeStage.AntiCheat.ObscuredTypes): a string
// that is kept XOR-obscured in memory with a per-instance key and converts implicitly to and from string.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A string whose characters are stored XOR-ed with a random key chosen when the value is set.
	/// Like the plug-in's type it is a class: converting a null string gives null and back.
	/// </summary>
	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		#region Fields
		private char m_key;
		private char[] m_hiddenValue;
		#endregion

		#region Construction
		/// <summary>
		/// An empty string (what a serialized field holds before it is set).
		/// </summary>
		public ObscuredString() : this(string.Empty)
		{
		}

		private ObscuredString(string InValue)
		{
			m_key = ObscuredKey.NewCharKey();
			m_hiddenValue = Encrypt(InValue, m_key);
		}
		#endregion

		#region Value
		/// <summary>
		/// Returns the plain string (the stored characters XOR-ed back with this instance's key).
		/// </summary>
		public string GetDecrypted()
		{
			return new string(Encrypt(m_hiddenValue, m_key));
		}

		private static char[] Encrypt(string InValue, char InKey)
		{
			return Encrypt(InValue.ToCharArray(), InKey);
		}

		private static char[] Encrypt(char[] InValue, char InKey)
		{
			char[] _result = new char[InValue.Length];
			for (int i = 0; i < InValue.Length; i++)
			{
				_result[i] = (char)(InValue[i] ^ InKey);
			}
			return _result;
		}
		#endregion

		#region Operators
		public static implicit operator ObscuredString(string InValue)
		{
			if (InValue == null)
			{
				return null;
			}
			return new ObscuredString(InValue);
		}

		public static implicit operator string(ObscuredString InValue)
		{
			if (ReferenceEquals(InValue, null))
			{
				return null;
			}
			return InValue.GetDecrypted();
		}
		#endregion

		#region Object
		public override string ToString()
		{
			return GetDecrypted();
		}

		public override bool Equals(object InOther)
		{
			if (InOther is ObscuredString)
			{
				return Equals((ObscuredString)InOther);
			}
			if (InOther is string)
			{
				return GetDecrypted() == (string)InOther;
			}
			return false;
		}

		public bool Equals(ObscuredString InOther)
		{
			return !ReferenceEquals(InOther, null) && GetDecrypted() == InOther.GetDecrypted();
		}

		public override int GetHashCode()
		{
			return GetDecrypted().GetHashCode();
		}
		#endregion
	}
}
