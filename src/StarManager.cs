using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Background stars on the plane of this object's y, over the camera's playable area. They follow
/// the player's forward movement at m_driftCoeff of its speed, so they pass slower than the
/// planets, and those that leave the area come back in on its other side.
/// </summary>
public class StarManager : MonoBehaviour
{
    public static StarManager Instance;

    public GameObject m_starPrefab;
    public int m_starCount = 30;
    public float m_driftCoeff = 0.5f;

    private List<GameObject> m_stars = new List<GameObject>();

    #region Unity methods
    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
    }
    #endregion

    #region Stars
    /// <summary>
    /// The z where the camera's playable area starts.
    /// </summary>
    float GetAreaStart()
    {
        return CameraManager.Instance.transform.position.z + CameraManager.Instance.m_zOffset;
    }

    /// <summary>
    /// The playable area depends on the camera, so the stars wait until the camera is ready and
    /// the player is back on its first planet: they fill the area of the camera set back by the
    /// player (CameraManager.ResetCam), not that of the camera still at the last run.
    /// </summary>
    IEnumerator RoutineCreateStars()
    {
        yield return new WaitUntil(() => CameraManager.Instance.m_ready && PlayerManager.Instance != null
            && PlayerManager.Instance.m_state != PlayerState.DEAD && PlayerManager.Instance.GetComponent<PlayerMoveScript>().m_currentPlanet != null);

        float width = CameraManager.Instance.m_playableWidth;
        float areaStart = PlayerManager.Instance.transform.position.z + CameraManager.Instance.m_zOffsetWithPlayer + CameraManager.Instance.m_zOffset;

        for (int i = 0; i < m_starCount; i++)
        {
            GameObject star = Instantiate(m_starPrefab);
            star.transform.SetParent(transform);
            star.transform.position = new Vector3(Random.Range(-width / 2f, width / 2f),
                                                  transform.position.y,
                                                  areaStart + Random.Range(0f, CameraManager.Instance.m_playableHeight));
            m_stars.Add(star);
        }
    }
    #endregion

    #region Managing events
    public void OnRecreateWorld()
    {
        foreach (GameObject star in m_stars)
            Destroy(star);
        m_stars.Clear();
        StartCoroutine(RoutineCreateStars());
    }

    public void OnPlayerMoved(float _zDistance)
    {
        float areaStart = GetAreaStart();
        float height = CameraManager.Instance.m_playableHeight;

        foreach (GameObject star in m_stars)
        {
            Vector3 pos = star.transform.position;
            pos.z += _zDistance * m_driftCoeff;
            // Wraps into the area: a star left behind the camera comes back at the far side.
            pos.z = areaStart + Mathf.Repeat(pos.z - areaStart, height);
            star.transform.position = pos;
        }
    }
    #endregion
}
