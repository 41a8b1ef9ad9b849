/*
 * Singleton holding the skin list and the selected index, from which GetCurrentSkinPrefab resolves
 * the prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour
{
    #region Public variables
    public static StoreManager Instance;

    public List<PlayerSkinData> m_skins;
    public int m_currentSkinIndex;
    #endregion

    #region MonoBehaviour methods
    private void Awake()
    {
        if (Instance == false)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    #endregion

    #region Public methods
    public GameObject GetCurrentSkinPrefab()
    {
        return m_skins[m_currentSkinIndex].m_prefab;
    }

    public void OnSkinChanged(int _newIndex)
    {
        // Stored without a range check, so the index must lie within m_skins before
        // GetCurrentSkinPrefab runs.
        m_currentSkinIndex = _newIndex;
    }
    #endregion
}
