using UnityEngine;

/// <summary>
/// On the player. Once a death has played out, the player's model is hidden until the player is
/// reset for a new world or a revive.
/// </summary>
public class DeathScript : MonoBehaviour
{
    private GameObject m_hiddenModel;

    public void OnDeathAnimFinished(DeathType _deathType)
    {
        m_hiddenModel = GetComponent<PlayerManager>().m_currModel;
        m_hiddenModel.SetActive(false);
    }

    /// <summary>
    /// Shows the hidden model again. A model replaced since then was destroyed and stays gone.
    /// </summary>
    public void OnRecreateWorld()
    {
        if (m_hiddenModel != null)
            m_hiddenModel.SetActive(true);
        m_hiddenModel = null;
    }
}
