// Stand-in for the anti-cheat plug-in's PlayerPrefsObscured (CodeStage.AntiCheat): PlayerPrefs with
// obscured keys and values, stored through the UnityEngine.PlayerPrefs stand-in.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat
{
	/// <summary>
	/// Saves ints, floats and strings into PlayerPrefs under an obscured key with an obscured value.
	/// Both are XOR-ed with the crypto key (the value also with its own key name) and Base64-encoded,
	/// so nothing is readable or editable in the prefs file. Each value carries its type, a checksum
	/// and, while lockToDevice is set, the device's SystemInfo.deviceUniqueIdentifier. A read answers
	/// the default when the key is missing, the type differs, the checksum fails (edited value) or
	/// the value was locked to another device. Values written with plain PlayerPrefs are not read.
	/// </summary>
	public static class PlayerPrefsObscured
	{
		#region Fields
		private const string DEFAULT_CRYPTO_KEY = "ppo-key";
		private const char TYPE_INT = 'i';
		private const char TYPE_FLOAT = 'f';
		private const char TYPE_STRING = 's';
		private const char SEPARATOR = '\n';

		private static string s_cryptoKey = DEFAULT_CRYPTO_KEY;

		/// <summary>
		/// When set, values written from now on carry this device's id and read back as the default on
		/// any other device.
		/// </summary>
		public static bool lockToDevice = false;
		#endregion

		#region Setup
		/// <summary>
		/// Changes the key that keys and values are obscured with. Values written under another key
		/// are no longer found.
		/// </summary>
		public static void SetNewCryptoKey(string InNewKey)
		{
			if (string.IsNullOrEmpty(InNewKey))
			{
				s_cryptoKey = DEFAULT_CRYPTO_KEY;
			}
			else
			{
				s_cryptoKey = InNewKey;
			}
		}
		#endregion

		#region Set
		public static void SetInt(string InKey, int InValue)
		{
			Write(InKey, TYPE_INT, InValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The float is stored by its exact bit pattern, so it reads back unchanged.
		/// </summary>
		public static void SetFloat(string InKey, float InValue)
		{
			int _bits = BitConverter.SingleToInt32Bits(InValue);
			Write(InKey, TYPE_FLOAT, _bits.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static void SetString(string InKey, string InValue)
		{
			Write(InKey, TYPE_STRING, InValue ?? string.Empty);
		}
		#endregion

		#region Get
		public static int GetInt(string InKey, int InDefault)
		{
			string _value = Read(InKey, TYPE_INT);
			int _result;
			if (_value != null && int.TryParse(_value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out _result))
			{
				return _result;
			}
			return InDefault;
		}

		public static float GetFloat(string InKey, float InDefault)
		{
			string _value = Read(InKey, TYPE_FLOAT);
			int _bits;
			if (_value != null && int.TryParse(_value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out _bits))
			{
				return BitConverter.Int32BitsToSingle(_bits);
			}
			return InDefault;
		}

		public static string GetString(string InKey, string InDefault)
		{
			string _value = Read(InKey, TYPE_STRING);
			if (_value != null)
			{
				return _value;
			}
			return InDefault;
		}
		#endregion

		#region Keys
		/// <summary>
		/// Deletes every PlayerPrefs entry, obscured or plain (obscured keys cannot be told apart).
		/// </summary>
		public static void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
		}

		/// <summary>
		/// Writes the prefs to disk at once.
		/// </summary>
		public static void Save()
		{
			PlayerPrefs.Save();
		}
		#endregion

		#region Obscuring
		private static void Write(string InKey, char InType, string InValue)
		{
			string _device = lockToDevice ? SystemInfo.deviceUniqueIdentifier : string.Empty;
			string _payload = InType.ToString() + SEPARATOR + _device + SEPARATOR + InValue;
			string _record = Checksum(_payload).ToString("x8") + SEPARATOR + _payload;
			PlayerPrefs.SetString(EncryptKey(InKey), Obscure(_record, s_cryptoKey + InKey));
		}

		/// <summary>
		/// Returns the plain value stored under the key, or null when it is missing, of another type,
		/// edited, or locked to another device.
		/// </summary>
		private static string Read(string InKey, char InType)
		{
			string _encryptedKey = EncryptKey(InKey);
			if (!PlayerPrefs.HasKey(_encryptedKey))
			{
				return null;
			}

			string _record = Unobscure(PlayerPrefs.GetString(_encryptedKey), s_cryptoKey + InKey);
			if (_record == null)
			{
				return null;
			}

			// checksum \n type \n device \n value (the value may itself hold separators)
			string[] _parts = _record.Split(new char[] { SEPARATOR }, 4);
			if (_parts.Length != 4)
			{
				return null;
			}
			string _payload = _record.Substring(_parts[0].Length + 1);
			if (_parts[0] != Checksum(_payload).ToString("x8"))
			{
				Debug.LogWarning("PlayerPrefsObscured: the value of a key was changed outside the game; the default is used.");
				return null;
			}
			if (_parts[1].Length != 1 || _parts[1][0] != InType)
			{
				return null;
			}
			if (_parts[2].Length > 0 && _parts[2] != SystemInfo.deviceUniqueIdentifier)
			{
				Debug.LogWarning("PlayerPrefsObscured: the value of a key is locked to another device; the default is used.");
				return null;
			}
			return _parts[3];
		}

		private static string EncryptKey(string InKey)
		{
			return Obscure(InKey ?? string.Empty, s_cryptoKey);
		}

		private static string Obscure(string InText, string InKey)
		{
			byte[] _bytes = Encoding.UTF8.GetBytes(InText);
			Xor(_bytes, Encoding.UTF8.GetBytes(InKey));
			// URL-safe Base64 without padding: only letters, digits, '-' and '_' reach the prefs file.
			return Convert.ToBase64String(_bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		private static string Unobscure(string InText, string InKey)
		{
			try
			{
				string _base64 = InText.Replace('-', '+').Replace('_', '/');
				_base64 = _base64.PadRight(_base64.Length + (4 - _base64.Length % 4) % 4, '=');
				byte[] _bytes = Convert.FromBase64String(_base64);
				Xor(_bytes, Encoding.UTF8.GetBytes(InKey));
				return Encoding.UTF8.GetString(_bytes);
			}
			catch (FormatException)
			{
				return null;
			}
		}

		private static void Xor(byte[] InData, byte[] InKey)
		{
			if (InKey.Length == 0)
			{
				return;
			}
			for (int i = 0; i < InData.Length; i++)
			{
				InData[i] = (byte)(InData[i] ^ InKey[i % InKey.Length]);
			}
		}

		/// <summary>
		/// FNV-1a over the payload's UTF-8 bytes.
		/// </summary>
		private static uint Checksum(string InText)
		{
			uint _hash = 2166136261;
			byte[] _bytes = Encoding.UTF8.GetBytes(InText);
			for (int i = 0; i < _bytes.Length; i++)
			{
				_hash = (_hash ^ _bytes[i]) * 16777619;
			}
			return _hash;
		}
		#endregion
	}
}
