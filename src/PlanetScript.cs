/*
 * On Awake, gives each planet a random size factor and scales its model, orbit rings, hitbox and
 * orbit radii by it, so every later distance query is in scaled units. m_orbitsData and
 * m_orbitGameObjects are treated as parallel lists of three orbits from inner to outer: an index
 * found in one is used in the other. The handlers drive the orbit shaders (colour, dissolve) and
 * hide orbits. Reaching the centre grants the bonus and later swaps it for an obstacle coloured
 * from the orbits.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PlanetScript : MonoBehaviour
{
    #region Variables
    public GameObject m_modelContainer;
    public float m_currentSize;
    /// <summary>
    /// x and y bound the random size factor drawn in ComputeSize.
    /// </summary>
    public Vector2 m_planetSizeVariation = new Vector2(1f, 1.5f);

    public List<OrbitData> m_orbitsData;
    public GameObject m_currModel;

    public List<GameObject> m_orbitGameObjects;
    public GameObject m_hitbox;
    public GameObject m_planetaryBonus;

    public GameObject m_obstaclePrefab;

    public GameObject m_obstacle;
    public float m_currentDissolve = 0.5f;
    public float m_dissolveMin = -0.5f;
    public float m_dissolveMax = 0.5f;
    /// <summary>
    /// Direction of the dissolve ping-pong: -1 moves toward m_dissolveMin and +1 toward
    /// m_dissolveMax; it flips at each bound.
    /// </summary>
    public float m_currentSens = -1f;
    public float m_fadeSpeed = 7.5f;
    public float m_binaryFadeSpeed = 5f;

    public GameObject m_effectGeneratorPrefab;
    private float m_delayBeforeRessolve = 1f;
    public float m_innerRadius = 0.25f;

    #endregion Variables

    #region MonoBehaviour
    void Awake()
    {
        ComputeSize();
    }
    #endregion MonoBehaviour

    #region Core
    void ComputeSize()
    {
        m_currentSize = UnityEngine.Random.Range(m_planetSizeVariation[0], m_planetSizeVariation[1]);

        // We compute planet model size
        ResizePlanetModel();

        // We compute orbits size
        ResizeOrbits();

        // We Resize collider
        ResizeCollider();

        // We compute radiuses based on the size
        foreach (OrbitData o in m_orbitsData)
        {
            // Radii are multiplied in place, so serialized values act as sizes for factor 1 and a
            // second call would compound them. An external radius of 3 at factor 1.2 becomes 3.6.
            o.m_internalRadius *= m_currentSize;
            o.m_middleRadius *= m_currentSize;
            o.m_externalRadius *= m_currentSize;
        }
        m_innerRadius *= m_currentSize;
    }

    void ResizeCollider()
    {
        if (m_hitbox != null)
        {
            // Only x and z are scaled; the collider's y scale stays as authored.
            Vector3 colliderScale = m_hitbox.transform.localScale;
            colliderScale[0] *= m_currentSize;
            colliderScale[2] *= m_currentSize;
            m_hitbox.transform.localScale = colliderScale;
        }
    }

    void ResizeOrbits()
    {
        foreach(GameObject g in m_orbitGameObjects)
        {
            Vector3 orbitScale = g.transform.localScale;
            // Orbit rings scale on local x and y only, while the model below scales uniformly.
            orbitScale[0] *= m_currentSize;
            orbitScale[1] *= m_currentSize;
            g.transform.localScale = orbitScale;
        }
    }

    void ResizePlanetModel()
    {
        if (m_currModel != null)
        {
            Vector3 modelScale = m_currModel.transform.localScale;
            modelScale *= m_currentSize;
            m_currModel.transform.localScale = modelScale;
        }
    }
    #endregion Core

    #region Public Methods

    /* SETTERS AND GETTERS*/
    public bool IsInsidePlanet(Vector3 _pos, bool _extended = false, float _extensionDistance = 0.5f)
    {
        // Inclusive test against the outer orbit's external radius, widened by _extensionDistance
        // when _extended. With radius 3.6 and extension 0.5, a distance of 4.0 counts as inside.
        float distance = Vector3.Distance(transform.position, _pos);
        float biggestRadius = GetBiggestRadius();
        if (_extended)
        {
            biggestRadius += _extensionDistance;
        }
        if (distance <= biggestRadius)
        {
            return true;
        }
        return false;
    }

    public float GetBiggestRadius()
    {
        // Index 2 is read as the outermost orbit, so the list needs at least three entries.
        return m_orbitsData[2].m_externalRadius;
    }

    public float GetMidExternalRadius()
    {
        return m_orbitsData[2].m_middleRadius;
    }

    public float GetMidMiddleRadius()
    {
        return m_orbitsData[1].m_middleRadius;
    }

    public float GetMidInternalRadius()
    {
        return m_orbitsData[0].m_middleRadius;
    }

    public OrbitData GetClosestOrbit()
    {
        // Picks the orbit whose middle radius is nearest the player's distance from the centre:
        // middle radii 1, 2, 3 and distance 2.4 give the second orbit. Strict < keeps the first of
        // equal candidates, and an empty list yields null.
        float playerDistance = Vector3.Distance(transform.position, PlayerManager.Instance.transform.position);
        OrbitData endData = null;
        float currDiff = float.MaxValue;
        float diff;
        foreach (OrbitData o in m_orbitsData)
        {
            diff = Mathf.Abs(o.m_middleRadius - playerDistance);
            if (diff < currDiff)
            {
                endData = o;
                currDiff = diff;
            }
        }
        return endData;
    }

    public OrbitData GetClosestOrbitFromPoint(Vector3 _pos)
    {
        // Same selection as GetClosestOrbit, measured from any point.
        float distance = Vector3.Distance(transform.position, _pos);
        OrbitData endData = null;
        float currDiff = float.MaxValue;
        float diff;
        foreach (OrbitData o in m_orbitsData)
        {
            diff = Mathf.Abs(o.m_middleRadius - distance);
            if (diff < currDiff)
            {
                endData = o;
                currDiff = diff;
            }
        }
        return endData;
    }

    public int GetPoints()
    {
        float playerDistance = Vector3.Distance(PlayerManager.Instance.transform.position, transform.position);
        // Returns the points of the first orbit in list order whose external radius reaches the
        // player, so the order must run inner to outer. Beyond all orbits the score is 1.
        foreach (OrbitData o in m_orbitsData)
        {
            if (playerDistance <= o.m_externalRadius)
            {
                return o.m_points;
            }
        }
        return 1;
    }

    public void ColorOrbit(int _orbitIndex, Color _newColor)
    {
        // Sets the material's main colour, unlike the GameObject overload, which writes the
        // _Ycolor and _XZcolor properties.
        m_orbitGameObjects[_orbitIndex].GetComponent<Renderer>().material.color = _newColor;
    }

    public void ColorCenter()
    {
        ColorManager cm = ColorManager.Instance;
        if (cm == null) { return; }
        // The centre model takes orbit 0's top colour and orbit 1's side colour. m_obstacle must
        // already exist, so this runs after OnChangeToObstacle.
        Color centerColor1 = m_orbitGameObjects[0].GetComponent<Renderer>().material.GetColor("_Ycolor");
        Color centerColor2 = m_orbitGameObjects[1].GetComponent<Renderer>().material.GetColor("_XZcolor");
        m_obstacle.GetComponent<PlanetCenterScript>().m_model.GetComponent<Renderer>().material.SetColor("_Ycolor", centerColor1);
        m_obstacle.GetComponent<PlanetCenterScript>().m_model.GetComponent<Renderer>().material.SetColor("_XZcolor", centerColor2);
    }

    /// <summary>
    /// Colors all the orbits
    /// </summary>
    /// <param name="_index">Determines the differnet color for each planet in world</param>
    public void DrawAllOrbits(float _index)
    {
        Color32[] c = ColorManager.Instance.GetOrbitColors(_index);
        // The inner and outer orbits share c[0] and the middle one takes c[1], so at least two
        // colours are needed.
        ColorOrbit(m_orbitGameObjects[0], c[0]);
        ColorOrbit(m_orbitGameObjects[1], c[1]);
        ColorOrbit(m_orbitGameObjects[2], c[0]);
    }

    public void ChangeDissolveOrbit(GameObject _orbit, float _dissolve)
    {
        _orbit.GetComponent<Renderer>().material.SetFloat("_dissolve", _dissolve);
    }

    public void ColorOrbit(GameObject _orbit, Color _c)
    {
        if (ColorManager.Instance != null)
        {
            if (_orbit != null)
            {
                Color32 mainColor = _c;
                _orbit.GetComponent<Renderer>().material.SetColor("_Ycolor", mainColor);
                // The side colour is the main colour with RGB scaled by m_sideColorCoeff and alpha
                // kept: (1, 0.5, 0) at 0.8 gives (0.8, 0.4, 0).
                Color sideColor = mainColor;
                float sideCoeff = ColorManager.Instance.m_sideColorCoeff;
                sideColor[0] *= sideCoeff;
                sideColor[1] *= sideCoeff;
                sideColor[2] *= sideCoeff;
                _orbit.GetComponent<Renderer>().material.SetColor("_XZcolor", sideColor);
            }
        }
    }

    #endregion Public Methods

    #region Coroutines

    IEnumerator CreateObstacle(float _delay = 0.75f)
    {
        // WaitForSeconds follows scaled time, so by default the obstacle appears 0.75 s of game
        // time later.
        yield return new WaitForSeconds(_delay);
        OnChangeToObstacle();
    }

    #endregion Coroutines

    #region OnChangedEvents

    public void OnResetDissolve()
    {
        foreach (GameObject g in m_orbitGameObjects)
        {

            if (g != null)
            {
                // Reactivates orbits hidden by OnGoDown and makes each fully m_dissolveMax.
                g.SetActive(true);
                ChangeDissolveOrbit(g, m_dissolveMax);
            }
        }
    }

    public void OnWarning()
    {
        // Called each frame of the warning, the value ping-pongs between the bounds. At speed 7.5
        // over -0.5 to 0.5, one sweep takes about 0.13 s.
        m_currentDissolve += m_currentSens * m_fadeSpeed * Time.deltaTime;
        if (m_currentDissolve < m_dissolveMin)
        {
            m_currentDissolve = m_dissolveMin;
            m_currentSens = 1f;
        }
        else if (m_currentDissolve > m_dissolveMax)
        {
            m_currentDissolve = m_dissolveMax;
            m_currentSens = -1f;
        }

		int i = m_orbitsData.IndexOf(GetClosestOrbit());

		// The closest orbit and every outer one up to index 2 get the animated value, while inner
		// orbits are held at m_dissolveMax.
		for (int j = i; j < 3; j++)
            {
				if (m_orbitGameObjects[j] != null)
                {
					ChangeDissolveOrbit(m_orbitGameObjects[j], m_currentDissolve);
                }
            }
		for (int j = 0; j < i; j++)
            {
				ChangeDissolveOrbit(m_orbitGameObjects[j], m_dissolveMax);
            }
    }

    public void OnWarningBinary()
    {
        // This is the same ping-pong as OnWarning, but materials are written only on frames where
        // the direction flips, so orbits jump between the bounds. At speed 5 over a range of 1,
        // that happens every 0.2 s.
        m_currentDissolve += m_currentSens * m_binaryFadeSpeed * Time.deltaTime;
        bool sensSwitched = false;
        if (m_currentDissolve < m_dissolveMin)
        {
            m_currentDissolve = m_dissolveMin;
            m_currentSens = 1f;
            sensSwitched = true;
        }
        else if (m_currentDissolve > m_dissolveMax)
        {
            m_currentDissolve = m_dissolveMax;
            m_currentSens = -1f;
            sensSwitched = true;
        }
        if (sensSwitched)
        {
            int i = m_orbitsData.IndexOf(GetClosestOrbit());

            for (int j = i; j < 3; j++)
            {
                if (m_orbitGameObjects[j] != null)
                {
                    ChangeDissolveOrbit(m_orbitGameObjects[j], m_currentDissolve);
                }
            }
            for (int j = 0; j < i; j++)
            {
                ChangeDissolveOrbit(m_orbitGameObjects[j], m_dissolveMax);
            }
        }
    }

    public void OnGoDown()
    {
        // Hides the closest orbit and all outer ones; inner orbits stay active until
        // OnResetDissolve.
        int i = m_orbitsData.IndexOf(GetClosestOrbit());
        for (int j = i; j < 3; j++)
        {
            if (m_orbitGameObjects[j] != null)
            {
                m_orbitGameObjects[j].SetActive(false);
            }
        }
    }

    public void OnChangeToObstacle()
    {
        Vector3 currPos = transform.position;
        if (m_planetaryBonus != null)
        {
            Destroy(m_planetaryBonus);
        }
        GameObject newObstacle = Instantiate(m_obstaclePrefab);
        // The obstacle is parented to the planet, placed at its centre and stored so ColorCenter
        // can reach its model.
        newObstacle.transform.SetParent(transform);
        newObstacle.transform.position = currPos;
        m_obstacle = newObstacle;
        ColorCenter();
    }

    public void OnReachedCenter()
    {
        // The bonus is granted at once; the obstacle only follows after CreateObstacle's delay.
        if (m_planetaryBonus != null)
        {
            m_planetaryBonus.GetComponent<BonusScript>().AcquireBonus();
        }
        OnCreateBonusEffect();
        StartCoroutine(CreateObstacle());

        if (GameUI.Instance != null)
        {

            GameUI.Instance.OnPlanetaryBonusCatched();
        }
    }

    public void OnCreateBonusEffect()
    {
        GameObject effectGenerator = Instantiate(m_effectGeneratorPrefab);
        effectGenerator.transform.position = transform.position;
        effectGenerator.GetComponent<PlanetaryBonusEffectGenerator>().GenerateEffects();
    }

    #endregion OnChangedEvents
}
