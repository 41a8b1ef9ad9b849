using UnityEngine;

/// <summary>
/// Holds the two background sprites that ColorManager tints.
/// </summary>
public class BackgroundManager : MonoBehaviour
{
    public static BackgroundManager Instance;

    public GameObject m_background1;
    public GameObject m_background2;

    #region Unity methods
    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
    }
    #endregion
}
