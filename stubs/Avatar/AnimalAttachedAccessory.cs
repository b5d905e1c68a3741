// Stand-in for the avatar system's AnimalAttachedAccessory: an accessory worn by an avatar.
using UnityEngine;

/// <summary>
/// The component on an accessory's GameObject under an avatar's attach point. It knows its def and
/// its two colours (0 main, 1 secondary), which it also puts on its placeholder renderer.
/// </summary>
public class AnimalAttachedAccessory : MonoBehaviour
{
	#region Fields
	public AnimalAccessoryDef accDef;

	private Color m_mainColor = Color.white;
	private Color m_secondaryColor = Color.white;
	private bool m_detached = false;
	#endregion

	#region Properties
	/// <summary>
	/// True once the avatar has taken it off (its GameObject is being destroyed).
	/// </summary>
	public bool IsDetached
	{
		get { return m_detached; }
	}
	#endregion

	#region Colours
	/// <summary>
	/// Sets colour slot 0 (main) or 1 (secondary); other slots are ignored with a warning.
	/// </summary>
	public void SetColor(int InSlot, Color InColor)
	{
		if (InSlot == 0)
		{
			m_mainColor = InColor;
			AnimalObject.ApplyColor(gameObject, AnimalObject.COLOR_PROPERTY_MAIN, InColor);
		}
		else if (InSlot == 1)
		{
			m_secondaryColor = InColor;
			AnimalObject.ApplyColor(gameObject, AnimalObject.COLOR_PROPERTY_SECONDARY, InColor);
		}
		else
		{
			Debug.LogWarning("AnimalAttachedAccessory: no colour slot " + InSlot);
		}
	}

	public Color GetColor(int InSlot)
	{
		return InSlot == 1 ? m_secondaryColor : m_mainColor;
	}
	#endregion

	#region Detach
	/// <summary>
	/// Called by the avatar when it takes the accessory off.
	/// </summary>
	internal void Detach()
	{
		m_detached = true;
	}
	#endregion
}
