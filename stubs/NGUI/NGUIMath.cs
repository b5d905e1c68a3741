// Stand-in for NGUI 2.x (NGUIMath): the spring and rectangle maths used by panels.
using UnityEngine;

/// <summary>
/// Frame-rate independent springs (stepped per millisecond, like the UI does) and rectangle
/// constraints.
/// </summary>
public static class NGUIMath
{
	#region Functions
	public static Vector3 SpringLerp(Vector3 InFrom, Vector3 InTo, float InStrength, float InDeltaTime)
	{
		return InFrom + (InTo - InFrom) * SpringAmount(InStrength, InDeltaTime);
	}

	/// <summary>
	/// Lets a velocity run for InDeltaTime while it loses InStrength thousandths every
	/// millisecond; returns the distance covered and leaves the slowed velocity in InVelocity.
	/// </summary>
	public static Vector3 SpringDampen(ref Vector3 InVelocity, float InStrength, float InDeltaTime)
	{
		int ms = Milliseconds(InDeltaTime);
		float keep = 1f - InStrength * 0.001f;
		float keepAll = Mathf.Pow(keep, ms);
		// Each millisecond moves 0.06 of the velocity at that time: a geometric series.
		float steps = (keep == 1f) ? ms : (1f - keepAll) / (1f - keep);
		Vector3 offset = InVelocity * (0.06f * steps);
		InVelocity = InVelocity * keepAll;
		return offset;
	}

	/// <summary>
	/// The offset that moves the rectangle (InMinRect, InMaxRect) inside the area
	/// (InMinArea, InMaxArea). A rectangle larger than the area only has to cover it.
	/// </summary>
	public static Vector2 ConstrainRect(Vector2 InMinRect, Vector2 InMaxRect, Vector2 InMinArea, Vector2 InMaxArea)
	{
		Vector2 offset = Vector2.zero;
		float contentX = InMaxRect.x - InMinRect.x;
		float contentY = InMaxRect.y - InMinRect.y;
		float areaX = InMaxArea.x - InMinArea.x;
		float areaY = InMaxArea.y - InMinArea.y;

		if (contentX > areaX)
		{
			float diff = contentX - areaX;
			InMinArea.x -= diff;
			InMaxArea.x += diff;
		}

		if (contentY > areaY)
		{
			float diff = contentY - areaY;
			InMinArea.y -= diff;
			InMaxArea.y += diff;
		}

		if (InMinRect.x < InMinArea.x)
		{
			offset.x += InMinArea.x - InMinRect.x;
		}
		if (InMaxRect.x > InMaxArea.x)
		{
			offset.x -= InMaxRect.x - InMaxArea.x;
		}
		if (InMinRect.y < InMinArea.y)
		{
			offset.y += InMinArea.y - InMinRect.y;
		}
		if (InMaxRect.y > InMaxArea.y)
		{
			offset.y -= InMaxRect.y - InMaxArea.y;
		}
		return offset;
	}

	private static int Milliseconds(float InDeltaTime)
	{
		return Mathf.RoundToInt(Mathf.Min(InDeltaTime, 1f) * 1000f);
	}

	private static float SpringAmount(float InStrength, float InDeltaTime)
	{
		float step = InStrength * 0.001f;

		if (step >= 1f)
		{
			return 1f;
		}
		return 1f - Mathf.Pow(1f - step, Milliseconds(InDeltaTime));
	}
	#endregion
}
