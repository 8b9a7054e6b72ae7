/*
 * Spins its transform around X, Y and Z at speeds fixed once in Start. Start picks each axis speed
 * from its own minimum and maximum range. It may then flip the sign of all three axes together.
 * Update turns the object by the negated speeds each frame.
 */
using UnityEngine;

public class ActionRotate : TriggerBehaviour
{
    public float	m_rotateXSpeed;		// x回転(X軸)
    public float	m_rotateXSpeedMax;
    public float	m_rotateYSpeed;		// y回転(Y軸)
    public float	m_rotateYSpeedMax;
    public float	m_rotateZSpeed;		// z回転(Z軸)
    public float	m_rotateZSpeedMax;
    public bool		m_isRandomDir;		// 回転の向きをランダムにするならtrue
    public bool		m_minMaxOnly;		// 回転のスピードは最大値か最小値か

    void Start ()
    {
        // 最大値と最小値のみを使用する場合
        if (m_minMaxOnly == true)
        {
            // One roll decides all three axes together, so they all go to max or all keep their
            // min. An axis whose min is not below its max keeps its min either way.
            int rand = Random.Range(0, 100);
            // 50%の確率で最大値になります
            if (rand < 50)
            {
                if (m_rotateXSpeed < m_rotateXSpeedMax)
                    m_rotateXSpeed = m_rotateXSpeedMax;
                if (m_rotateYSpeed < m_rotateYSpeedMax)
                    m_rotateYSpeed = m_rotateYSpeedMax;
                if (m_rotateZSpeed < m_rotateZSpeedMax)
                    m_rotateZSpeed = m_rotateZSpeedMax;
            }
        }
        else
        {
            if (m_rotateXSpeed < m_rotateXSpeedMax)
                m_rotateXSpeed = Random.Range(m_rotateXSpeed, m_rotateXSpeedMax);
            if (m_rotateYSpeed < m_rotateYSpeedMax)
                m_rotateYSpeed = Random.Range(m_rotateYSpeed,m_rotateYSpeedMax);
            if (m_rotateZSpeed < m_rotateZSpeedMax)
                m_rotateZSpeed = Random.Range(m_rotateZSpeed,m_rotateZSpeedMax);
        }

        // 回転の方向をランダムにします
        if(m_isRandomDir == true)
        {
            int rand = Random.Range(0,100);
            // Returning here keeps the positive speeds in half of the rolls; it is safe only
            // because this is the last step of Start.
            if(rand < 50 ) return;
            m_rotateXSpeed *= -1;
            m_rotateYSpeed *= -1;
            m_rotateZSpeed *= -1;
        }
    }

    protected virtual void Update ()
    {
        // Speeds are in degrees per second and are negated, so a positive speed turns the object
        // the negative way around that axis.
        trans.Rotate(-m_rotateXSpeed * Time.deltaTime , 
                    -m_rotateYSpeed * Time.deltaTime,
                    -m_rotateZSpeed * Time.deltaTime);
    }
}
