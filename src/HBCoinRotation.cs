/*
 * Runs a one-time bonus coin. At start it hides itself if a shared flag says a coin was already
 * collected. When the main player enters its trigger, it turns off its colliders and highlight,
 * shows the collect effect, adds score and plays a sound. It then fades out over several frames
 * and sets that flag, so any coin that starts later disables itself.
 */
using UnityEngine;
using System.Collections;

public class HBCoinRotation : MonoBehaviour {
	
	public float rotationSpeed = 20f;
	
	public float coinScaleSpeed = 10f;
	
	public GameObject effects_coinCollect;
	public GameObject effects_coinsHighlight;
	public GameObject sphereCollider;
	bool gotCollected = false;

	// Use this for initialization
	void Start () {	
		if(Singleton<HBMonoDevelopSingleton>.Instance.isBonusCoinCollected){
			DisableCoin();
			return;
		}
		if (!GetComponent<AudioSource>()) {
			Debug.LogError(":-( Add AudioSource in this Transform object. " + transform.name);
		}
		// Player contact arrives through OnTriggerEnter, so the collider must be a trigger.
		collider.isTrigger = true;
		transform.tag = "BonusCoin";
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void OnTriggerEnter(Collider _collider) {
		// The tag alone would also match player-tagged objects other than the main character.
		if (_collider.transform.tag == "Player" && _collider.transform == HBPlayerManager.instance.mainPlayerCharecter) {
			collider.enabled = false;
			sphereCollider.SetActive(false);
			effects_coinsHighlight.SetActive(false);
			if(effects_coinCollect){
				effects_coinCollect.SetActive(true);
			}
			StartCoroutine(FadeOutCoin());
			HBScoreManager.instance.ManageScore(HBScoreManager.ScoreType.BonusCoins);
			if (GetComponent<AudioSource>()) {
				HBGameplaySoundController.instance.PlayGoldBonusSound(GetComponent<AudioSource>());
			}
		}
	}
	
	void DisableCoin(){
		collider.enabled = false;
		sphereCollider.SetActive(false);
		effects_coinsHighlight.SetActive(false);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shrinks the coin to 0.01 scale through iTween, after which CoinScaleInComplete hides it and
	/// sets the collected flag.
	/// </summary>
	void ScaleInCoin(){
		Hashtable args = new Hashtable();
		args["scale"] = new Vector3(0.01f, 0.01f, 0.01f);
		args["speed"] = coinScaleSpeed;
		args["easetype"] = iTween.EaseType.easeInBack;
		args["oncomplete"] = "CoinScaleInComplete";
		args["oncompletetarget"] = gameObject;
		iTween.ScaleTo(gameObject, args);
	}
	
	
	IEnumerator FadeOutCoin(){
		Color renderColor = renderer.material.color;
		while(renderColor.a > 0.0f){
			// Alpha drops by 0.05 each frame, so from 1 the coin vanishes after about 20 frames.
			renderColor.a -= 0.05f;
			renderer.material.color = renderColor;
			yield return null;
		}
		
		renderer.enabled = false;
		gameObject.SetActive(false);
		Singleton<HBMonoDevelopSingleton>.Instance.isBonusCoinCollected = true;
		yield return null;
	}
	
	void CoinScaleInComplete(){
		gameObject.SetActive(false);
		Singleton<HBMonoDevelopSingleton>.Instance.isBonusCoinCollected = true;
	}
}
