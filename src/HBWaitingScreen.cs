/*
 * Shows a message with a spinning indicator and destroys its own GameObject once about ten seconds
 * have accumulated. Start begins a looping iTween rotation that ignores time scale and starts the
 * timer. Update adds scaled deltaTime, so a time scale of 0 stops the countdown. SetMessage hides
 * the text for null or empty input.
 */
using System;
using System.Collections;
using UnityEngine;

public class HBWaitingScreen : MonoBehaviour
{
	public EasyFontTextMesh messageTextMesh;

	public Transform waitingIndicator;

	public float indicatorRoationSpeed = 20f;

	private float activeTimer;

	private bool startActiveTimer;

	private void Start()
	{
		Hashtable hashtable = new Hashtable();
		hashtable["amount"] = new Vector3(0f, 0f, 360f);
		hashtable["z"] = 358;
		hashtable["Time"] = 3000;
		hashtable["islocal"] = true;
		hashtable["looptype"] = iTween.LoopType.loop;
		hashtable["ignoretimescale"] = true;
		iTween.RotateBy(this.waitingIndicator.gameObject, hashtable);
		this.startActiveTimer = true;
	}

	private void Update()
	{
		if (this.startActiveTimer)
		{
			this.activeTimer += Time.deltaTime;
		}
		if (this.activeTimer >= 10f)
		{
			this.activeTimer = 0f;
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public void SetMessage(string _message)
	{
		if (_message == null || _message == string.Empty)
		{
			this.messageTextMesh.GetComponent<MeshRenderer>().enabled = false;
		}
		else
		{
			this.messageTextMesh.Text = _message;
			this.messageTextMesh.GetComponent<MeshRenderer>().enabled = true;
		}
	}
}
