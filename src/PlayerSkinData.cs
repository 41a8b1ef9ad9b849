/*
 * Describes one player skin: its prefab, its price (100 unless set) and whether it is unlocked.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSkinData
{
    public string m_name;
    public int m_id;
    public int m_price = 100;

    public GameObject m_prefab;

    public bool m_unlocked;
}
