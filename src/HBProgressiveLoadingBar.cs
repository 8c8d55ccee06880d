/*
 * Animates a tk2d progress bar through fixed stages with iTween and reports the end to a caller by
 * SendMessage. StartProgressBar activates the object and tweens from 0 to 0.1.
 * ContinueProgressBarOne, Two and Final go from the current value to 0.3, 0.8 and 1, while
 * DecreaseProgressBar shows an error sprite and tweens back to 0. Each continue call waits 0.1
 * seconds, stops any running tween on the object and starts a new one, so a later call replaces an
 * earlier one. The target picks the completion handler: reaching 1 calls back and hides the bar,
 * reaching 0 calls back and leaves it shown.
 */
using System.Collections;
using UnityEngine;

public class HBProgressiveLoadingBar : MonoBehaviour
{
	public tk2dUIProgressBar progressbar;

	public EasyFontTextMesh errormessage;

	public tk2dSprite errorInConnection;

	public tk2dSprite noInternetConncection;

	/// <summary>
	/// Set by the Final and Decrease calls, and used by whichever completion handler runs at 0 or
	/// 1.
	/// </summary>
	private GameObject callbackObject;

	private string callbackMethod;

	/// <summary>
	/// Stage durations in seconds; the tweens ignore time scale.
	/// </summary>
	public float progressTime = 0.5f;

	public float progressTimeOne = 0.5f;

	public float progressTimeTwo = 0.5f;

	public float progressTimeFinal = 0.5f;

	public float progressTimeDecrease = 1f;

	private bool isProgressStarted;

	private void OnEnable()
	{
		this.noInternetConncection.gameObject.SetActive(false);
		this.errorInConnection.gameObject.SetActive(false);
	}

	private void Update()
	{
	}

	public void StartProgressBar()
	{
		gameObject.SetActive(true);
		this.progressbar.Value = 0f;
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, this.GetValueToHashtable(0f, 0.1f, this.progressTime));
	}

	private IEnumerator WaitForPreviousProgressToComplete(float _from, float _to, float _time)
	{
		// WaitForSeconds counts scaled time and would not finish while time scale is 0, so a
		// paused game polls real time instead.
		if (Time.timeScale == 0f)
		{
			float delayStartedRealTime = Time.realtimeSinceStartup;
			float resumeTimeRealTime = delayStartedRealTime + 0.1f;
			while (Time.realtimeSinceStartup < resumeTimeRealTime)
			{
				yield return null;
			}
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
		}
		iTween.Stop(gameObject);
		// The bar's value is read after the wait, so the new tween starts where the previous one
		// had reached.
		iTween.ValueTo(gameObject, this.GetValueToHashtable(this.progressbar.Value, _to, _time));
		yield break;
	}

	public void ContinueProgressBarOne()
	{
		// Unity cannot start a coroutine on an inactive object, so the request is dropped.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		StartCoroutine(this.WaitForPreviousProgressToComplete(this.progressbar.Value, 0.3f, this.progressTimeOne));
	}

	public void ContinueProgressBarTwo()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		StartCoroutine(this.WaitForPreviousProgressToComplete(this.progressbar.Value, 0.8f, this.progressTimeTwo));
	}

	public void ContinueProgressBarFinal(string _method, GameObject _callbackObject)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		this.callbackObject = _callbackObject;
		this.callbackMethod = _method;
		StartCoroutine(this.WaitForPreviousProgressToComplete(this.progressbar.Value, 1f, this.progressTimeFinal));
	}

	public void DecreaseProgressBar(string _error, string _method, GameObject _callbackObject)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		this.ConnectionError(_error);
		this.callbackObject = _callbackObject;
		this.callbackMethod = _method;
		StartCoroutine(this.WaitForPreviousProgressToComplete(this.progressbar.Value, 0f, this.progressTimeDecrease));
	}

	private void ConnectionError(string errorType)
	{
		// Any other error string shows neither sprite.
		if (errorType == "NointernetConnection")
		{
			this.noInternetConncection.gameObject.SetActive(true);
			this.errorInConnection.gameObject.SetActive(false);
		}
		else if (errorType == "ServerError")
		{
			this.noInternetConncection.gameObject.SetActive(false);
			this.errorInConnection.gameObject.SetActive(true);
		}
	}

	private void OnCompleteFinalProgressBar()
	{
		this.isProgressStarted = false;
		this.callbackObject.SendMessage(this.callbackMethod);
		gameObject.SetActive(false);
	}

	private void OnCompleteDecreaseProgressBar()
	{
		this.isProgressStarted = false;
		this.callbackObject.SendMessage(this.callbackMethod);
	}

	private void OnCompleteProgressBar()
	{
		this.isProgressStarted = false;
	}

	private void ProgressBarValue(float _value)
	{
		this.progressbar.Value = _value;
	}

	/// <summary>
	/// For example, a target of 0.3 gets OnCompleteProgressBar, while exactly 0 or 1 gets the
	/// decrease or final handler. ProgressBarValue on this object receives each tweened value.
	/// </summary>
	private Hashtable GetValueToHashtable(float _from, float _to, float _time)
	{
		this.isProgressStarted = true;
		Hashtable hashtable = new Hashtable();
		hashtable["from"] = _from;
		hashtable["to"] = _to;
		hashtable["time"] = _time;
		hashtable["onupdate"] = "ProgressBarValue";
		hashtable["onupdatetarget"] = gameObject;
		hashtable["ignoretimescale"] = true;
		if (_to == 0f)
		{
			hashtable["oncomplete"] = "OnCompleteDecreaseProgressBar";
			hashtable["oncompletetarget"] = gameObject;
		}
		else if (_to == 1f)
		{
			hashtable["oncomplete"] = "OnCompleteFinalProgressBar";
			hashtable["oncompletetarget"] = gameObject;
		}
		else
		{
			hashtable["oncomplete"] = "OnCompleteProgressBar";
			hashtable["oncompletetarget"] = gameObject;
		}
		return hashtable;
	}

	private void FacebookCallbackDeActiveObject()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the error text and both sprites so the next activation starts without error
	/// indicators.
	/// </summary>
	private void OnDisable()
	{
		this.errormessage.GetComponent<MeshRenderer>().enabled = false;
		this.noInternetConncection.gameObject.SetActive(false);
		this.errorInConnection.gameObject.SetActive(false);
	}
}
