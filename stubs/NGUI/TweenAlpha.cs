// Stand-in for NGUI 2.x (TweenAlpha): tweens the alpha of a panel or widget.
using UnityEngine;

/// <summary>
/// Fades from alpha from to alpha to. It drives the UIPanel on its object, or else the first
/// UIWidget on its object or below it.
/// </summary>
public class TweenAlpha : UITweener
{
	#region Variables
	public float from = 1f;
	public float to = 1f;
	#endregion

	#region Properties
	public float alpha
	{
		get
		{
			UIPanel panel = GetComponent<UIPanel>();

			if (panel != null)
			{
				return panel.alpha;
			}

			UIWidget widget = GetComponentInChildren<UIWidget>();
			return (widget != null) ? widget.alpha : 0f;
		}
		set
		{
			UIPanel panel = GetComponent<UIPanel>();

			if (panel != null)
			{
				panel.alpha = value;
				return;
			}

			UIWidget widget = GetComponentInChildren<UIWidget>();

			if (widget != null)
			{
				widget.alpha = value;
			}
		}
	}
	#endregion

	#region Functions
	protected override void OnUpdate(float InFactor, bool InIsFinished)
	{
		alpha = Mathf.Lerp(from, to, InFactor);
	}
	#endregion
}
