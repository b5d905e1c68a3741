// Stand-in for NGUI 2.x (TweenColor): tweens the colour of a widget.
using UnityEngine;

/// <summary>
/// Blends the colour of the first UIWidget on its object or below it from from to to.
/// </summary>
public class TweenColor : UITweener
{
	#region Variables
	public Color from = Color.white;
	public Color to = Color.white;
	#endregion

	#region Properties
	public Color color
	{
		get
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			return (widget != null) ? widget.color : Color.black;
		}
		set
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();

			if (widget != null)
			{
				widget.color = value;
			}
		}
	}
	#endregion

	#region Functions
	protected override void OnUpdate(float InFactor, bool InIsFinished)
	{
		color = new Color(
			Mathf.Lerp(from.r, to.r, InFactor),
			Mathf.Lerp(from.g, to.g, InFactor),
			Mathf.Lerp(from.b, to.b, InFactor),
			Mathf.Lerp(from.a, to.a, InFactor));
	}
	#endregion
}
