// Stand-in for NGUI 2.x (UISlider): a 0..1 slider; headless: the value scales its foreground and
// is reported by message when it changes.
using UnityEngine;

/// <summary>
/// Slider holding a value from 0 to 1 (snapped to numberOfSteps when that is above 1). A change
/// scales foreground along its direction and sends functionName ("OnSliderChange") with the new
/// value to eventReceiver (no message while it is null), then calls onValueChange.
/// </summary>
public class UISlider : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
	}

	public delegate void OnValueChange(float InValue);

	#region Variables
	/// <summary>
	/// The slider reporting a change, during its message.
	/// </summary>

	/// <summary>
	/// The filled bar; its scale at start is the full size.
	/// </summary>
	public Transform	foreground;
	public Direction	direction = Direction.Horizontal;
	public GameObject	eventReceiver;
	public string		functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	public int			numberOfSteps = 0;

	[SerializeField] private float	m_rawValue = 1f;
	private bool	m_initDone = false;
	private Vector3	m_fullSize = Vector3.one;
	#endregion

	#region Properties
	public float sliderValue
	{
		get
		{
			float val = m_rawValue;

			if (numberOfSteps > 1)
			{
				val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			return val;
		}
		set { Set(value, false); }
	}
	#endregion

	#region Functions
	void Start()
	{
		Init();
		Set(m_rawValue, true);
	}

	private void Init()
	{
		m_initDone = true;

		if (foreground != null)
		{
			m_fullSize = foreground.localScale;
		}
	}

	private void Set(float InValue, bool InForce)
	{
		if (!m_initDone)
		{
			Init();
		}

		float val = Mathf.Clamp01(InValue);

		if (val < 0.001f)
		{
			val = 0f;
		}

		float before = sliderValue;
		m_rawValue = val;
		float after = sliderValue;

		if (!InForce && before == after)
		{
			return;
		}

		if (foreground != null)
		{
			Vector3 size = m_fullSize;

			if (direction == Direction.Horizontal)
			{
				size.x *= after;
			}
			else
			{
				size.y *= after;
			}
			foreground.localScale = size;
		}

		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
		}

		if (onValueChange != null)
		{
			onValueChange(after);
		}
	}
	#endregion
}
