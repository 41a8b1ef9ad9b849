/*
 * Test harness for the player model. Awake spawns m_modelPrefab as a child, and Update slides the
 * object by m_moveVector per second. Space starts Jump, which plays the model's two-second jump
 * and then its death animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestAnim : MonoBehaviour {
    public GameObject m_modelPrefab;
    public GameObject m_currModel;

    public Vector3 m_moveVector;
    
    private void Awake(){
        AddModel();
    }

    private void Update()
    {
        Move();
        if (Input.GetKeyDown(KeyCode.Space)) {
            // Each press starts its own coroutine, so presses less than two seconds apart overlap.
            StartCoroutine(Jump());
        }
    }

    private void AddModel(){
        m_currModel = Instantiate(m_modelPrefab);

        m_currModel.transform.SetParent(transform);
    }

    private void Move(){
        Vector3 pos = transform.position;
        pos += m_moveVector * Time.deltaTime;
        transform.position = pos;
    }

    IEnumerator Jump(){
        float duration = 2;
        m_currModel.GetComponent<PlayerModelScript>().PlayJump(duration);

        yield return new WaitForSeconds(duration);

        m_currModel.GetComponent<PlayerModelScript>().PlayDeathAnim(1, DeathType.CASE_2);
    }
}
