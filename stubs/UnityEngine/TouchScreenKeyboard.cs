// Stand-in for UnityEngine (Unity 4 era): TouchScreenKeyboard, the on-screen keyboard; the host types into the
// last one opened (Current) and closes it.
namespace UnityEngine
{
	/// <summary>
	/// An on-screen keyboard. Open shows one and makes it Current; the host sets its text and then done
	/// (or wasCanceled) the way a person types and presses Done.
	/// </summary>
	public class TouchScreenKeyboard
	{
		#region Fields
		private static TouchScreenKeyboard m_current;

		private string m_text = "";
		private bool m_active = true;
		private bool m_done;
		private bool m_wasCanceled;
		#endregion

		#region Construction
		public TouchScreenKeyboard(string InText, TouchScreenKeyboardType InKeyboardType, bool InAutocorrection, bool InMultiline, bool InSecure, bool InAlert, string InTextPlaceholder)
		{
			m_text = InText ?? "";
			type = InKeyboardType;
			autocorrection = InAutocorrection;
			multiline = InMultiline;
			secure = InSecure;
			alert = InAlert;
			textPlaceholder = InTextPlaceholder ?? "";
		}

		public static TouchScreenKeyboard Open(string InText, TouchScreenKeyboardType InKeyboardType = TouchScreenKeyboardType.Default, bool InAutocorrection = true, bool InMultiline = false, bool InSecure = false, bool InAlert = false, string InTextPlaceholder = "")
		{
			m_current = new TouchScreenKeyboard(InText, InKeyboardType, InAutocorrection, InMultiline, InSecure, InAlert, InTextPlaceholder);
			return m_current;
		}
		#endregion

		#region Static state
		/// <summary>
		/// The last keyboard opened (for the host to type into); null when none since Reset.
		/// </summary>
		public static TouchScreenKeyboard Current
		{
			get { return m_current; }
		}

		/// <summary>
		/// True while a keyboard is open and not finished.
		/// </summary>
		public static bool visible
		{
			get { return m_current != null && m_current.m_active && !m_current.m_done; }
		}

		public static bool hideInput { get; set; }

		internal static void Reset()
		{
			m_current = null;
			hideInput = false;
		}
		#endregion

		#region Instance
		public TouchScreenKeyboardType type { get; private set; }
		public bool autocorrection { get; private set; }
		public bool multiline { get; private set; }
		public bool secure { get; private set; }
		public bool alert { get; private set; }
		public string textPlaceholder { get; private set; }

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}

		/// <summary>
		/// Open until closed by the script or finished by the host.
		/// </summary>
		public bool active
		{
			get { return m_active && !m_done; }
			set { m_active = value; }
		}

		/// <summary>
		/// Set by the host when the person presses Done (or cancels).
		/// </summary>
		public bool done
		{
			get { return m_done; }
			set { m_done = value; }
		}

		/// <summary>
		/// Set by the host when the person cancels; cancelling also finishes the keyboard.
		/// </summary>
		public bool wasCanceled
		{
			get { return m_wasCanceled; }
			set
			{
				m_wasCanceled = value;
				if (value)
				{
					m_done = true;
				}
			}
		}
		#endregion
	}
}
