/*
 * When a layer-8 collider enters this trigger and a PlayerManager instance exists, the assigned
 * player dies with death type CASE_1.
 */
using UnityEngine;

public class PlayerDetectionScript : MonoBehaviour {

    public GameObject m_player;

    void OnTriggerEnter(Collider _other)
    {
        if (PlayerManager.Instance != null && _other.gameObject != null)
        {
            if (_other.gameObject.layer == 8)
            {
                m_player.GetComponent<PlayerManager>().OnDie(DeathType.CASE_1);
            }
        }
    }
}
