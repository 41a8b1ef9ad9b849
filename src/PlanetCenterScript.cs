/*
 * Exposes the model whose renderer PlanetScript recolors from its orbits.
 */
using UnityEngine;

public class PlanetCenterScript : MonoBehaviour
{
    public GameObject m_model;
}
