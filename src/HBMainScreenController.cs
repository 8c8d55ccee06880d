using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on "MainMenuScreens". Holds the main screen's sprites (slot 0 is the title logo that
/// HBMainScreenTitle builds) and the leaderboard screen; panels call OnClickCloseButton to go back.
/// </summary>
public class HBMainScreenController : MonoBehaviour
{
	public tk2dSprite[] sprite_AllSprite;

	public GameObject s_Leaderboard;

	public float fadeInSpeed = 2.5f;

	/// <summary>
	/// Back to the main screen: its sprites fade in from their current alpha while the closing
	/// panel runs its own fade-out.
	/// </summary>
	public void OnClickCloseButton()
	{
		Hashtable fadeInHash = new Hashtable();
		fadeInHash["from"] = sprite_AllSprite[0].color.a;
		fadeInHash["to"] = 1f;
		fadeInHash["speed"] = fadeInSpeed;
		fadeInHash["onupdate"] = "FadeAllAlphaColor";
		fadeInHash["onupdatetarget"] = gameObject;

		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, fadeInHash);
	}

	void FadeAllAlphaColor(float _value)
	{
		foreach (tk2dSprite _sprite in sprite_AllSprite)
		{
			_sprite.SetSpriteColorAlpha(_value);
		}
	}
}
