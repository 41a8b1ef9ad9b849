using UnityEngine;

/// <summary>
/// Created where a planetary bonus is taken: spawns the effect there, then removes itself.
/// </summary>
public class PlanetaryBonusEffectGenerator : MonoBehaviour
{
    public GameObject m_effectPrefab;

    public void GenerateEffects()
    {
        GameObject effect = Instantiate(m_effectPrefab);
        effect.transform.position = transform.position;
        Destroy(gameObject);
    }
}
