// Stand-in for NGUI 2.x (UIInput): a text field shown through a UILabel, headless: selecting it
// opens the on-screen keyboard, whose text it takes each frame; Done submits.
using UnityEngine;

/// <summary>
/// Text field. While selected it shows its text with the caret in its label and follows the
/// on-screen keyboard; when the keyboard is done (or Submit is called) it sends functionName
/// (default "OnSubmit") with the text to eventReceiver (default its own object), then deselects.
/// When empty and not selected the label shows the default text (the label's text at start).
/// </summary>
public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string InText);

	#region Variables
	/// <summary>
	/// The input being submitted, during the submit message.
	/// </summary>

	public UILabel		label;
	/// <summary>
	/// Most characters the keyboard may enter (0 = no limit).
	/// </summary>
	public int			maxChars = 0;
	public string		caratChar = "|";
	public bool			isPassword = false;
	/// <summary>
	/// Start with the label's text as the input's text instead of treating it as the default.
	/// </summary>
	public bool			useLabelTextAtStart = false;
	public Color		activeColor = Color.white;
	public GameObject	eventReceiver;
	public string		functionName = "OnSubmit";
	public OnSubmit		onSubmit;

	private static UIInput s_selected;

	private string				m_text = "";
	private string				m_defaultText = "";
	private Color				m_defaultColor = Color.white;
	private bool				m_doInit = true;
	private TouchScreenKeyboard	m_keyboard;
	#endregion

	#region Properties
	public string text
	{
		get
		{
			Init();
			return m_text;
		}
		set
		{
			Init();
			m_text = (value == null) ? "" : value;
			UpdateLabel();
		}
	}

	/// <summary>
	/// What the label shows while the input is empty and not selected.
	/// </summary>
	public string defaultText
	{
		get
		{
			Init();
			return m_defaultText;
		}
		set
		{
			Init();
			m_defaultText = (value == null) ? "" : value;
			UpdateLabel();
		}
	}

	/// <summary>
	/// Whether this input has the focus; only one input has it at a time.
	/// </summary>
	public bool selected
	{
		get { return s_selected == this; }
		set
		{
			if (value)
			{
				if (s_selected == this)
				{
					return;
				}

				if (s_selected != null)
				{
					s_selected.selected = false;
				}
				s_selected = this;
				Select(true);
			}
			else if (s_selected == this)
			{
				s_selected = null;
				Select(false);
			}
		}
	}
	#endregion

	#region Functions
	/// <summary>
	/// Sends the text like the keyboard's Done key: onSubmit, then functionName to eventReceiver;
	/// the input is deselected afterwards.
	/// </summary>
	public void Submit()
	{
		Init();

		if (onSubmit != null)
		{
			onSubmit(m_text);
		}

		if (eventReceiver == null)
		{
			eventReceiver = gameObject;
		}

		if (!string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, m_text, SendMessageOptions.DontRequireReceiver);
		}

		selected = false;
	}

	void Start()
	{
		Init();
	}

	/// <summary>
	/// Follows the keyboard while selected.
	/// </summary>
	void Update()
	{
		if (m_keyboard == null || !selected)
		{
			return;
		}

		string typed = (m_keyboard.text == null) ? "" : m_keyboard.text;

		if (maxChars > 0 && typed.Length > maxChars)
		{
			typed = typed.Substring(0, maxChars);
			m_keyboard.text = typed;
		}

		if (typed != m_text)
		{
			m_text = typed;
			UpdateLabel();
		}

		if (m_keyboard.done)
		{
			m_keyboard = null;
			Submit();
		}
		else if (m_keyboard.wasCanceled || !m_keyboard.active)
		{
			m_keyboard = null;
			selected = false;
		}
	}

	/// <summary>
	/// Focus message of the UI (sent by the host when the field is tapped, like the UI camera).
	/// </summary>
	void OnSelect(bool InSelected)
	{
		selected = InSelected;
	}

	void OnDisable()
	{
		selected = false;
	}

	private void Init()
	{
		if (!m_doInit)
		{
			return;
		}
		m_doInit = false;

		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}

		if (label != null)
		{
			if (useLabelTextAtStart)
			{
				m_text = label.text;
			}
			m_defaultText = label.text;
			m_defaultColor = label.color;
			label.password = isPassword;
		}
		else
		{
			enabled = false;
		}
	}

	private void Select(bool InSelected)
	{
		Init();

		if (label == null)
		{
			return;
		}

		if (InSelected)
		{
			// The label may have been written directly; its text (unless it is the default text)
			// becomes the text being edited.
			m_text = (!useLabelTextAtStart && label.text == m_defaultText) ? "" : label.text;
			m_keyboard = isPassword
				? TouchScreenKeyboard.Open(m_text, TouchScreenKeyboardType.Default, false, false, true)
				: TouchScreenKeyboard.Open(m_text);
		}
		else if (m_keyboard != null)
		{
			m_keyboard.active = false;
			m_keyboard = null;
		}
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		if (label == null)
		{
			return;
		}

		bool isSelected = selected;

		if (isSelected)
		{
			label.text = m_text + caratChar;
			label.color = activeColor;
		}
		else if (m_text.Length == 0)
		{
			label.text = m_defaultText;
			label.color = m_defaultColor;
		}
		else
		{
			label.text = m_text;
			label.color = activeColor;
		}
		// The default text is a hint, never starred.
		label.password = isPassword && (isSelected || m_text.Length > 0);
	}
	#endregion
}
