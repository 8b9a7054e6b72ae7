/*
 * Moves an object at a speed chosen once in Start. ActionMove adds each frame's travel to m_moved
 * and disables the component once that total passes m_moveDistance. ActionMoveUpDown treats the
 * speed as degrees per second of a phase angle. It places the object at a sine offset from its
 * starting local position, along its own up axis unless m_ignoreAngle is set. The subclass calls
 * base.Start and base.Update, so the speed choice and the distance stop apply to it too.
 */
using UnityEngine;

public abstract class ActionMove : TriggerBehaviour
{
	public float m_speed = 50f;
	public float m_speedMax;
	public float m_moveDistance;

	protected float m_moved;
    protected Vector3 m_posForMove;

	protected virtual void Start()
	{
		// A range is used only when m_speedMax exceeds m_speed. For example, 50 and 80 draws a
		// value in [50, 80]; otherwise m_speed stays as set.
		if(m_speedMax > m_speed)
        {
            m_speed = Random.Range(m_speed, m_speedMax);
        }

		m_moved = 0f;
	}

	protected virtual void Update()
	{
		float move = m_speed * Time.deltaTime;

		// Zero distance means the travel is never capped.
		if(m_moveDistance != 0f)
		{
			m_moved += move;

			if(0f > m_moved)
			{
				if(-m_moved > m_moveDistance)
				{
					move = m_moved - m_moveDistance;
					enabled = false;
				}
			}
			else if(m_moved > m_moveDistance) 
			{
				move = m_moved - m_moveDistance;
				enabled = false;
            }
        }
	}
}

public class ActionMoveUpDown : ActionMove
{
	public enum StartPos
	{
		FromCenter,
		FromUp,
		FromDown
	}

	public StartPos m_startPos;

	public float m_distance = 1f;       //up down 위치 크기
	public float m_distanceMax;		    //up down 위치 크기
    public bool m_isDelayAfterUp;       //up후 딜레이 여부
    public bool m_isDelayAfterDown;     // down 후 딜레이 여부
    public bool m_isRandomStartPos;
    public bool m_ignoreAngle;
    public float m_delay;               //양극단 딜레이
    public float m_delayMax;            //양극단 딜레이

    float m_startX;
    float m_startY;
    float m_angle;
    float m_upDownDelay;
    
	protected override void Start()
	{
        MathUtil.Init();

        base.Start();

		// The phase is in degrees: 0 starts at the centre, 90 at the top offset and 270 at the
		// bottom.
		switch(m_startPos)
		{
		case StartPos.FromUp:
			m_angle = 90f;
			break;

		case StartPos.FromDown:
			m_angle = 270f;
			break;

		case StartPos.FromCenter:
			m_angle = 0f;
			break;
		}

        if (m_delayMax > m_delay)
        {
            m_delay = Random.Range(m_delay, m_delayMax);
        }

        if(m_distanceMax > m_distance)
        {
            m_distance = Random.Range(m_distance, m_distanceMax);
        }

        if (m_isRandomStartPos)
        {
            m_angle = Random.Range(0f, 360f);
        }

        m_startX = trans.localPosition.x;
        m_startY = trans.localPosition.y;
    }

	protected override void Update()
	{
		base.Update();

        if(m_upDownDelay > 0f)
        {
            m_upDownDelay -= Time.deltaTime;
        }
        else
		{
			// These flags are taken before the phase advances, so the pause fires only on the
			// frame it crosses 90 or 270. For example, 85 to 95 clamps to 90 and starts the
			// m_delay wait.
			bool up = m_angle >= 90f;
			bool down = m_angle >= 270f;

			m_angle += m_speed * Time.deltaTime;

			if(m_isDelayAfterUp && 
               !up && m_angle >= 90f)
			{
				m_angle = 90f;
                m_upDownDelay = m_delay;
            }

			if(m_isDelayAfterDown && 
               !down && up && m_angle >= 270f)
			{
				m_angle = 270f;
                m_upDownDelay = m_delay;
            }

			if(m_angle > 360f)
			{
				m_angle -= 360f;
			}
			else if(0f > m_angle)
			{
				m_angle += 360f;
			}

            if (m_ignoreAngle)
            {
                m_posForMove = trans.localPosition;
                m_posForMove.y = m_startX;
                m_posForMove.y = MathUtil.SinTable(m_angle) * m_distance + m_startY;
            }
            else
            {
                // The direction is the z rotation plus 90 degrees, and the length is the sine of
                // the phase times m_distance.
                float rot = trans.eulerAngles.z + 90f;
                float subRot = MathUtil.SinTable(m_angle) * m_distance;

                m_posForMove.x = m_startX;
                m_posForMove.y = m_startY;
                m_posForMove.z = trans.localPosition.z;

                m_posForMove.x += MathUtil.CosTable(rot) * subRot;
                m_posForMove.y += MathUtil.SinTable(rot) * subRot;
            }

            trans.localPosition = m_posForMove;
        }
	}
}
