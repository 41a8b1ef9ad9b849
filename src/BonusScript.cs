/*
 * Moves a pickup each frame and removes it once collected or left behind. Update runs
 * ComputeMovement and then CheckDeath. ComputeMovement pulls the bonus toward a nearby player, or
 * else orbits ORBITAL bonuses around m_planet. Collection goes through CheckPlayer to
 * AcquireBonus, which reports m_points and m_type to EventManager before destroying the object.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour {
    private Transform m_transform;

	// ------------------------------

	public BonusType m_type;
    public GameObject m_planet;

    /// <summary>
    /// Angle in degrees around m_planet. Rotate keeps it within (-360, 360) and places the bonus
    /// from this angle, not from its current position.
    /// </summary>
    public float m_currentAngle = 0;

    public float m_rotationSpeed = 15f;

    public int m_points = 10;

    public float m_detectionDistance = 3;
    public float m_minDistance = 0.1f;
    public float m_approachSpeed = 5;

    //-------------------------------------------------
    private void Awake() {
        m_transform = transform;
    }

    private void Update() {
        ComputeMovement();
        CheckDeath();
    }

    // ---------------------------------------------------

    
    private void ComputeMovement() {
        if (PlayerManager.Instance != null)
        {
            float distance = Vector3.Distance(transform.position, PlayerManager.Instance.transform.position);
            // Inside m_detectionDistance, the pull replaces orbiting for that frame, and a bonus
            // of any type can be collected, not only PLANETARY.
            if (distance <= m_detectionDistance)
            {
                ApproachPlayer();
                CheckPlayer();
                return;
            }

            if(m_type == BonusType.PLANETARY){
                CheckPlayer();
            }
        }

        if (m_type == BonusType.ORBITAL && m_planet != null)
        {
            Rotate();
        }
    }

    private void Rotate(){
        // The radius is measured again each frame, so the bonus keeps its present distance but
        // takes the planet's height. At 15 degrees per second and a 0.02 second frame, the angle
        // advances 0.3 degrees.
        float radius = Vector3.Distance(m_transform.position, m_planet.transform.position);
        float diff = m_rotationSpeed * Time.deltaTime;

        m_currentAngle += diff;

        m_currentAngle %= 360;

        Vector3 newPos = m_planet.transform.position;
        float x = radius * Mathf.Cos(Mathf.Deg2Rad * m_currentAngle);
        float y = 0;
        float z = radius * Mathf.Sin(Mathf.Deg2Rad * m_currentAngle);

        newPos += new Vector3(x,y,z);

        m_transform.position = newPos;
    }

    private void ApproachPlayer() {
        if(PlayerManager.Instance == null || PlayerManager.Instance.m_state == PlayerState.DEAD) {
            return;
        }

        Vector3 direction = PlayerManager.Instance.transform.position - transform.position;
        direction.Normalize();

        Vector3 pos = transform.position;
        // The step is speed times frame time times the player's speed coefficient: 5 × 0.02 × 2
        // gives 0.2 units. The player must carry a PlayerMoveScript.
        float speed = m_approachSpeed * Time.deltaTime;
		if (PlayerManager.Instance != null) {
			speed *= PlayerManager.Instance.GetComponent<PlayerMoveScript>().m_speedCoeff;
		}
        pos += direction * speed;

        transform.position = pos;
    }

    // ---------------------------
    private void CheckPlayer() {
        if(m_transform == null || PlayerManager.Instance == null) {
            return;
        }

        float distance = Vector3.Distance(m_transform.position, PlayerManager.Instance.transform.position);
        if (distance <= m_minDistance) {
            AcquireBonus();
        }
    }

    public void AcquireBonus(){
        if (EventManager.Instance != null) {
                    EventManager.Instance.OnGetBonus(m_points, m_type);
                }

                Destroy(gameObject);
    }


    private void CheckDeath() {
        if(CameraManager.Instance == null || GameManager.Instance == null || GameManager.Instance.m_state != GameState.GAME || m_type == BonusType.PLANETARY) {
            return;
        }

        // With the camera at z 100, the bonus is destroyed once its z drops below 95. This runs
        // only in GameState.GAME, and PLANETARY bonuses skip it.
        float death = CameraManager.Instance.transform.position.z-5;
        if(m_transform.position[2] < death) {
            Destroy(gameObject);
        }
    }
}
