/*
 * Spins a bonus object and bobs it up and down every frame. Update calls Rotate, which adds
 * m_rotSpeed degrees per second to the Euler angles. It then calls Translate, which moves world Y
 * by m_levitationSpeed per second in the direction m_currentSens and reverses that direction
 * whenever Y leaves the m_yVariations range.
 */
using UnityEngine;

//Use :
//(1) DoLevitateExecute()/DoLevitateFinish()

public class BonusLevitationScript : MonoBehaviour {

    //Utilisés de base.
    private Transform m_transform;

    //Variables
    public Vector3 m_rotSpeed = new Vector3(0,30,0);
    public Vector2 m_yVariations = new Vector2(-0.1f, 0.1f);
    public float m_levitationSpeed = 0.1f;
    public float m_currentSens = 1;

    private void Awake()
    {
        m_transform = transform;
    }

    private void Update()
    {
            Rotate();
            Translate();
    }

    private void Rotate()
    {
        Vector3 newAngle = m_transform.eulerAngles;
        newAngle += m_rotSpeed * Time.deltaTime;
        m_transform.eulerAngles = newAngle;
    }

    private void Translate()
    {
        Vector3 currentPos = m_transform.position;

        currentPos[1] += m_currentSens * m_levitationSpeed * Time.deltaTime;

        // The bounds are absolute world Y, not offsets from the start position. An object placed
        // at Y = 5 is clamped to 0.1 on its first frame and then oscillates between -0.1 and 0.1.
        if (currentPos[1] > m_yVariations[1])
        {
            currentPos[1] = m_yVariations[1];
            m_currentSens = -1;
        }
        else if(currentPos[1] < m_yVariations[0])
        {
            currentPos[1] = m_yVariations[0];
            m_currentSens = 1;
        }

        m_transform.position = currentPos;


    }
}
