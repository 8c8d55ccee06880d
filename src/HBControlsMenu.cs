/*
 * Fades a set of menu visuals in when the object is enabled and out when the menu is closed. Each
 * fade is an iTween ValueTo whose onupdate calls FadeAllAlphaColor with the current alpha. Awake
 * starts everything transparent, so the first fade-in begins from 0. Closing, from the button or
 * from Escape, notifies script_mainScreenController first and then fades out. OnDisable stops
 * tweens and re-arms Escape.
 */
using UnityEngine;
using System.Collections;

public class HBControlsMenu : MonoBehaviour 
{
	
	public tk2dSlicedSprite[] slicedSprite_AllSprite;

	public tk2dSprite[] sprite_AllSprite;
	public tk2dClippedSprite[] clipSprite_AllClipSprite;
	public EasyFontTextMesh[] text_AllFonts;
	public MeshRenderer[] material_AllMat;
	public GameObject object_CloseButton;

	public HBMainScreenController script_mainScreenController;


	bool isAndBackbuttonClicked=false;

	public float temp_delay1=0.0f;
	public float temp_speed1=2.5f;

	void Awake()
	{
		FadeAllAlphaColor(0.0f);
	}

	void Start () 
	{

	}
	
	void Update () 
	{
		// GetKey stays true on every frame the key is held, so the flag makes one press close the
		// menu only once; OnDisable clears it for the next opening.
		if (Input.GetKey (KeyCode.Escape))
		{
			if(isAndBackbuttonClicked)
			{
				return;
			}
			
			isAndBackbuttonClicked=true;
			
			OnClickCloseButton();
			
		}

	}

	void OnEnable()
	{
		FadeIn();

	}

	void FadeIn()
	{
		Hashtable fadeInHash = new Hashtable();
		fadeInHash["from"] = 0;
		fadeInHash["to"] = 1;
		fadeInHash["speed"] = 2.5;
		fadeInHash["onupdate"] = "FadeAllAlphaColor";
		fadeInHash["onupdatetarget"] = gameObject;
		
		
		iTween.ValueTo(gameObject, fadeInHash);
	}
	
	void FadeOut()
	{
		Hashtable fadeOutHash = new Hashtable();
		fadeOutHash["from"] = 1;
		fadeOutHash["to"] = 0;
		fadeOutHash["speed"] = 2.5;
		fadeOutHash["onupdate"] = "FadeAllAlphaColor";
		fadeOutHash["onupdatetarget"] = gameObject;
		
		
		iTween.ValueTo(gameObject, fadeOutHash);
	}

	/// <summary>
	/// Only the tk2dSprite and clipped-sprite arrays skip null entries; every element of the text,
	/// mesh and sliced arrays must be assigned.
	/// </summary>
	void FadeAllAlphaColor(float _value)
	{
		if (sprite_AllSprite.Length > 0)
		{
			foreach (tk2dSprite sprite in sprite_AllSprite)
			{
				if(sprite)
				{
					sprite.SetSpriteColorAlpha(_value);
				}
				
			}
		}
		
		if (clipSprite_AllClipSprite.Length > 0)
		{
			foreach (tk2dClippedSprite clipSprite in clipSprite_AllClipSprite)
			{
				if(clipSprite)
				{
				clipSprite.SetClipSpriteColorAlpha(_value);
				}
			}
		}
		
		if (text_AllFonts.Length > 0)
		{
			foreach (EasyFontTextMesh text in text_AllFonts)
			{
				text.SetEasyFontColorAlpha(_value);
				if(text.EnableOutline)
				{
					text.SetEasyFontOutlineColorAlpha(_value);
				}
			}
			
		}
		if (material_AllMat.Length > 0)
		{
			foreach (MeshRenderer meshRenderer in material_AllMat)
			{
				// Reading .material gives each renderer its own material instance, so these alpha
				// changes do not spread to other renderers sharing the asset.
				meshRenderer.material.SetMaterialColorAlpha(_value);
			}
		}
		
		
		if (slicedSprite_AllSprite.Length > 0)
		{
			foreach (tk2dSlicedSprite slicedSprite in slicedSprite_AllSprite)
			{
				slicedSprite.SetSlicedSpriteColorAlpha(_value);
			}
		}
		

	}

	public void OnClickCloseButton()
	{	
		if(script_mainScreenController)
		{
			script_mainScreenController.OnClickCloseButton();
		}
		
		FadeOut();
	}

	void OnDisable()
	{
		iTween.Stop(gameObject);

		isAndBackbuttonClicked=false;
	}
}
