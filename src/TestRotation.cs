/*
 * Moves its object around m_centerRotation on a circle of m_radius in the XZ plane. Each frame,
 * m_sens is taken from MathManager.ClosestSens for the current and target angles, and the S key
 * zeroes it. Rotate then advances the angle and places the object.
 */
using UnityEngine;

public class TestRotation : MonoBehaviour {
    public float m_sens;

    public float m_currentAngle = 0;
    public float m_angleToReach = 0;

    public float m_rotationSpeed = 45;

    public float m_radius = 2;

    public Vector3 m_centerRotation = new Vector3(0,0,0); // for test -> you shoud put the planet


    // Update is called once per frame
    void Update()
    {
        ComputeSens();
        Inputs();
        
        Rotate();
    }

    private void Rotate(){
        Vector3 newPos = m_centerRotation;
        // The angle is never wrapped. With sens 1, 45 degrees per second and a 0.02 second frame,
        // it grows 0.9 degrees; radius 2 at 90 degrees gives x 0, z -2.
        m_currentAngle += m_sens * m_rotationSpeed * Time.deltaTime;
        float x = m_radius * Mathf.Cos(Mathf.Deg2Rad * -m_currentAngle);
        float y = 0;
        float z = m_radius * Mathf.Sin(Mathf.Deg2Rad * -m_currentAngle);

        newPos[0] += x;
        newPos[1] += y;
        newPos[2] += z;

        transform.position = newPos;
    }

    private void Inputs(){
        if (Input.GetKeyDown(KeyCode.Q)) {
            ComputeSens();
        }

        if (Input.GetKeyDown(KeyCode.S)) {
            Stop();
        }
    }

    // ------------------------------------------------
    private void ComputeSens() {
        m_sens = MathManager.ClosestSens(m_currentAngle, m_angleToReach);
    }

    private void Stop() {
        m_sens = 0;
    }
}
