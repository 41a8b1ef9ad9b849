/*
 * Drives the player's visible model, its trail renderers and its Animator. Awake publishes the
 * component as a static Instance, and Start records the first trail's width so ShowTrails can
 * restore it after ReduceTrail has narrowed the trails to nothing. Jump, landing and death clips
 * are played by name. PlayJump picks a variant that PlayLanding and the death routine reuse
 * through m_animIndex. The death routine waits out its duration and then tells PlayerManager the
 * animation finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerModelScript : MonoBehaviour {

    /// <summary>
    /// Trail lifetime in seconds that ShowTrails restores after HideTrails has set it to 0.
    /// </summary>
    private float m_trailTime = 1f;
	public static PlayerModelScript Instance;
    public List<GameObject> m_trails;
    public GameObject m_model;
    public int m_animIndex = 1;
    public GameObject m_bone;
    public float m_trailWidth;

    void Awake()
    {
        PlayerModelScript.Instance = this;
    }

    void Start()
    {
        if (m_trails.Count > 0)
        {
            // Only the first trail's width is kept, and ShowTrails applies it to every trail.
            m_trailWidth = m_trails[0].GetComponent<TrailRenderer>().startWidth;
        }
    }

    public void HideTrails()
    {
        if (m_trails == null)
        {
            Debug.Log("m_trails == null");
            return;
        }

		foreach (GameObject trail in m_trails)
		{
            if(trail != null)
                trail.GetComponent<TrailRenderer>().time = 0;
		}

	}

    public void ShowTrails()
	{
		if (m_trails == null)
		{
			Debug.Log("m_trails == null");
			return;
		}

		foreach (GameObject trail in m_trails)
		{
            if(trail != null)
            {
			    trail.GetComponent<TrailRenderer>().time = m_trailTime;
                trail.GetComponent<TrailRenderer>().startWidth = m_trailWidth;
            }
		}
	}

    /// <summary>
    /// Waits _delay seconds, then narrows every trail linearly from the first trail's current start
    /// width to 0 over _duration seconds; a width of 0.4 with a duration of 2 is 0.2 after one
    /// second.
    /// </summary>
    public IEnumerator ReduceTrail(float _delay = 1f, float _duration = 1f)
    {
        yield return new WaitForSeconds(_delay);

		float startTime = Time.time;
        float percentage = 0;

        // An empty list, or a missing first trail, skips the fade entirely.
        if (m_trails.Count > 0 && m_trails[0] != null)
        {
			float width1 = m_trails[0].GetComponent<TrailRenderer>().startWidth;
			float width2 = 0;


            while (percentage < 1f)
            {

				percentage = (Time.time - startTime) / _duration;
				// Clamping makes the last pass set exactly width2 and end the loop.
				percentage = Mathf.Clamp(percentage, 0f, 1f);

				float width = percentage * width2 + (1f - percentage) * width1;

				foreach (GameObject trail in m_trails)
				{
                    if(trail != null)
					    trail.GetComponent<TrailRenderer>().startWidth = width;
				}

                yield return null;
            }
        }
    }

	public void PlayJump(float _duration = 1f)
	{
        
        if (PlayerManager.Instance != null && PlayerManager.Instance.m_jumpAnim == true && m_model != null)
		{
			float defaultLength = 2.7f;
			// Scales the clip so the jump lasts _duration, with defaultLength as the length at
			// speed 1: a 0.9 second jump gives speed 3.
			float finalSpeed = defaultLength / _duration;
            // With int arguments Random.Range excludes the upper bound, so the variant is 1 or 2.
            m_animIndex = Random.Range(1, 3);
            string animName = "jump " + m_animIndex + " part 1";

            m_model.GetComponent<Animator>().speed = finalSpeed;
            m_model.GetComponent<Animator>().Play(animName);
		}
	}

    public void PlayLanding()
    {
        if (m_model != null)
        {
            // Plays part 2 of the variant PlayJump chose, so the landing matches the jump.
            string animName = "jump " + m_animIndex + " part 2";

            m_model.GetComponent<Animator>().Play(animName);
        }
    }


    public void PlayDeathAnim(float _duration = 1f, DeathType _deathType = DeathType.CASE_2)
    {
        
        // Both arguments are passed on, so the routine's own defaults are not used from here.
        StartCoroutine(RoutineDeathAnim(_duration, _deathType));
    }

    public void PlayDefaultAnim()
    {
        if (m_model != null)
        {
            m_model.GetComponent<Animator>().speed = 1f;
            m_model.GetComponent<Animator>().Play("default");
        }
    }

    private IEnumerator RoutineDeathAnim(float _duration = 1f, DeathType _deathType = DeathType.CASE_1)
	{
        
        if (m_model != null)
        {
            float speed = m_model.GetComponent<Animator>().speed;
            // Triples whatever speed is current, including one set by PlayJump: a speed of 3
            // becomes 9.
            speed *= 3f;
            m_model.GetComponent<Animator>().speed = speed;

            string animName = "death " + m_animIndex;

            m_model.GetComponent<Animator>().Play(animName);
        }

		// The wait and the callback run even without a model, so PlayerManager is still told the
		// death finished.
		yield return new WaitForSeconds(_duration);

		if (PlayerManager.Instance != null)
		{
			PlayerManager.Instance.OnDeathAnimFinished(_deathType);
		}
	}
}
