using UnityEngine;

/// <summary>
/// Places an object from its own X/Y plus the level scroll since InitValues, and optionally sways
/// it sideways.
/// </summary>
public class Moveable : Actor
{
    protected Vector3 m_position = new Vector3();
    private float m_coordX = 0.0f;          // Where is it on the x axis relative to the center.
    private float m_coordY = 0.0f;          // Where is it on the y axis relative to the center.
    private float m_moveSpeed = 0.0f;
    private bool m_valuesInit = false;      // Flag to check if values have been initialized.

    private bool m_moveRight = false;       // Check if we are currently moving right or left.

    private bool m_limitMovement = true;

    private float m_MoveLevelDiffY = 0.0f;

    public Vector3 Position
    {
        get { return m_position; }  // Fetch only
    }

    public virtual void InitValues(float InCoordX, float InCoordY, bool ResetPosition = false)
    {
        m_coordX = InCoordX;
        m_coordY = InCoordY;

        if (ResetPosition)
        {
            // Recording the current scroll means later scroll moves the object relative to where
            // it started. Without ResetPosition, the full scroll is added.
            m_MoveLevelDiffY = (float)Core.GameManager.ObjectManager.LevelManager.MoveLevelY;
        }
        
        // Randomize a movement direction.
        float roll = SharedData.Randomize(100.0f);
        m_moveRight = (roll <= 50.0f);                      // Does the random number allow the object to start by moving right.

        m_valuesInit = true;
    }

    public void SetMoveSpeed(float InMoveSpeed)
    {
        m_moveSpeed = InMoveSpeed;
    }

    public void SetLimitMovement(bool InLimitMovement)
    {
        m_limitMovement = InLimitMovement;
    }

	public override void Heartbeat()
	{
        base.Heartbeat();
		
        // Nothing moves until InitValues has been called.
        if (!m_valuesInit)
        {
            Debug.Log("Values not initialized for: " + gameObject.name);
            return;
        }

        GameManager GM = Core.GameManager;

        m_position.x = m_coordX;
        m_position.y = m_coordY + ((float)GM.ObjectManager.LevelManager.MoveLevelY - m_MoveLevelDiffY);
        m_position.z = gameObject.transform.localPosition.z;

        gameObject.transform.localPosition = m_position;

        if (!GM.ObjectManager.Player.Alive)
        {
            return;
        }

        if (m_limitMovement)
        {
            // The sway bounces between plus and minus MaxPlatformPositionX. A speed of zero or
            // less stays put.
            if (m_moveSpeed > 0.0f)
            {
                float maxVariance = Mathf.Abs(GM.ObjectManager.LevelManager.MaxPlatformPositionX);

                if (m_moveRight)
                {
                    if (m_position.x < maxVariance)
                    {
                        CoordX += m_moveSpeed * Time.deltaTime;
                    }
                    else
                    {
                        m_moveRight = !m_moveRight;
                    }
                }
                else
                {
                    if (m_position.x > -maxVariance)
                    {
                        CoordX -= m_moveSpeed * Time.deltaTime;
                    }
                    else
                    {
                        m_moveRight = !m_moveRight;
                    }
                }
            }


        }
        else
        {
            // Without limits, the object drifts at m_moveSpeed, and a negative speed moves it
            // left.
            CoordX += m_moveSpeed * Time.deltaTime;
        }

    }

    public float CoordX
    {
        get { return m_coordX; }    // Fetch
        set { m_coordX = value; }   // Store
    }

    public float CoordY
    {
        get { return m_coordY; }    // Fetch
        set { m_coordY = value; }   // Store
    }
}
