/*
 * Animates one cloud sprite with iTween along the axis chosen by canMoveTo. MoveCloud shifts the
 * cloud cloudDistance away from its resting spot and tweens it back. iTween then calls
 * OnCompleteMovetoCenter by name, which starts an endless 8-unit ping-pong sway. HideCloud stops
 * any tween on the object, then shrinks the cloud and sends it further out on the side it came in
 * from. thisSprite is fetched in OnEnable and is the sprite FadeInColorAllCloud changes.
 */
using UnityEngine;
using System.Collections;

public class HBCloudControls : MonoBehaviour
{

	//***************************************************    
	// Describe： Direction the cloud moves in.
	//***************************************************
	public enum MoveDirection
	{	
		MoveUp,

		MoveDown,

		MoveLeft,

		MoveRight,
	};
	
	public MoveDirection canMoveTo;

	public GameObject object_LoadingScreen;
	
	public SpriteRenderer thisSprite;
	
	public float moveSpeed = 50.0f;
	public float moveDelay = 0.5f;
	public float cloudDistance = 15.0f;
	
	bool isCloudMoving=true;
	
	public float cloudAnimSpeed=5.0f;
	
	string itweenName=string.Empty;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{

		if (isCloudMoving)
		{
			return;
		}
	}
	
	void OnEnable()
	{
		thisSprite=GetComponent<SpriteRenderer>();
	}
	
	/// <summary>
	/// Example with cloudDistance 15, resting local y 0 and MoveUp: the cloud jumps to y -15, then
	/// after moveDelay tweens at moveSpeed back to y 0, so the enum names the direction of travel.
	/// </summary>
	public void MoveCloud()
	{
		isCloudMoving=true;
		
		Vector3 originalpos=transform.localPosition;
		
		switch(canMoveTo)
		{
			case MoveDirection.MoveUp:
				transform.SetLocalPositionY(transform.localPosition.y-cloudDistance);
				break;
				
			case MoveDirection.MoveDown:
				transform.SetLocalPositionY(transform.localPosition.y+cloudDistance);
				break;
				
			case MoveDirection.MoveLeft:
				transform.SetLocalPositionX(transform.localPosition.x+cloudDistance);
				break;

			case MoveDirection.MoveRight:
				transform.SetLocalPositionX(transform.localPosition.x-cloudDistance);
				break;
		}
		
		Hashtable cloudMoveInHash = new Hashtable();
		cloudMoveInHash["position"] = originalpos;
		cloudMoveInHash["islocal"] = true;
		cloudMoveInHash["speed"] = moveSpeed;
		cloudMoveInHash["delay"] = moveDelay;
		cloudMoveInHash["easetype"] = iTween.EaseType.easeOutQuad;
		// iTween sends this method name as a message to oncompletetarget, so renaming
		// OnCompleteMovetoCenter stops the sway from starting.
		cloudMoveInHash["oncomplete"] = "OnCompleteMovetoCenter";
		cloudMoveInHash["oncompletetarget"] = gameObject;
		
		iTween.MoveTo(gameObject, cloudMoveInHash);	
	}
	
	void OnCompleteMovetoCenter()
	{
		isCloudMoving=false;
		
		Hashtable cloudMoveInHash = new Hashtable();
		Vector3 swayPosition=transform.localPosition;
		switch(canMoveTo)
		{
			case MoveDirection.MoveUp:
				swayPosition.y=transform.localPosition.y-8;
				break;
				
			case MoveDirection.MoveDown:
				swayPosition.y=transform.localPosition.y+8;
				break;
				
			case MoveDirection.MoveLeft:
				swayPosition.x=transform.localPosition.x+8;
				break;

			case MoveDirection.MoveRight:
				swayPosition.x=transform.localPosition.x-8;
				break;
		}
		
		// The name lets iTween tell this sway tween apart from other tweens on the same object.
		itweenName = "CloudMove" + transform.name;
	
		// The result is written back into cloudAnimSpeed, so each call draws from a range that
		// starts at the last result, and the speed can only stay the same or rise over repeated
		// calls.
		cloudAnimSpeed = Random.Range(cloudAnimSpeed,cloudAnimSpeed+0.5f);
		cloudMoveInHash["name"]=itweenName;
		cloudMoveInHash["position"] = swayPosition;
		cloudMoveInHash["speed"] = cloudAnimSpeed;
		cloudMoveInHash["easetype"] = iTween.EaseType.easeOutQuad;
		cloudMoveInHash["islocal"] = true;
		// The sway ping-pongs and ignores Time.timeScale, so it keeps running until something
		// stops it, such as iTween.Stop in HideCloud.
		cloudMoveInHash["looptype"] = iTween.LoopType.pingPong;
		cloudMoveInHash["ignoretimescale"] = true;
		
		iTween.MoveTo (gameObject, cloudMoveInHash);
		
		
	}
	
	public void HideCloud()
	{
		// Stopping first ends the looping sway, which would otherwise keep running.
		iTween.Stop(gameObject);
		isCloudMoving=true;
		
		Vector3 hiddenPos=transform.localPosition;
		
		
		switch(canMoveTo)
		{
			case MoveDirection.MoveUp:
				// The hidden offset points the same way as the entry offset but goes further: with
				// cloudDistance 15 it is 37.5 on y or 97.5 on x.
				hiddenPos.y=transform.localPosition.y-cloudDistance*2.5f;
				break;
				
			case MoveDirection.MoveDown:
				hiddenPos.y=transform.localPosition.y+cloudDistance*2.5f;
				break;
				
			case MoveDirection.MoveLeft:
				hiddenPos.x=transform.localPosition.x+cloudDistance*6.5f;
				break;

			case MoveDirection.MoveRight:
				hiddenPos.x=transform.localPosition.x-cloudDistance*6.5f;
				break;
		}
		
		
		Hashtable cloudMoveInHash = new Hashtable();
		cloudMoveInHash["position"] = hiddenPos;
		cloudMoveInHash["islocal"] = true;
		cloudMoveInHash["speed"] = moveSpeed*2;
		cloudMoveInHash["delay"] = moveDelay;
		cloudMoveInHash["easetype"] = iTween.EaseType.easeOutQuad;
		cloudMoveInHash["ignoretimescale"] = true;
		

		
		Vector3 scaleTo = new Vector3(0.7f,0.7f,0.7f);
		Hashtable scaleHash = new Hashtable();
		scaleHash["scale"] = scaleTo;
		scaleHash["speed"] = 0.05;
		scaleHash["ignoretimescale"] = true;
		
		iTween.ScaleTo(gameObject, scaleHash);
		iTween.MoveTo(gameObject, cloudMoveInHash);
		
	}
	
	
	void FadeInColorAllCloud(float _value)
	{
		thisSprite.SetSpriteRendererColorAlpha(_value);
	}
}
