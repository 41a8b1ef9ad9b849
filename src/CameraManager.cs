using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraManager : MonoBehaviour {


	public static CameraManager Instance;

	public Vector2 m_originalScreenSize = 
		new Vector2(800.0f, 1280.0f);
	public float m_originalPlayableWidth = 6.25f;
	public float m_originalScreenRatio = 800.0f/1280.0f;

	public float m_currentScreenRatio;

	//estimated with a and b
	public float m_playableWidth; 
	public float m_playableHeight;
	public float m_zOffset;


	//the forward we add to the object when repositionning the camera
	public float m_zOffsetMoving; 
	public float m_zOffsetSpinning; 

	public Vector3 m_currentGoal;


	//a and b are the parameters of the oreate Obstacle function
	public float m_a = 3;
	public float m_b = 1.5f;

	//global statistical values
	public float m_zOffsetWithPlayer = 5;
	public float m_moveCoeff = 0.85f;

	//false until the adapted values están calculated
	public bool m_ready = false;

	void Awake(){
		// Keeps only the first instance as the singleton; any later copy destroys its whole
		// GameObject.
		if(!Instance){
			Instance = this;
		}else{
			Destroy(this.gameObject);
		}
	}

	void Start(){
		//initiate values according to the actual resolution os the device
		ComputeCurrentScreenRatio();
		ComputeVisiblePlayzone();

	}

	void Update(){
		ComputeCamPos();
	}


	/// <summary>
	/// Eases the camera z toward the current planet while the player spins; in any other state the
	/// camera stays put.
	/// </summary>
	void ComputeCamPos(){

			PlayerManager pm = PlayerManager.Instance;

			if(pm == null) return;

			//z value we're tending to
			Vector3 currentGoal = transform.position;

			float newGoalZ = currentGoal.z;

			if(pm.m_state == PlayerState.SPINNING && pm.GetComponent<PlayerMoveScript>().m_currentPlanet != null){

				newGoalZ = pm.GetComponent<PlayerMoveScript>().m_currentPlanet.transform.position.z + m_zOffsetSpinning;

			}else return;

			//forward portion of the goal - the forward portion of the camera, to know the % we're allowed to move 
			float deltaZ = newGoalZ - transform.position.z;

			// Moves a fraction of the remaining gap per frame: a gap of 10 at 60 fps moves about
			// 10 * 0.0167 * 0.85 = 0.14.
			deltaZ = deltaZ * Time.deltaTime * m_moveCoeff;

			currentGoal.z = currentGoal.z + deltaZ;

			transform.position = currentGoal;
			
		}

	void Test(){

		if(PlayerManager.Instance != null){

			float camZ = transform.position.z;
			float playerZ = PlayerManager.Instance.transform.position.z;

			float zDistance = playerZ-camZ;

			Debug.Log("zDistance : " + zDistance);

		}

	}

	void ComputeCurrentScreenRatio(){
		// Cast to float so the division keeps its fraction, e.g. 720 / 1280 = 0.5625 rather than
		// 0.
		m_currentScreenRatio 
			= (float)Screen.width / Screen.height;
	}


	/// <summary>
	/// Must run after ComputeCurrentScreenRatio, since the playable width is scaled by
	/// m_currentScreenRatio.
	/// </summary>
	void ComputeVisiblePlayzone(){

		//y : Camera Y position     l : Camera orthographic size

		float y = Camera.main.transform.position.y;
		float l = Camera.main.orthographicSize;

		float angle = Camera.main.transform.eulerAngles.x;

		// The two cosine terms sum to y - 2*l*cos(angle), e.g. y = 10, l = 5, angle = 60 gives 10
		// - 5 = 5.
		float zOffset = -l*Mathf.Cos(angle*Mathf.Deg2Rad) + (y-l*Mathf.Cos(angle*Mathf.Deg2Rad));

		m_zOffset = zOffset;

		//calculus A
		float yUp = y + (2.0f*l)/Mathf.Sqrt(2);
		float yDown = zOffset;

		float playableHeight = yUp-yDown;
		m_playableHeight = playableHeight;

		float ratioBetweenScreens = m_currentScreenRatio / m_originalScreenRatio;

		// Width scales with aspect ratio: a 720x1280 screen gives 0.5625 / 0.625 = 0.9, so 6.25 *
		// 0.9 = 5.625.
		float playableWidth = ratioBetweenScreens * m_originalPlayableWidth;
		m_playableWidth = playableWidth;

		m_ready = true;

	}

	void ResetCam(){

		Vector3 newCamPos = transform.position;
		// Snaps the camera straight to the player without easing.
		newCamPos.z = PlayerManager.Instance.transform.position.z + m_zOffsetWithPlayer;

		transform.position = newCamPos;

	}

	public void OnPlayerMoved(){

		PlayerManager pm = PlayerManager.Instance;

		if(pm == null) return;

		//z value we're tending to
		Vector3 currentGoal = transform.position;

		float newGoalZ = currentGoal.z;

		if(pm.m_state == PlayerState.MOVING){

			newGoalZ = pm.transform.position.z + m_zOffsetMoving;

		}else return;

		//forward portion of the goal - the forward portion of the camera, to know the % we're allowed to move 
		float deltaZ = (newGoalZ - transform.position.z);

		deltaZ = deltaZ * m_moveCoeff * Time.deltaTime;

		// The camera only advances while moving; a goal behind it leaves it where it is.
		if(deltaZ <0) return;

		currentGoal.z = currentGoal.z + deltaZ;

		transform.position = currentGoal;
	}

	public void OnRecreateWorld(){
		ResetCam();
	}
}
