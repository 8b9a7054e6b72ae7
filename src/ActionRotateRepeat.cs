/*
 * Swings its transform back and forth on each axis. Each frame Update turns the object by the
 * negated speed times frame time. It adds the same step to a running total for that axis. When the
 * total reaches the set angle in the current direction, that axis speed flips sign and the total
 * goes back to zero. An axis with zero speed is turned by nothing and not tracked.
 */
using UnityEngine;

public class ActionRotateRepeat : TriggerBehaviour {

    public float m_rotateXSpeed;		// x回転(X軸)
    public float m_rotateYSpeed;		// y回転(Y軸)
    public float m_rotateZSpeed;		// z回転(Z軸)
	public float m_rotateAngleX;		// XがRotateする量（いくつでRotateを止めるか）
    public float m_rotateAngleY;		// YがRotateする量（いくつでRotateを止めるか）
    public float m_rotateAngleZ;		// ZがRotateする量（いくつでRotateを止めるか）

    /// <summary>
    /// Running totals of the angle turned since the last reversal of each axis.
    /// </summary>
    private float m_rotatedX = 0.0f;
    private float m_rotatedY = 0.0f;
    private float m_rotatedZ = 0.0f;

    void Start () {
	
	}

    protected virtual void Update ()
    {
        trans.Rotate(-m_rotateXSpeed * Time.deltaTime ,
                    -m_rotateYSpeed * Time.deltaTime,
                    -m_rotateZSpeed * Time.deltaTime);

        if (m_rotateXSpeed != 0)
        {
            m_rotatedX += -m_rotateXSpeed * Time.deltaTime;

            // Example with speed -10 and angle 30: the total rises by 10 each second and reaches
            // 30 after 3 seconds. The speed then flips to 10 and the total restarts at 0. It falls
            // until it is below -30, which brings the axis back to its start before the next flip.
            // The axis swings between its start and 30 degrees past it.
            if (-m_rotateXSpeed > 0)
            {
                // The check runs after the turn, so a swing can pass the angle by up to one
                // frame's step.
                if (m_rotatedX >= m_rotateAngleX)
                {
                    m_rotateXSpeed *= -1;
                    m_rotatedX = 0;
                }
            }
            else
            {
                if (m_rotatedX < -m_rotateAngleX)
                {
                    m_rotateXSpeed *= -1;
                    m_rotatedX = 0;
                }
            }
        }

        // Y and Z follow the same steps as X.
        if (m_rotateYSpeed != 0)
        {
            m_rotatedY += -m_rotateYSpeed * UnityEngine.Time.deltaTime;

            if (-m_rotateYSpeed > 0)
            {
                if (m_rotatedY >= m_rotateAngleY)
                {
                    m_rotateYSpeed *= -1;
                    m_rotatedY = 0;
                }
            }
            else
            {
                if (m_rotatedY < -m_rotateAngleY)
                {
                    m_rotateYSpeed *= -1;
                    m_rotatedY = 0;
                }
            }
        }
        if (m_rotateZSpeed != 0)
        {
            m_rotatedZ += -m_rotateZSpeed * Time.deltaTime;

            if (-m_rotateZSpeed > 0)
            {
                if (m_rotatedZ >= m_rotateAngleZ)
                {
                    m_rotateZSpeed *= -1;
                    m_rotatedZ = 0;
                }
            }
            else
            {
                if (m_rotatedZ < -m_rotateAngleZ)
                {
                    m_rotateZSpeed *= -1;
                    m_rotatedZ = 0;
                }
            }
        }
    }
}
