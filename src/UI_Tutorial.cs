/*
 * Runs a three-page tutorial pager whose current page starts at 1 and is kept within 1 to 3 by the
 * click handlers; that page decides which position tweens play. A Next click slides the outgoing
 * page from m_zero to m_lDist while the incoming page comes from m_rDist to m_zero, and Prev
 * mirrors this. Page1, Page2 and Page3 each activate their page, restart its tween, light the
 * matching dot and swap the arrow buttons. None of them deactivates a page, so outgoing pages are
 * only moved by their tweens.
 */
using UnityEngine;

public class UI_Tutorial : UI
{
	public TweenPosition m_tweenpg1;
    public TweenPosition m_tweenpg2;
    public TweenPosition m_tweenpg3;
	public GameObject m_page1;
	public GameObject m_page2;
	public GameObject m_page3;
	public Vector3 m_rDist;
	public Vector3 m_lDist;
	public Vector3 m_zero;
	public int m_currentPage; 
	public float m_tweenDuration;
	
	public UISprite m_dot1;
	public UISprite m_dot2;
	public UISprite m_dot3;
	public Color m_enabledColor;
	public Color m_disabledColor;
	
	
	public GameObject m_disabledButtonR;
	public GameObject m_disabledButtonL;
	public GameObject m_nextButton;
	public GameObject m_prevButton;

	/// <summary>
	/// Page 1 plays with whatever from and to values it already has, since only PrevClick assigns
	/// them.
	/// </summary>
	public override void Initialize ()
	{
		base.Initialize();
			
		Page1 ();
		m_currentPage = 1;
	}
	public void NextClick()
	{	
		// Clearing every callback first stops one left by an unfinished earlier slide from firing
		// after this one.
		m_tweenpg1.callWhenFinished = null;
        m_tweenpg2.callWhenFinished = null;
	    m_tweenpg3.callWhenFinished = null;
		// Clamp at 3, so Next on the last page replays the page-3 slide.
		if (m_currentPage >= 1 && m_currentPage < 3)
			m_currentPage++;
		if (m_currentPage == 1)
			Page1 ();		
		if (m_currentPage == 2)
		{
			// Example: Next from page 1 makes this 2, so page 2 moves in from m_rDist while page 1
			// leaves towards m_lDist.
			m_tweenpg2.from = m_rDist;
			m_tweenpg2.to = m_zero;
			
			m_tweenpg1.from = m_zero;
			m_tweenpg1.to = m_lDist;
			
			m_tweenpg1.Reset();
			m_tweenpg1.Play (true);
			m_tweenpg1.callWhenFinished = "Page2_Done";
			Page2 ();
		}
		if (m_currentPage == 3)
		{
			m_tweenpg3.from = m_rDist;
			m_tweenpg3.to = m_zero;
			
			m_tweenpg2.from = m_zero;
			m_tweenpg2.to = m_lDist;
			
			m_tweenpg2.Reset();
			m_tweenpg2.Play (true);
			m_tweenpg2.callWhenFinished = "Page3_Done";
			Page3 ();
		}
	}
	public void PrevClick()
	{
	    m_tweenpg1.callWhenFinished = null;
        m_tweenpg2.callWhenFinished = null;
        m_tweenpg3.callWhenFinished = null;
        // Clamp at 1, so Prev on the first page replays the page-1 slide.
        if (m_currentPage >= 2 && m_currentPage <= 3)
	        m_currentPage--;
		if (m_currentPage == 1)
		{
			
			m_tweenpg1.from = m_lDist;
			m_tweenpg1.to = m_zero;
			
			m_tweenpg2.from = m_zero;
			m_tweenpg2.to = m_rDist;
			
			m_tweenpg2.Reset();
			m_tweenpg2.Play (true);
			m_tweenpg2.callWhenFinished = "Page1_Done";
			Page1 ();
		}
		if (m_currentPage == 2)
		{
			m_tweenpg2.from = m_lDist;
			m_tweenpg2.to = m_zero;
			
			m_tweenpg3.from = m_zero;
			m_tweenpg3.to = m_rDist;
			
			m_tweenpg3.Reset();
			m_tweenpg3.Play (true);
			m_tweenpg3.callWhenFinished = "Page2_Done";
			Page2 ();
		}
		if (m_currentPage == 3)
		{
			Page3 ();
		}
		
	}
	/// <summary>
	/// Does not touch the Next button; Page2 is what turns it back on after Page3 hides it.
	/// </summary>
	public void Page1()
	{
		m_page1.SetActive(true);
		m_tweenpg1.duration = m_tweenDuration;
		m_tweenpg1.Reset();
		m_tweenpg1.Play (true);
		m_dot1.color = m_enabledColor;
		m_dot2.color = m_disabledColor;
		m_dot3.color = m_disabledColor;
		m_prevButton.SetActive(false);
		m_disabledButtonL.SetActive(true);
		
	}
	public void Page2()
	{	
		m_page2.SetActive(true);
		m_tweenpg2.duration = m_tweenDuration;
		m_tweenpg2.Reset();
		m_tweenpg2.Play (true);
		m_dot2.color = m_enabledColor;
		m_dot1.color = m_disabledColor;
		m_dot3.color = m_disabledColor;
		m_disabledButtonR.SetActive(false);
		m_disabledButtonL.SetActive(false);
		m_nextButton.SetActive(true);
		m_prevButton.SetActive(true);
		
	}
	public void Page3()
	{
		m_page3.SetActive(true);
		m_tweenpg3.duration = m_tweenDuration;
		m_tweenpg3.Reset();
		m_tweenpg3.Play (true);
		m_dot3.color = m_enabledColor;
		m_dot2.color = m_disabledColor;
		m_dot1.color = m_disabledColor;
		m_nextButton.SetActive(false);
		m_disabledButtonR.SetActive(true);
		
	}
	/// <summary>
	/// These handlers are found by the method names stored in callWhenFinished, so renaming one
	/// breaks that link.
	/// </summary>
	public void Page1_Done()
	{
		m_tweenpg1.callWhenFinished = null;
	}
	public void Page2_Done()
	{
		m_tweenpg2.callWhenFinished = null;
	}
	public void Page3_Done()
	{
		m_tweenpg3.callWhenFinished = null;
	}
}
