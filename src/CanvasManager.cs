/*
 * Keeps a single shared instance that holds the game UI and store slot objects.
 */
using UnityEngine;

public class CanvasManager : MonoBehaviour {

	public static CanvasManager Instance;

	public GameObject m_gameUISlot;
	public GameObject m_storeSlot;

	void Awake(){
		if(!Instance){
			Instance = this;
		}else{
			Destroy(this.gameObject);
		}
	}
}
