/*
 * Builds a chain of planets going forward in z. Each new planet is placed at random within x and z
 * windows measured from the previous one, and x is clamped to the camera's playable width. A
 * countdown adds a space or orbital bonus every few planets. Reset clears bonuses and planets,
 * then waits for the camera before building the initial set. Reaching a planet removes planets
 * from the front of the list, and revive refills it to the initial count. GameManager reads
 * m_planetNumber and writes m_zOffset.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PlanetManager : MonoBehaviour
{
    public static PlanetManager Instance;

    public GameObject m_planetPrefab;
    public List<GameObject> m_planets;
    public float m_zOffset;
    public int m_initialAmountOfPlanets = 5;
    /// <summary>
    /// Counts the planets created since the last DestroyAllPlanets. It is not lowered when a single
    /// planet is destroyed, and it names each planet.
    /// </summary>
    public int m_planetNumber;

    // Limites à l'écran
    public float m_xMin = -5f;
    public float m_xMax = 5f;

    public float m_xOffsetMin = -3f;
    public float m_xOffsetMax = 3f;

    public float m_zOffsetMin = 4f;
    public float m_zOffsetMax = 6f;

    /// <summary>
    /// On reaching the planet at index i, every planet at index i + m_deathIndexOffset or lower is
    /// removed, so -2 keeps two planets behind the current one.
    /// </summary>
    public int m_deathIndexOffset = -2;

    // Bonus
    public GameObject m_bonusPrefab;
    public List<GameObject> m_bonusList;
    /// <summary>
    /// x and y are cast to int and passed to Random.Range(int, int), whose upper bound is
    /// exclusive, so (2, 3) always yields 2.
    /// </summary>
    public Vector2 m_bonusPeriod = new Vector2(2f, 3f);
    public int m_beforeNewBonus = 2;

    /// <summary>
    /// A roll in [0, 1] at or below this value gives a space bonus; otherwise the bonus is orbital.
    /// </summary>
    public float m_spaceBonusProba = 0.5f;

    public int m_spaceBonusPoints = 10;
    public int m_orbitalBonusPoints = 5;

    public GameObject m_spaceBonusModel;
    public GameObject m_orbitalBonusModel;

    #region Unity methods
    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);

    }
    #endregion

    #region Planet management
    private void Reset()
    {
        DestroyAllBonuses();
        DestroyAllPlanets();
        StartCoroutine(RoutineCreateInitialPlanets());
    }

    /// <summary>
    /// A space bonus sits midway between this planet and the previous one in the list: planets at
    /// (0,0,10) and (2,0,15) give (1,0,12.5). If the planet is first in the list, the index is left
    /// unchanged, so the midpoint is the planet itself. An orbital bonus is shifted along x by the
    /// middle radius of one of orbits 0 to 2.
    /// </summary>
    private void CreateBonus(GameObject _planet)
    {
        // On regarde si on doit créer un bonus spatial ou orbital
        // P1---P2
        // O-S-O-S
        /*
        S = space bonus
        O = orbital bonus
        */
        float f = UnityEngine.Random.Range(0f, 1f);

        GameObject bonus = Instantiate(m_bonusPrefab);

        Vector3 bonusPos = Vector3.zero;
        GameObject bonusModel = null;

        if (f <= m_spaceBonusProba)
        {
            bonus.GetComponent<BonusScript>().m_type = BonusType.SPACE;

            int planetIndex = m_planets.IndexOf(_planet);

            Vector3 currPlanetPos = _planet.transform.position;

            if (planetIndex - 1 >= 0)
            {
                planetIndex--;
            }
            else
            {
                Debug.Log("Pas de précédente planète ! " + _planet);
            }

            Vector3 lastPlanetPos = m_planets[planetIndex].transform.position;

            bonusPos = (currPlanetPos + lastPlanetPos) / 2;

            bonus.GetComponent<BonusScript>().m_points = m_spaceBonusPoints;

            bonusModel = Instantiate(m_spaceBonusModel);

            bonus.GetComponent<BonusScript>().m_detectionDistance = 0.5f;
        }
        else
        {
            bonus.GetComponent<BonusScript>().m_type = BonusType.ORBITAL;

            // On commence directment par la dernière planete crée

            bonusPos = _planet.transform.position;

            // The upper bound is exclusive, so only orbit indices 0, 1 and 2 are drawn.
            int randIndex = UnityEngine.Random.Range(0, 3);

            float r = _planet.GetComponent<PlanetScript>().m_orbitsData[randIndex].m_middleRadius;

            // Ca vaut même pour les planetes tournant dans le sens inverse !
            bonusPos[0] += r;

            bonus.GetComponent<BonusScript>().m_points = m_orbitalBonusPoints;

            bonusModel = Instantiate(m_orbitalBonusModel);

            bonus.GetComponent<BonusScript>().m_detectionDistance = 0.2f;
        }

        bonus.transform.position = bonusPos;
        // The model keeps an identity local transform under the bonus, so it sits exactly at
        // bonusPos.
        bonusModel.transform.SetParent(bonus.transform);
        bonusModel.transform.localPosition = Vector3.zero;
        bonusModel.transform.localEulerAngles = Vector3.zero;
        bonusModel.transform.localScale = Vector3.one;

        bonus.GetComponent<BonusScript>().m_planet = _planet;

        m_beforeNewBonus = UnityEngine.Random.Range((int)m_bonusPeriod[0], (int)m_bonusPeriod[1]);

        m_bonusList.Add(bonus);

    }

    private void DestroyAllBonuses()
    {
        // Starting the countdown at (int)m_bonusPeriod.y, which is 3 by default, puts the first
        // bonus on the third planet created after a reset.
        m_beforeNewBonus = (int)m_bonusPeriod[1];

        foreach (GameObject bonus in m_bonusList)
            if (bonus != null)
                Destroy(bonus);

        m_bonusList.Clear();
    }

    IEnumerator RoutineCreateInitialPlanets()
    {
        // ComputeLimits and the first planet's z both read CameraManager, so creation waits until
        // it exists and reports ready.
        yield return new WaitUntil(() => CameraManager.Instance != null && CameraManager.Instance.m_ready);
        ComputeLimits();
        for (int i = 0; i < m_initialAmountOfPlanets; i++)
            CreatePlanet();
    }

    public void CreatePlanets(int _amountOfPlanets)
    {
        for (int i = 0; i < _amountOfPlanets; i++)
        {
            CreatePlanet();
        }
    }

    private void ComputeLimits()
    {
        if (CameraManager.Instance == null)
            return;

        // The playable width is centred on x = 0.
        m_xMin = -CameraManager.Instance.m_playableWidth / 2f;
        m_xMax = CameraManager.Instance.m_playableWidth / 2f;
    }

    public void CreatePlanet()
    {
        GameObject planet = Instantiate(m_planetPrefab);
        planet.SetActive(false);

        Vector3 pos = new Vector3(0, 0, 0);

        // Si ce n'est pas la première planète, elle a une position différente de la planète d'apparition
        if (GetLastPlanet() != null)
        {
            Vector3 lastPlanetPos = GetLastPlanet().transform.position;

            // With the last planet at x = 4 and offsets of ±3, the window is [1, 7]. With m_xMax =
            // 5 and a radius of 1, both ends are clamped into [-4, 4], which gives [1, 4].
            float minPosX = lastPlanetPos[0] + m_xOffsetMin;
            float maxPosX = lastPlanetPos[0] + m_xOffsetMax;

            // m_zOffset widens the gap as difficulty rises. With the last z = 20, limits of 4 and
            // 6 and an offset of 1, the new z falls in [25, 27].
            float minPosZ = lastPlanetPos[2] + m_zOffsetMin + m_zOffset;
            float maxPosZ = lastPlanetPos[2] + m_zOffsetMax + m_zOffset;

            // On limite par rapport à la taille d'écran
            float planetRadius = planet.GetComponent<PlanetScript>().GetBiggestRadius();
            minPosX = Mathf.Clamp(minPosX, m_xMin + planetRadius, m_xMax - planetRadius);
            maxPosX = Mathf.Clamp(maxPosX, m_xMin + planetRadius, m_xMax - planetRadius);

            // Position finale
            float x = UnityEngine.Random.Range(minPosX, maxPosX);
            float y = 0f;
            float z = UnityEngine.Random.Range(minPosZ, maxPosZ);

            pos = new Vector3(x, y, z);
        }
        else
        {
            float x = 0f;
            float y = 0f;
            // The first planet sits at x = 0, pushed past the camera's z offset by 1.5 times its
            // biggest radius.
            float z = CameraManager.Instance.m_zOffset;
            z += 1.5f * planet.GetComponent<PlanetScript>().GetBiggestRadius();
            pos = new Vector3(x, y, z);
        }

        // On renomme la planète
        planet.name = "Planet " + m_planetNumber;
        m_planetNumber++;

        // On positionne la planète
        planet.transform.position = pos;

        // On lui définit un parent
        planet.transform.SetParent(transform);

        if (ColorManager.Instance != null)
        {
            ColorManager.Instance.ColorPlanet(planet);
        }

        // On l'ajoute à la liste
        m_planets.Add(planet);

        // Every created planet advances the bonus countdown, including those made in CreatePlanets
        // during a revive.
        m_beforeNewBonus--;

        if (m_beforeNewBonus <= 0)
            CreateBonus(planet);

    }

    private void DestroyAllPlanets()
    {
        foreach (GameObject planet in m_planets)
            if (planet != null)
                Destroy(planet);

        m_planets.Clear();
        m_planetNumber = 0;
    }

    private void DestroyPlanet(GameObject _planet)
    {
        // Removing the planet from the list shifts every later index down by one.
        m_planets.Remove(_planet);
        Destroy(_planet);
    }

    public GameObject GetLastPlanet()
    {
        if (m_planets.Count > 0)
            return m_planets[m_planets.Count - 1];
        else
            return null;
    }

    public GameObject GetFirstPlanet()
    {
        if (m_planets.Count > 0)
            return m_planets[0];
        else
            return null;
    }

    /// <summary>
    /// Compares only z distances. On a tie the earlier planet wins, and the method returns null
    /// when the list is empty.
    /// </summary>
    public GameObject GetClosestPlanet(float _z)
    {
        float min = float.MaxValue;

        float z;
        float diff;

        GameObject planet = null;

        foreach (GameObject p in m_planets)
        {
            z = p.transform.position[2];
            diff = Mathf.Abs(z - _z);

            if (diff < min)
            {
                planet = p;
                min = diff;
            }
        }

        return planet;
    }

    #endregion

    #region Évènements
    public void OnRecreateWorld()
    {
        Reset();
    }

    public void OnPlanetReached()
    {
        // On regarde où elle se trouve
        int planetIndex = m_planets.IndexOf(PlayerManager.Instance.GetComponent<PlayerMoveScript>().m_currentPlanet);

        // On doit detruire les 2 anciennes planetes
        int indexToDestroy = planetIndex + m_deathIndexOffset;

        if (indexToDestroy >= 0)
        {
            // i stays at 0 while indexToDestroy drops by one each pass, so the front planet is
            // removed indexToDestroy + 1 times. With the player on index 3 and an offset of -2,
            // two planets go.
            for (int i = 0; i <= indexToDestroy; i--, indexToDestroy--, i++)
            {
                DestroyPlanet(m_planets[i]);
            }
        }
    }

    private void ResetDissolve()
    {
        foreach (GameObject p in m_planets)
        {
            if (p != null)
               p.GetComponent<PlanetScript>().OnResetDissolve();
        }
    }

    public void OnRevive()
    {
        // On detruit la première planete
        OnPlanetReached();

        // A zero or negative shortfall creates nothing.
        int missingPlanets = m_initialAmountOfPlanets - m_planets.Count;
        CreatePlanets(missingPlanets);

        ResetDissolve();
    }

    public void OnPlayerTakeOff()
    {
    }
    #endregion

}
