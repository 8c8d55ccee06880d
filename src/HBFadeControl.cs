using UnityEngine;

/// <summary>
/// Sets alpha on assigned menu visuals and toggles button colliders, so buttons can stay
/// unclickable while hidden.
/// </summary>
public class HBFadeControl : MonoBehaviour 
{
	 
	public tk2dSlicedSprite[] slicedSprite_AllSprite;

	public tk2dRadialSprite[] radialSprite_AllSprite;
	

	public tk2dSprite[] sprite_AllSprite;

	public EasyFontTextMesh[] text_AllFonts;

	public MeshRenderer[] material_AllMat;

	public Collider[] button_Collider;
	
	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// No entries are null-checked; every array slot must be assigned.
	/// </summary>
	public void FadeAllAlphaColor(float _value)
	{
		if(sprite_AllSprite.Length > 0)
		{
			foreach(tk2dSprite _temp1 in sprite_AllSprite)
			{
				_temp1.SetSpriteColorAlpha(_value);
			}
		}

		if(text_AllFonts.Length > 0)
		{
			foreach(EasyFontTextMesh _temp1 in text_AllFonts)
			{
				_temp1.SetEasyFontColorAlpha(_value);
				
				if(_temp1.EnableOutline)
				{
					_temp1.SetEasyFontOutlineColorAlpha(_value);
				}
			}
		}

		if(material_AllMat.Length > 0)
		{
			foreach(MeshRenderer _temp1 in material_AllMat)
			{
				_temp1.material.SetMaterialColorAlpha(_value);
			}
		}
		
		
		if(slicedSprite_AllSprite.Length > 0)
		{
			foreach(tk2dSlicedSprite _temp1 in slicedSprite_AllSprite)
			{
				_temp1.SetSlicedSpriteColorAlpha(_value);
			}
		}
		if(radialSprite_AllSprite.Length > 0)
		{
			foreach(tk2dRadialSprite _temp1 in radialSprite_AllSprite)
			{
				_temp1.SetRadialSpriteColorAlpha(_value);
			}
		}
		

	}

	/// <summary>
	/// Meant to run when a fade finishes; turns every listed button collider on or off together.
	/// </summary>
	public void OnFadeComplete(bool enableCollider)
	{
		if(button_Collider.Length > 0)
		{
			foreach(Collider _button in button_Collider)
			{
				_button.enabled = enableCollider;
			}
		}
	}
}
