/*
 * Sets one alpha on every assigned tk2d sprite, sliced and radial sprite, text mesh and mesh
 * material through FadeAllAlphaColor, and toggles the listed button colliders through
 * OnFadeComplete. It has no timing of its own: callers pass each alpha step and the collider
 * state.
 */
using UnityEngine;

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
	/// No element is null-checked, so every array entry must be assigned.
	/// </summary>
	public void FadeAllAlphaColor(float _value)
	{
		if(sprite_AllSprite.Length > 0)
		{
			foreach(tk2dSprite sprite in sprite_AllSprite)
			{
				sprite.SetSpriteColorAlpha(_value);
			}
		}

		if(text_AllFonts.Length > 0)
		{
			foreach(EasyFontTextMesh text in text_AllFonts)
			{
				text.SetEasyFontColorAlpha(_value);
				
				if(text.EnableOutline)
				{
					text.SetEasyFontOutlineColorAlpha(_value);
				}
			}
		}

		if(material_AllMat.Length > 0)
		{
			foreach(MeshRenderer meshRenderer in material_AllMat)
			{
				meshRenderer.material.SetMaterialColorAlpha(_value);
			}
		}
		
		
		if(slicedSprite_AllSprite.Length > 0)
		{
			foreach(tk2dSlicedSprite slicedSprite in slicedSprite_AllSprite)
			{
				slicedSprite.SetSlicedSpriteColorAlpha(_value);
			}
		}
		if(radialSprite_AllSprite.Length > 0)
		{
			foreach(tk2dRadialSprite radialSprite in radialSprite_AllSprite)
			{
				radialSprite.SetRadialSpriteColorAlpha(_value);
			}
		}
		

	}

	/// <summary>
	/// Passing false leaves the buttons unclickable until this is called again with true.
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
