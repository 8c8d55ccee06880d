/*
 * Each frame, this sets the object's local z to camDistance below the main camera's world z,
 * unless the player-switch flag stops background motion.
 */
using UnityEngine;

public class HBCameraViewPortController : MonoBehaviour {
	
	public Transform MainCam;
	private Vector3 layerPosition;
	public float camDistance = 130;
	// Use this for initialization
	void Start () {
		MainCam = Camera.main.transform;
		Debug.Log(MainCam.name);
	}
	
	// Update is called once per frame
	void Update () {
		if (HBPlayerSwitchController.StopMakingBGMove) {
			return;
		}
		if (MainCam == null) {
			MainCam = Camera.main.transform;
		} else {
			layerPosition = this.transform.localPosition;
			// Camera z 200 gives local z 70.
			layerPosition.z = MainCam.transform.position.z - camDistance;
			this.transform.localPosition = layerPosition;
		}
	}
}
