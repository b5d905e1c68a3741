// The start: the part of the scene's banners that is not code of the game: their show animation
// hid them again (the popups' close buttons are NGUI parts, see SceneUI).
using UnityEngine;

/// <summary>
/// Stand-in for a banner's own show animation (the mode start and mode end banners): once shown it
/// stays for m_seconds of game time, then hides itself. The game only ever shows them.
/// </summary>
public class BannerTimer : MonoBehaviour
{
	#region Variables
	public float m_seconds = 2f;

	private float m_timer;
	#endregion

	#region Unity
	void OnEnable()
	{
		m_timer = m_seconds;
	}

	void Update()
	{
		m_timer -= Time.deltaTime;
		if (m_timer <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
	#endregion
}
