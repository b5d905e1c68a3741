/*
 * Runs the end-of-run summary screen as a staged reveal driven by Heartbeat. Each frame, once the
 * on-screen score has caught up with its target, one more stage runs: show the total score and
 * queue the height, then queue the gems, then show each used pickup bonus in turn, and finally
 * award the bonus gems and show the finish button. AddHeight, AddGems and AddScore ease the
 * displayed numbers toward their targets, and their progress gates the next stage. The finish
 * button's handler then picks which screen follows the summary.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Summary : UI
{
	/// <summary>
	/// Countdown in seconds that holds back the bonus hide, the gem award and the finish button
	/// until it reaches zero; set to one second whenever a bonus is shown.
	/// </summary>
	public float m_timer;
	public float m_tidyTweenTime;
	public UIGrid m_grid;
	public GameObject m_height;
	public GameObject m_gameModeTime;
	public GameObject m_gems;
	public GameObject m_bonus;
	public GameObject m_totalscore;
	public GameObject m_buttonFinish;
	public GameObject m_bonusFX;
	public UISprite m_bonusIcon;
	public UILabel m_labelHeight;
	public UILabel m_labelTime;
	public UILabel m_labelBonusCount;
	public UILabel m_labelBonusGems;
	public UILabel m_labelGems;
	public UILabel m_labelGemsFade;
	public UILabel m_labelScore;
	public UILabel m_labelJetpacks;
	public UILabel m_labelMagnets;
	public UILabel m_labelShields;
	public TweenPosition m_tweenScore;
	public TweenPosition m_tweenDoneBtn;
	public TweenScale m_tweenBG1;
	public TweenScale m_tweenBG2;
	public TweenScale m_gemLabelFadeS;
	public TweenAlpha m_gemLabelFadeA;
	public UISprite m_gameModeIcon;
	/// <summary>
	/// Index shared by LevelManager.BonusesUsed and DataHolderPickup.m_pickups, so both lists must
	/// be in the same pickup order.
	/// </summary>
	private int m_bonusIdx;
	/// <summary>
	/// Gems for the bonus on display, moved into m_desiredGems and m_totalGemBonus when that bonus
	/// is hidden.
	/// </summary>
	private int m_currentGemBonus;
	private int m_totalGemBonus;
	private int m_currentScore;
	/// <summary>
	/// Score target, rebuilt every frame in AddScore as m_desiredGems plus m_desiredHeight.
	/// </summary>
	private int m_desiredScore;
	private int m_currentGems;
	private int m_desiredGems;
	private int m_currentHeight;
	private int m_desiredHeight;
	/// <summary>
	/// True while the displayed score equals its target; only then may the next stage run.
	/// </summary>
	private bool m_callNextCountUp = true;
	private bool m_scoreComplete;
	private bool m_gemMultiplierExtreme;
	private float m_counterMultiplier = 1f;
	private float m_scoreTimer;
	private float m_heightTimer;
	private float m_gemsTimer;
	private int m_priorGems;
	
	public override void Initialize()
	{
		base.Initialize();
	}

	public override void OnEnable()
	{
		base.OnEnable();

		// A positive start means the timer needs at least one frame to expire.
		m_timer = Time.deltaTime;
		m_bonusIdx = 0;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		// Guard to ensure summary has been reached
		if (Core.GameManager.ObjectManager.Player.ScreenProgress != Actor_Player.EScreenProgress.SUMMARY)
			return;

		UI_Menu.EModeType thisMode = Core.GameManager.ObjectManager.Menu.ModeIdx;
		
		int idx = (int)thisMode;

		// The mode enum value is used directly as an index into the mode select list.
		string spriteName = Core.GameManager.ObjectManager.Menu.m_modeSelect.m_modes[idx].m_modeSpriteName;
		
		if (m_gameModeIcon.spriteName != spriteName)
		{
			m_gameModeIcon.spriteName = spriteName;
			m_gameModeIcon.MakePixelPerfect();
		}
		
		if( m_timer > 0.0f )
		{
			m_timer -= Time.deltaTime;
		}

		// The else-if chain below runs at most one stage per frame, in the order written.
		if (m_callNextCountUp)
		{
			// Once a shown bonus has had its one second, hide it and credit its gems; the chain
			// below may then show the next bonus in the same frame.
			if( m_bonus.activeSelf == true &&
			    Core.GameManager.ObjectManager.LevelManager.BonusesUsed.Count > 0 &&
			    m_timer <= 0.0f )
			{
				SharedData.SetActiveUI(m_bonus, false);
				
				m_labelBonusGems.text = SharedData.FormatNumber(m_currentGemBonus);

				Core.GameManager.ObjectManager.LevelManager.GemsGained += (ObscuredInt)m_currentGemBonus;

				m_desiredGems += m_currentGemBonus;
				
				m_totalGemBonus += m_currentGemBonus;

				m_currentGemBonus = 0;
			}

			// GEMS mode shows the remaining time in place of height.
			if( m_height.activeSelf == false &&
			    thisMode != UI_Menu.EModeType.GEMS )
			{
				SharedData.SetActiveUI(m_height, true);
			}

			if( m_gameModeTime.activeSelf == false &&
			    thisMode == UI_Menu.EModeType.GEMS	)
			{
				SharedData.SetActiveUI(m_gameModeTime, true);
			}
			
			if( thisMode == UI_Menu.EModeType.GEMS )
			{
				float remaining = 0;
				remaining = (float)Core.GameManager.ObjectManager.Player.TimeRemaining;
				string time = SharedData.FormatTimeMili(remaining);
				
				if (m_labelTime.text != time)
				{
					m_labelTime.text = time;
				}
			}
			// First stage: reveal the score and, outside GEMS mode, queue the height to count up.
			if( m_totalscore.activeSelf == false )
			{
				SharedData.SetActiveUI(m_totalscore, true);
				
				if( thisMode != UI_Menu.EModeType.GEMS )
				{
					m_desiredHeight += (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
				}

				SharedData.PlayMusic("Music Summary");
			}			
			else if( m_gems.activeSelf == false )
			{
				// Second stage: queue the run's gems to count up.
				SharedData.SetActiveUI(m_gems, true);

				m_desiredGems += (int)Core.GameManager.ObjectManager.LevelManager.GemsGained;
			}
			else if( m_bonus.activeSelf == false &&
			         m_bonusIdx < Core.GameManager.ObjectManager.LevelManager.BonusesUsed.Count &&
			         thisMode != UI_Menu.EModeType.SPEED )
			{
				// Pickups used zero times are skipped, one index per frame.
				if( Core.GameManager.ObjectManager.LevelManager.BonusesUsed[m_bonusIdx] <= 0 )
				{
					++m_bonusIdx;

					return;
				}

				SharedData.SetActiveUI(m_bonus, true);

				DataHolder_Pickup.PickupInfo pickupInfo = Core.GameManager.ObjectManager.DataHolderPickup.m_pickups[m_bonusIdx];

				int count = Core.GameManager.ObjectManager.LevelManager.BonusesUsed[m_bonusIdx];

				// For example, 3 uses of a pickup whose m_useBonus is 10 gives 30 gems.
				m_currentGemBonus = count * pickupInfo.m_useBonus;

				m_labelBonusCount.text = SharedData.FormatNumber(count);
				m_labelBonusGems.text = "+" + SharedData.FormatNumber(m_currentGemBonus);

				m_bonusIcon.spriteName = pickupInfo.m_spriteName;
				m_bonusIcon.MakePixelPerfect();

				++m_bonusIdx;

				m_timer = 1.0f;

				SharedData.PlayAudio("Items Summary");
			}
			else if( !m_gemMultiplierExtreme &&
			         thisMode == UI_Menu.EModeType.EXTREME )
			{
				// EXTREME mode doubles only the amount awarded below, not the gem count on screen.
				m_totalGemBonus *= 2;
				
				m_gemMultiplierExtreme = true;
			}
			else if( ! m_scoreComplete && m_timer <= 0.0f )
			{
				// Awards the bonus total once; m_scoreComplete keeps this from running again.
				Core.StatManager.ExternalAddGems(m_totalGemBonus);

				m_scoreComplete = true;
			}
			else if( m_buttonFinish.activeSelf == false && m_timer <= 0.0f )
			{
				SharedData.SetActiveUI(m_buttonFinish, true);

				TidyUp();
			}
		}

		UpdateGemAudio();
		
		// SPEED mode shows the survival time in the score label in place of the counted score.
		if( thisMode == UI_Menu.EModeType.SPEED )
		{
			float remaining = 0;
			remaining = (float)Core.GameManager.ObjectManager.Player.SurviveTime;
			string time = SharedData.FormatTimeMili(remaining);
			
			if (m_labelScore.text != time)
			{
				m_labelScore.text = time;
			}
		}
		else
		{
			m_labelScore.text = SharedData.FormatNumber(m_currentScore);
		}
		
		m_labelGems.text = "+" + SharedData.FormatNumber(m_currentGems);
		m_labelGemsFade.text = "+" + SharedData.FormatNumber(m_currentGems);
		m_labelHeight.text = SharedData.FormatNumber(m_currentHeight);

		// m_desiredScore is refreshed only in AddScore below, so this compares against the
		// previous frame's target.
		m_callNextCountUp = (m_currentScore == m_desiredScore);

		AddHeight();

		AddGems();

		AddScore();
	}

	/// <summary>
	/// Chooses the next screen by priority: Joey unlock, Joey transfer, login prompt, then
	/// leaderboard.
	/// </summary>
	public void BtnClicked_SummaryFinish()
	{
		Core.AnimalJamManager.GetJoeyUnlockStatus();

		Actor_Player.EScreenProgress screenProgress = Core.GameManager.ObjectManager.Player.ScreenProgress;

		// Each branch is skipped if the player is already on that screen, which lets a later
		// branch run.
		if( Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= Core.StatManager.JoeyHeightRequired &&
		    Core.StatManager.GetJoeyUnlocked() == false &&
		    screenProgress != Actor_Player.EScreenProgress.JOEY_UNLOCKED )
		{
			Debug.Log( "BtnClicked_SummaryFinish: Set JOEY_UNLOCKED" );

			Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_UNLOCKED;
		}
		else if( Core.AnimalJamManager.InternetConnected &&
		         Core.AnimalJamManager.IsLoggedIn &&
		         Core.StatManager.GetJoeyUnlocked() &&
		         Core.StatManager.GetJoeyTransfered() == false &&
		         Core.StatManager.GetJoeyTransferedUser() == false &&
		         screenProgress != Actor_Player.EScreenProgress.JOEY_TRANSFERED )
		{
			Debug.Log( "BtnClicked_SummaryFinish: Set JOEY_TRANSFERED" );

			Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_TRANSFERED;
		}
		else if( Core.AnimalJamManager.InternetConnected &&
		         Core.AnimalJamManager.IsLoggedIn == false &&
		         Core.StatManager.GetLoginPrompted() == false &&
		         screenProgress != Actor_Player.EScreenProgress.LOGIN )
		{
			Debug.Log( "BtnClicked_SummaryFinish: Set LOGIN" );

			Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LOGIN;
		}
		else if( screenProgress != Actor_Player.EScreenProgress.LEADERBOARD )
		{
			Debug.Log( "BtnClicked_SummaryFinish: Set LEADERBOARD" );

			Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
		}
	}
	
	private void AddScore()
	{
		// The score target is always the sum of the gem and height targets.
		m_desiredScore = m_desiredGems + m_desiredHeight;

		if( m_currentScore < m_desiredScore )
		{
			// Lerp clamps the timer to 0..1, so at 0.5 a count going from 0 to 100 reads 50; it
			// reaches the target once the timer passes 1.
			m_currentScore = Mathf.FloorToInt(Mathf.Lerp(m_currentScore, m_desiredScore, m_scoreTimer));

			m_scoreTimer += Time.deltaTime * m_counterMultiplier;
		}
		else
		{
			m_scoreTimer = 0.0f;
		}
		
		// Keeps the count between zero and the target, including when the target drops.
		m_currentScore = Mathf.Clamp(m_currentScore, 0, m_desiredScore);
	}
	
	private void AddHeight()
	{
		if( m_currentHeight < m_desiredHeight )
		{
			m_currentHeight = Mathf.FloorToInt(Mathf.Lerp(m_currentHeight, m_desiredHeight, m_heightTimer));
			
			m_heightTimer += Time.deltaTime * m_counterMultiplier;
		}
		else
		{
			m_heightTimer = 0.0f;
		}
		
		m_currentHeight = Mathf.Clamp(m_currentHeight, 0, m_desiredHeight);
	}
	
	private void AddGems()
	{
		if( m_currentGems < m_desiredGems )
		{
			// The bonus effect stays on only while gems are still counting up.
			m_bonusFX.SetActive(true);

			m_currentGems = Mathf.FloorToInt(Mathf.Lerp(m_currentGems, m_desiredGems, m_gemsTimer));
			
			m_gemsTimer += Time.deltaTime * m_counterMultiplier;
		}
		else
		{
			m_bonusFX.SetActive(false);
			
			m_gemsTimer = 0.0f;
		}
		
		m_currentGems = Mathf.Clamp(m_currentGems, 0, m_desiredGems);
	}

	private void UpdateGemAudio()
	{
		// Plays the counter sound on every frame in which the displayed gem count changes.
		if (m_priorGems != m_currentGems)
		{
			SharedData.PlayAudio("Menu Gem Counter");

			m_priorGems = m_currentGems;
		}
	}
	
	private void TidyUp()
	{
		// All four tweens run forward over m_tidyTweenTime.
		m_tweenScore.duration = m_tidyTweenTime;
		m_tweenScore.Reset();
		m_tweenScore.Play(true);

		m_tweenBG1.Reset();
		m_tweenBG1.duration = m_tidyTweenTime;
		m_tweenBG1.Play(true);
		
		m_tweenBG2.Reset();
		m_tweenBG2.duration = m_tidyTweenTime;
		m_tweenBG2.Play(true);
		
		m_tweenDoneBtn.Reset();
		m_tweenDoneBtn.duration = m_tidyTweenTime;
		m_tweenDoneBtn.Play(true);
	}
}
