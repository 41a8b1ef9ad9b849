/*
 * Moves the player in two modes read from PlayerManager's state: orbiting the current planet in
 * the XZ plane while SPINNING, and flying straight along its heading while MOVING. A click while
 * spinning updates the combo and calls ComputeFinishPoint, which projects the flight line onto the
 * next planets in PlanetManager's list. On the first hit it sets the landing point, the new
 * current planet and the facing; otherwise it sets a point for a death flight. During flight,
 * ComputeApproach watches m_destination, where (-1, -1, -1) means no landing. CheckDistance then
 * snaps the player onto the orbit, and OnPlanetReached switches back to spinning and awards
 * points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerMoveScript : MonoBehaviour {

    [Header("1. general data")]

    public float m_speedCoeff = 1f;
    /// <summary>
    /// Flight speed in units per second, multiplied by m_speedCoeff in Move.
    /// </summary>
    public float m_moveSpeed = 5f;
    /// <summary>
    /// Orbit speed in degrees per second.
    /// </summary>
    public float m_rotationSpeed = 45f;
    /// <summary>
    /// Orbit direction, +1 or -1, set by OnPlanetReached from which side of the planet the player
    /// lands on.
    /// </summary>
    public float m_rotationSens = 1f;
    /// <summary>
    /// Current distance from the planet centre while spinning, changed by CheckDistance and
    /// GoToRadius.
    /// </summary>
    public float m_spinRadius = 3f;
    /// <summary>
    /// Arrival tolerance used by ComputeApproach.
    /// </summary>
    public float m_minDistance = 0.1f;
    public bool m_descentOn = true;

    [Header("2. descent data")]

    public float m_descendAngle = 1080f;
    /// <summary>
    /// Both limits are compared with the absolute covered angle: 720 and 1080 degrees are two and
    /// three full turns.
    /// </summary>
    public float m_warningAngle = 720f;
    /// <summary>
    /// Radius change per second in GoToRadius.
    /// </summary>
    public float m_descendSpeed = 1f;

    public float m_fallDuration = 1f;

    /// <summary>
    /// -1 disables the upward z limit in CheckZDeath, and 1 disables the downward one below.
    /// </summary>
    public float m_zDeathUpwards = -1f;
    public float m_zDeathDownwards = 1f;

    
    private float m_timeBeforeDeathInit = 1f;
    /// <summary>
    /// Counts down while z is decreasing and is reset to m_timeBeforeDeathInit otherwise.
    /// </summary>
    private float m_timeBeforeDeath = 1f;

    [Header("3. map creation data")]

    public int m_maxPlanetDest = 2;
    /// <summary>
    /// Upper bound of the heading range that IsFacingUpwards accepts.
    /// </summary>
    private float m_maxAngle = 180f;
    /// <summary>
    /// Extra margin passed to IsInsidePlanet when testing a projected point.
    /// </summary>
    public float m_extensionDistance = 1f;

    [Header("combo")]
    public float m_angleMaxCombo = 180f;
    public int m_currentCombo = -1;
    public int m_comboMax = 10;
	public int m_comboIncrement = 1;
	public int m_comboResetValue = -1;
    /// <summary>
    /// -1 means no threshold is set; ComputeTutoUpwardSuccess sets one.
    /// </summary>
    public float m_zUpwardSuccess = -1;
    public float m_percentageUpwardSuccess = 0.4f;
    public bool m_upwardSuccessAvailable = true;

    private Transform m_transform;
	public GameObject m_currentPlanet;
    public Vector3 m_destination;
    public float m_currentCoveredAngle;
    public float m_previousX;
    /// <summary>
    /// Seconds of continuous increase in x during flight, reset to 0 by any frame without it.
    /// </summary>
    public float m_currentFall;

    /// <summary>
    /// Length and z part of the last flight step, reported through OnPlayerMoved.
    /// </summary>
    private float m_distance;
    private float m_zDistance;

    private Vector3 m_previousPos;
    public Vector3 m_jumpDestination;
    /// <summary>
    /// Only read in this class, so it keeps its default of 0.
    /// </summary>
    private float m_minAngle;
    /// <summary>
    /// Becomes m_spinRadius when CheckDistance lands the player.
    /// </summary>
    private float m_arrivalRadius;

    public Vector3 m_moveVector;
    /// <summary>
    /// Index into the planet's m_orbitsData whose radius the player drifts to after landing inside
    /// the inner radius.
    /// </summary>
    public int m_redirectOrbitIndex;

    /// <summary>
    /// Below this spin radius the orbit speed is halved.
    /// </summary>
    public float m_radiusMinToSpin = 0.2f;
    /// <summary>
    /// Degrees per second for turning the heading toward the orbit tangent.
    /// </summary>
    private float m_alignRotSpeed = 200f;

    void Awake()
	{
		m_transform = transform;
	}


	// Use this for initialization
	void Start () 
	{
        // Replaces whatever value m_speedCoeff had from the inspector.
        m_speedCoeff = GameInstance.initialSpeedCoef;
	}

	// Update is called once per frame
    void Update()
    {

        // A dead player stops here, although ContinueMove still calls Move directly.
        if (GetComponent<PlayerManager>().m_state == PlayerState.DEAD)
            return;

        if(GetComponent<PlayerManager>().m_state == PlayerState.SPINNING)
        {
            Spin();

            // The tutorial is notified on every spinning frame, not once.
            if (TutoManager.Instance)
                TutoManager.Instance.OnSpinAchieved(); 

        }
        else if (GetComponent<PlayerManager>().m_state == PlayerState.MOVING)
        {
            Move();
            // The checks run after Move so they see this frame's position; CheckWrongDirection
            // compares it with the position it stored on the previous frame.
            CheckZDeath();
            CheckLateralLimits();
            CheckWrongDirection();
            OnPlayerMoved();
            
                CheckZUpwardSuccess();


            
        }
    }

    void Spin()
    {
		if (m_currentPlanet == null)
		{
			return;
		}

        float rotationSpeed = m_rotationSpeed;

        if (m_spinRadius < m_radiusMinToSpin)
            rotationSpeed *= 0.5f;

        // The player's current angle around the planet in degrees, as the cos and sin below use
        // it.
        float angle = MathManager.AngleBetweenPoints(m_currentPlanet.transform.position, m_transform.position);

        // Signed by m_rotationSens: at 45 degrees per second, a coefficient of 1 and 60 frames per
        // second, each frame adds 0.75 degrees.
        float delta = rotationSpeed * m_speedCoeff * Time.deltaTime * m_rotationSens;
        float finalAngle = angle + delta;

        if (GameManager.Instance != null)
        {
            if (GameManager.Instance.m_state == GameState.GAME)
            {
                m_currentCoveredAngle += delta;

                // Past m_warningAngle the planet warns each frame; at m_descendAngle the player
                // drops an orbit.
                if (m_descentOn && Mathf.Abs(m_currentCoveredAngle) >= m_descendAngle)
                    OnGoDown();
                else if (m_descentOn && Mathf.Abs(m_currentCoveredAngle) > m_warningAngle)
                    m_currentPlanet.GetComponent<PlanetScript>().OnWarning();
            }
        }

        // Places the player on a circle of m_spinRadius around the planet centre, with y fixed at
        // 0.
        float x = m_spinRadius * Mathf.Cos(finalAngle * Mathf.Deg2Rad);
        float y = 0f;
        float z = m_spinRadius * Mathf.Sin(finalAngle * Mathf.Deg2Rad);

        Vector3 pos = new Vector3(x, y, z);
        pos += m_currentPlanet.transform.position;
		m_transform.position = pos;


        Vector3 rotVector = transform.eulerAngles;
        // A yaw of -(finalAngle + 90) makes GetAngle return finalAngle + 90, the tangent for an
        // increasing angle; a reversed orbit turns 180 degrees more.
        rotVector[1] = -(finalAngle + 90f);

		if (m_rotationSens < 0f)
		{
			rotVector[1] += 180f;
		}

        //**slowly aligns the player with the planet

        float initAngle = transform.eulerAngles[1];

        float sens = MathManager.ClosestSens(initAngle, rotVector[1]);
        float angleDiff = MathManager.DiffAngle(initAngle, rotVector[1]);

        float deltaAngle = sens * m_alignRotSpeed * m_speedCoeff * Time.deltaTime;

        // Within 25 degrees the heading snaps to the tangent; otherwise it turns toward it at
        // m_alignRotSpeed, about 3.3 degrees per frame at 60 frames per second and a coefficient
        // of 1.
        if (angleDiff <= 25f)
            transform.eulerAngles = rotVector;
        else
        {
            initAngle += deltaAngle;

            Vector3 finalRotVector = transform.eulerAngles;
            finalRotVector[1] = initAngle;
            transform.eulerAngles = finalRotVector ;
        }
    }

    void Move()
    {
        //mouvement

		Vector3 pos = m_transform.position;
        // m_distance and m_zDistance hold this frame's step for OnPlayerMoved.
        m_distance = m_moveSpeed * m_speedCoeff * Time.deltaTime;

        float angle = GetAngle();
		
        m_zDistance = Mathf.Sin(Mathf.Deg2Rad * angle) * m_distance;

        // Steps along the heading from GetAngle, where 0 is +x and 90 is +z.
        pos[0] += Mathf.Cos(Mathf.Deg2Rad * angle) * m_distance;
		pos[2] += Mathf.Sin(Mathf.Deg2Rad * angle) * m_distance;

		m_transform.position = pos;

        // Runs after the new position is set, so a landing can snap the player to m_destination in
        // the same frame.
        ComputeApproach();

        //fall
		if (m_previousX < pos[0])
		{
            // Counts the seconds during which x keeps increasing.
            m_currentFall += Time.deltaTime;
		}
		else
		{
            m_currentFall = 0f;
		}

		m_previousX = pos[0];
    }

    void FaceDest()
    {
        // LookAt points Unity's +z forward at the target, and subtracting 90 converts that to this
        // script's convention, where yaw 0 moves along +x: a target straight along +z gives yaw 0,
        // then 270, which GetAngle reads as 90.
        m_transform.LookAt(m_jumpDestination);
        Vector3 rot = m_transform.eulerAngles;
        rot[1] -= 90;
        m_transform.eulerAngles = rot;
    }

    void AutoCorrectOrientation(GameObject _planet, Vector3 _dest)
    {
        // Used when the projected point is inside the planet's outer test but beyond its inner
        // radius: the landing is moved onto the closest orbit's middle radius.
        OrbitData orbit = _planet.GetComponent<PlanetScript>().GetClosestOrbitFromPoint(_dest);

        Vector3 diff = _dest - _planet.transform.position;
        float l1 = diff.magnitude;
        float l2 = orbit.m_middleRadius;

        // With the centre at the origin, a destination 5 units away and a middle radius of 4, f is
        // 0.8, so the point moves in to 4 units along the same direction.
        float f = l2/l1;

        diff = f * diff;

        Vector3 newDest = _planet.transform.position + diff;

        m_jumpDestination = newDest;
        m_destination = newDest;

        // The player will spin on that orbit's middle radius after landing.
        m_arrivalRadius = orbit.m_middleRadius;

        StartCoroutine( RoutineDisplayLine(m_transform.position, newDest, Color.black, 5f) );

        float x_diff = _planet.transform.position[0] - m_transform.position[0];
        float z_diff = _planet.transform.position[2] - m_transform.position[2];

        float angle = -Mathf.Atan2(z_diff, x_diff);
        angle += 270;

        Vector3 rot = transform.eulerAngles;
        rot[1] = angle;
        m_transform.eulerAngles = rot;
    }

    void ComputeFinishPoint()
    {
        // (-1, -1, -1) means no landing point, and ComputeApproach skips landing checks while it
        // is set.
        m_destination = new Vector3(-1, -1, -1);
        m_jumpDestination = new Vector3(-1, -1, -1);

		// Also returns when the list lacks m_maxPlanetDest planets after the current one: with the
		// current planet at index 3 and m_maxPlanetDest 2, the list needs at least 6 entries.
		if (m_currentPlanet == null || PlanetManager.Instance == null ||
            PlanetManager.Instance.m_planets.Count < PlanetManager.Instance.m_planets.IndexOf(m_currentPlanet) + m_maxPlanetDest + 1)
        {
            Debug.Log("Les conditions ne sont pas réunies pour faire un ComputeFinishPoint");

            return;
        }

        int initIndex = PlanetManager.Instance.m_planets.IndexOf(m_currentPlanet);
        int indexTutoSuccess = initIndex;

        initIndex++;
        bool planetReached = false;

        // Candidates run from the next planet up to m_maxPlanetDest ahead: from index 3 with a
        // value of 2, planets 4 and 5 are tested, nearest first.
        int finalIndex = initIndex + m_maxPlanetDest;


        if (IsFacingUpwards() == true)
        {
            for (int i = initIndex; i < finalIndex; i++)
            {
                Vector3 pos1 = new Vector3();
                Vector3 pos2 = new Vector3();
                Vector3 pos3 = new Vector3();
                Vector3 pos4 = new Vector3();

                // The argument order gives pos1 the current centre, pos3 the candidate centre,
                // pos2 the player and pos4 the projection.
                ComputePoints(ref pos1, ref pos3, ref pos2, ref pos4, PlanetManager.Instance.m_planets[i]);

                // Draws red lines from the current centre to the player, from the player to the
                // projection and on to the candidate centre, for 0.1 seconds.
                StartCoroutine(RoutineDisplay(pos1, pos3, pos2, pos4));

                // The first candidate whose projection falls inside wins, and the method returns
                // after it.
                if (PlanetManager.Instance.m_planets[i].GetComponent<PlanetScript>().IsInsidePlanet(pos4, true, m_extensionDistance) == true)
                {
                    GameObject planet = PlanetManager.Instance.m_planets[i];

                    float dist = Vector3.Distance(planet.transform.position, pos4);
                    float radius = planet.GetComponent<PlanetScript>().m_innerRadius;

                    if (dist > radius)
                    {
                        AutoCorrectOrientation(planet, pos4);
                    }
                    else
                    {
                        // Inside the inner radius the player lands exactly at the projection, and
                        // the arrival radius is its distance from the centre.
                        m_destination = pos4;
                        m_jumpDestination = m_destination;
                        m_arrivalRadius = Vector3.Distance(planet.transform.position, m_destination);
                    }
                            

                    m_currentPlanet = PlanetManager.Instance.m_planets[i];

                    planetReached = true;

                    // 1 for the next planet, 2 when one planet was skipped.
                    int indexDiff = i - indexTutoSuccess;

                    if (PlanetManager.Instance != null)
                    {
                        PlanetManager.Instance.CreatePlanets(indexDiff);

						// Only jumps that skip at least one planet set the upward-success
						// threshold.
						if (indexDiff > 1 && indexDiff <= m_maxPlanetDest && m_upwardSuccessAvailable == true)
						{
							ComputeTutoUpwardSuccess(pos2, pos4);
						}
                    }
                    
                    // Runs after the destination is final, so the heading points at the landing
                    // point.
                    FaceDest();

                    return;
                }
            }
        }
        else
        {
            // Not facing upward leaves m_destination at the sentinel, so no landing happens, and
            // the flight ends through the death checks in Update.
            ComputeBackwardDeath();
            return ;
        }



        if (planetReached == false)
        {
			// No candidate was hit, so a death-flight target is computed from the same index
			// range.
			ComputeJumpPosUpwards(initIndex, finalIndex);
        }

    }

    /// <summary>
    /// Gives the current planet's centre (a), _planet's centre (b), the player (x) and the
    /// projection of b on the flight line (y).
    /// </summary>
    public void ComputePoints(ref Vector3 _a, ref Vector3 _b, ref Vector3 _x, ref Vector3 _y, GameObject _planet)
    {
        _a = m_currentPlanet.transform.position;
        _b = _planet.transform.position;
        _x = m_transform.position;

        //on calcule le projeté du centre de la sphere i sur la droite du vecteur direction
        float a1 = (_a[2] - _x[2]) / (_a[0] - _x[0]);
        // The flight line passes through the player at right angles to the planet-to-player
        // radius, with slope a2. y is where the line through _planet's center with slope a1
        // meets it, which is the flight's closest point to that center.
        float a2 = -1f / a1;

        // Intercept of the flight line, slope a2, through the player: z = a2 * x + b1, with -a2
        // equal to 1 / a1.
        float b1 = _x[2] + (_x[0] / a1);

        float a3 = a1;
        float b3 = _b[2] - a3 * _b[0];

        // Solving a2 * x + b1 = a3 * x + b3 gives the crossing, and z follows from the second
        // line.
        float x = (b3 - b1) / (a2 - a3);
        float z = (a3) * (b3 - b1) / (a2 - a3) + b3;

        _y = new Vector3(x, 0, z);
    }

	void ComputeTutoUpwardSuccess(Vector3 _pos1, Vector3 _pos2)
	{
		float z1 = _pos1[2];
		float z2 = _pos2[2];


        // Sets the z that CheckZUpwardSuccess waits for: player z 0, projection z 10 and a
        // percentage of 0.4 give 4.
        m_zUpwardSuccess = (1f - m_percentageUpwardSuccess) * z1 + m_percentageUpwardSuccess * z2;
	}

    void ComputeMoveVector()
    {
		Vector3 diff = m_jumpDestination - m_transform.position;

        StartCoroutine(RoutineDisplayLine(m_transform.position, m_jumpDestination, Color.white, 5f) );

        // Direction only; Unity's normalized gives a zero vector if the player is already at the
        // target.
        m_moveVector = diff.normalized;
    }

    void ComputeBackwardDeath()
    {
		int initIndex = PlanetManager.Instance.m_planets.IndexOf(m_currentPlanet);
        initIndex--;

		// The current planet at index 0 has no previous planet, so nothing is computed.
		if (initIndex >= 0)
		{
			GameObject planet = PlanetManager.Instance.m_planets[initIndex];

			Vector3 pos1 = new Vector3();
			Vector3 pos2 = new Vector3();
			Vector3 pos3 = new Vector3();
			Vector3 pos4 = new Vector3();

			ComputePoints(ref pos1, ref pos3, ref pos2, ref pos4, planet);


		}
    }


	void ComputeJumpPosUpwards(int _index, int _finalIndex)
	{
		float currAngle = GetAngle();

		m_destination = new Vector3(-1, -1, -1);

		int initIndex = _index;
		// finalIndex is the last planet tested, and zIndex is the one after it.
		int finalIndex = _finalIndex - 1;


		int zIndex = finalIndex + 1;

		if (PlanetManager.Instance.m_planets.Count <= finalIndex ||
		    PlanetManager.Instance.m_planets.Count <= zIndex)
		{
			return;
		}

		Vector3 finalPlanetPos = PlanetManager.Instance.m_planets[finalIndex].transform.position;
		Vector3 zPlanetPos = PlanetManager.Instance.m_planets[zIndex].transform.position;


		float initPosX = transform.position[0];
		float initPosZ = transform.position[2];

		// The death flight aims for the z midway between those two planets.
		float planetMiddlePosZ = (finalPlanetPos[2] + zPlanetPos[2]) / 2f;

		float zDiff = initPosZ - planetMiddlePosZ;

		// Runs along the heading to that z: at 45 degrees from (0, 0) with a mid z of 10, zDiff is
		// -10 and xDiff is -10, so the end x is 10.
		float xDiff = zDiff / Mathf.Tan(Mathf.Deg2Rad * currAngle);

		float endPosX = initPosX - xDiff;
		float endPosY = 0;

		float percentage = 1f;
		bool normal = true;

		// An end point outside [m_xMin, m_xMax] is moved to the crossed wall, and z is recomputed
		// on the same line.
		if (endPosX < PlanetManager.Instance.m_xMin || endPosX > PlanetManager.Instance.m_xMax)
		{
			normal = false;

			if (endPosX < PlanetManager.Instance.m_xMin)
			{
				endPosX = PlanetManager.Instance.m_xMin;
				// Doubles the distance to the target, so the recorded z lies beyond the wall
				// crossing and CheckLateralLimits ends the flight first.
				percentage = 2f;
			}
			else
			{
				endPosX = PlanetManager.Instance.m_xMax;
				percentage = 2f;
			}

			xDiff = initPosX - endPosX;
			zDiff = -Mathf.Tan(Mathf.Deg2Rad * currAngle) * xDiff;

			planetMiddlePosZ = initPosZ + zDiff;
		}

		Vector3 finalPos = new Vector3(endPosX, endPosY, planetMiddlePosZ);

		// m_destination stays at the sentinel, so the player never lands and CheckZDeath ends the
		// flight when its z passes this target's z, stored at the end as m_zDeathUpwards.
		m_jumpDestination = finalPos;

		Vector3 diff = m_jumpDestination - transform.position;

		diff *= percentage;

		m_jumpDestination = transform.position + diff;

        if (normal)
        {

            float distance = Vector3.Distance(transform.position, m_jumpDestination);
            float speed = m_moveSpeed * m_speedCoeff;


            // Flight time to the target, split in half: a distance of 10 at speed 5 takes 2
            // seconds, so the trails start shrinking at 1 second and are gone at 2.
            float duration = distance / speed;


            StartCoroutine(GetComponent<PlayerManager>().m_currModel.GetComponent<PlayerModelScript>().ReduceTrail(duration / 2f, duration / 2f));
        }
 
        //death upwards
		m_zDeathUpwards = m_jumpDestination[2];
	}

    void ComputeApproach()
    {
        // No landing point is set.
        if (m_destination == -1f * Vector3.one)
            return;

        float dist = Vector3.Distance(m_transform.position, m_destination);

        // A frame's step can jump over the small tolerance (speed 5 at 0.05 seconds moves 0.25,
        // more than 0.1), so a z past the destination also counts as arrival.
        if ( dist <= m_minDistance)
        {
            CheckDistance();
        }
        else if (m_transform.position[2] > m_destination[2])
        {
            CheckDistance();
        }
    }

    /// <summary>
    /// Debug.DrawLine only shows in the editor's scene view, so these routines change nothing in
    /// play.
    /// </summary>
    IEnumerator RoutineDisplay(Vector3 _pointA, Vector3 _pointB, Vector3 _pointC, Vector3 _pointD)
    {
        float startTime = Time.time;
        float duration = 0.1f;

        while (Time.time <= startTime + duration)
        {
            Debug.DrawLine(_pointA, _pointC, Color.red);
            Debug.DrawLine(_pointC, _pointD, Color.red);
            Debug.DrawLine(_pointD, _pointB, Color.red);
            yield return null;
        }
    }

    IEnumerator RoutineDisplayLine(Vector3 _pos1, Vector3 _pos2, Color _color, float _duration = 10f)
    {
        float startTime = Time.time;

        while (Time.time <= startTime + _duration)
        {
            Debug.DrawLine(_pos1, _pos2, _color);
            yield return null;
        }
    }

    /// <summary>
    /// Draws, for 10 seconds, a 50-unit ray along the given direction and the line at z _z between
    /// the lateral limits.
    /// </summary>
    IEnumerator RoutineDisplayDeathPath(float _z, Vector3 _moveVector)
    {
        _moveVector *= 50f;

        Vector3 point1 = transform.position;
        Vector3 point2 = transform.position + _moveVector;

        float x3 = PlanetManager.Instance.m_xMin;
        float x4 = PlanetManager.Instance.m_xMax;

        Vector3 point3 = new Vector3(x3, 0, _z);
        Vector3 point4 = new Vector3(x4, 0, _z);

        float startTime = Time.time;
        float duration = 10f;

        while (Time.time <= startTime + duration)
        {
            Debug.DrawLine(point1, point2, Color.green);
            Debug.DrawLine(point3, point4, Color.green);

            yield return null;
        }
    }

    IEnumerator RoutineDisplayPath()
    {
        Vector3 point1 = transform.position;
        Vector3 point2 = m_jumpDestination;

        float startTime = Time.time;
        float duration = 10f;

        while (Time.time <= startTime + duration)
        {
            Debug.DrawLine(point1, point2, Color.white);

            yield return null;
        }
    }

	void CheckZUpwardSuccess()
	{
		// Fires once when z passes a set threshold, then blocks itself through
		// m_upwardSuccessAvailable.
		if (m_transform.position[2] > m_zUpwardSuccess && m_zUpwardSuccess != -1f
		   && m_upwardSuccessAvailable == true)
		{
            m_upwardSuccessAvailable = false;
			if (GameUI.Instance != null)
			{
				GameUI.Instance.OnUpwardSuccess();
			}
		}
	}



    float GetAngle()
    {
        // Converts yaw into a heading measured from +x toward +z, always in [0, 360): yaw 270
        // gives -270, then 90, which moves along +z.
        float angle = -m_transform.eulerAngles[1];

        if (angle < 0)
            angle += 360f;

        angle %= 360f;

        return angle;
    }

    public bool IsFacingUpwards()
    {
		float angle = GetAngle();

		// With a range of 0 to 180, a heading counts as upward when its z component is not
		// negative.
		if (angle >= m_minAngle && angle <= m_maxAngle)
			return true;


        return false;
    }

    public int GetCurrentPlanetIndex()
    {
		// Returns -1 without a PlanetManager, or when the current planet is not in its list.
		int index = -1;

		if (PlanetManager.Instance != null)
		{
			index = PlanetManager.Instance.m_planets.IndexOf(m_currentPlanet);
		}


        return index;
    }

    void CheckWrongDirection()
    {
        // Moving back in z for m_timeBeforeDeathInit seconds in a row kills the player; any frame
        // without a backward step restarts the countdown.
        if (m_previousPos[2] > transform.position[2])
        {
            m_timeBeforeDeath -= Time.deltaTime;

            if (m_timeBeforeDeath <= 0)
            {
                m_timeBeforeDeath = m_timeBeforeDeathInit;
                Die(DeathType.CASE_3);
            }

        }
        else
            m_timeBeforeDeath = m_timeBeforeDeathInit;


        m_previousPos = transform.position;
    }

    void CheckZDeath()
    {
		// Each limit is checked only when it differs from its disabling value.
		if (m_zDeathUpwards != -1f)
		{
			if (transform.position[2] > m_zDeathUpwards)
			{
                Die(DeathType.CASE_2);
			}
		}

        if (m_zDeathDownwards != 1f)
        {
			if (transform.position[2] < m_zDeathDownwards)
			{
                Die(DeathType.CASE_3);
			}
        }
    }

    void CheckLateralLimits()
    {
		PlanetManager manager = PlanetManager.Instance;
		if (manager == null)
		{
			return;
		}

		float x = m_transform.position[0];
			
		// Leaving the x range set by PlanetManager kills the player with CASE_4.
		if (x < manager.m_xMin || x > manager.m_xMax)
		{
			Die(DeathType.CASE_4);
		}
    }

    void Die(DeathType _deathType)
    {
        // The sound plays before PlayerManager handles the death.
        GetComponent<PlayerSoundScript>().PlayDeathSound();
        GetComponent<PlayerManager>().OnDie(_deathType);
    }

    void CheckDistance()
    {
        // Snaps exactly onto the landing point, which may have been overshot.
        m_transform.position = m_destination;

        m_spinRadius = m_arrivalRadius;

        // Landing at or inside the inner radius notifies the planet and drifts out to orbit
        // m_redirectOrbitIndex.
        if (m_spinRadius <= m_currentPlanet.GetComponent<PlanetScript>().m_innerRadius)
        {
            float middleRadius = m_currentPlanet.GetComponent<PlanetScript>().m_orbitsData[m_redirectOrbitIndex].m_middleRadius;

            m_currentPlanet.GetComponent<PlanetScript>().OnReachedCenter();

            // GoToRadius stops unless the state is SPINNING; the 0.2 second wait lets
            // OnPlanetReached below set that state before the loop first checks it.
            StartCoroutine(GoToRadius(middleRadius, 0.2f));



        }

        GetComponent<PlayerManager>().CreateTakeOffEffect();


        OnPlanetReached();
        

    }

    /// <summary>
    /// Keeps the body flying for up to _duration seconds after death, and stops early if the state
    /// leaves DEAD.
    /// </summary>
    public IEnumerator ContinueMove(float _duration = 1f)
    {
        float startTime = Time.time;

        while (PlayerManager.Instance.m_state == PlayerState.DEAD && Time.time <= startTime + _duration)
        {
            Move();
            yield return null;
        }
    }

    IEnumerator GoToRadius(float _radiusToReach, float _delay = 0f)
    {
        yield return new WaitForSeconds(_delay);

        float newRadius = m_spinRadius;

		float sens = _radiusToReach - m_spinRadius;
		// Reduces the difference to -1 or 1; equal radii give 0 divided by 0, which is NaN, so
		// both loop tests fail and nothing changes.
		sens /= Mathf.Abs(sens);

		while ( ( (newRadius > _radiusToReach && sens < 0f) || (newRadius < _radiusToReach && sens > 0f) ) 
                 && (GetComponent<PlayerManager>().m_state == PlayerState.SPINNING ) )
		{
            // Starts from m_spinRadius, so it changes at m_descendSpeed per second: 3 to 2 at
            // speed 1 takes about a second, with the last step clamped onto the target.
            newRadius = m_spinRadius + sens * m_descendSpeed * Time.deltaTime;

			if ( ((newRadius < _radiusToReach) && (sens < 0f) ) || ( (newRadius > _radiusToReach) && (sens > 0f)))
			{
				newRadius = _radiusToReach;
			}

            m_spinRadius = newRadius;

            yield return null;
		}
    }

    IEnumerator PlayDelayedDefaultAnim()
    {
        // The default animation starts one frame after the landing.
        yield return null;
        GetComponent<PlayerManager>().m_currModel.GetComponent<PlayerModelScript>().PlayDefaultAnim();
    }

    void OnGoDown()
    {
        // Resetting the covered angle keeps Spin from calling this again on the next frame.
        m_currentCombo = m_comboResetValue;
        m_currentCoveredAngle = 0f;
        PlanetScript planet = m_currentPlanet.GetComponent<PlanetScript>();

        OrbitData orbit = m_currentPlanet.GetComponent<PlanetScript>().GetClosestOrbit();

        m_currentPlanet.GetComponent<PlanetScript>().OnGoDown();

        int orbitIndex = planet.m_orbitsData.IndexOf(orbit);
        float nextRadius = 0;

        // Moves to the previous entry in m_orbitsData; at index 0, or when the orbit is not in the
        // list, the target radius stays 0, which is the planet centre.
        if (orbitIndex > 0)
        {
            orbitIndex--;
            nextRadius = planet.m_orbitsData[orbitIndex].m_middleRadius;
        }

        StartCoroutine(GoToRadius(nextRadius));
    }

	void OnPlanetReached()
    {
        GetComponent<PlayerSoundScript>().PlayApproachSound();

        m_currentCoveredAngle = 0f;

        GetComponent<PlayerManager>().m_state = PlayerState.SPINNING;

		float dist = Vector3.Distance(m_transform.position, m_currentPlanet.transform.position);
		float innerRadius = m_currentPlanet.GetComponent<PlanetScript>().m_innerRadius;

		// Landing at or right of the centre in x orbits with +1, left of it with -1.
		if (m_transform.position[0] >= m_currentPlanet.transform.position[0])
		{
			m_rotationSens = 1f;
		}
		else
		{
			m_rotationSens = -1f;
		}

        
        StartCoroutine(PlayDelayedDefaultAnim());

		if (EventManager.Instance != null)
		{
            int points = 0;

			// A combo counts only above 0, and the planet's points only for a landing at or beyond
			// the inner radius: a combo of 3 there gives 3 plus GetPoints.
			if (m_currentCombo > 0)
			{
				points += m_currentCombo;
			}

			if (dist >= innerRadius)
			{
				points += m_currentPlanet.GetComponent<PlanetScript>().GetPoints();
			}


            // Nothing is reported when no points were earned.
            if (points > 0)
            {
                EventManager.Instance.OnPlanetReached(points);
            }
		}

    }

    void OnPlayerMoved()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.OnPlayerMoved(m_distance, m_zDistance);
        }
    }

	public void OnClick()
	{
		// Clicks count only while spinning.
		if (GetComponent<PlayerManager>().m_state == PlayerState.SPINNING)
		{
			GetComponent<PlayerSoundScript>().PlayTakeOffSound();

            // A take-off within m_angleMaxCombo degrees of orbit since landing raises the combo;
            // from -1 the first quick take-off gives 0, and the second gives 1, the first combo
            // that scores.
            if (Mathf.Abs(m_currentCoveredAngle) <= m_angleMaxCombo)
            {
                m_currentCombo += m_comboIncrement;

                if (TutoManager.Instance != null)
                    TutoManager.Instance.OnComboChanged();
            }
            else
            {
                m_currentCombo = m_comboResetValue;

                if (TutoManager.Instance != null)
                    TutoManager.Instance.OnComboChanged();
            }


            // Restarts the angle count, which also restarts the descent countdown.
            m_currentCoveredAngle = 0f;



			ComputeFinishPoint();

		}
	}
}
