/*
 * Loads the main-screen title logo for the current language from a byte asset under Resources and
 * falls back to the EN logo for codes it does not list. It decodes the image into a texture and
 * builds a tk2d sprite sized one pixel per world unit. It parents that sprite and a scene object
 * named SpriteCollection under this object, and swaps the sprite into the controller's first
 * sprite slot. Each enable rebuilds all three objects, destroying the previous ones first, and
 * OnDestroy releases them.
 */
using UnityEngine;

public class HBMainScreenTitle : MonoBehaviour {
	public tk2dSpriteCollectionSize spriteCollectionSize;
	public HBMainScreenController mainScreenController;
	GameObject bytesImageGameobject;
	GameObject spriteCollection;
	Texture2D imageTexture;
	string bytesPath = "ByteImages/TitleLocalisation/";
	string filenameSub = "_Game_Logo";
	void OnEnable() {
		
		// The language check is case-insensitive, but only the listed codes have a localised logo.
		if (CheckContainedTitle(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage)) {
			
			LoadBytesImages (bytesPath + Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage.ToUpper() +filenameSub);
		}
		else {
			LoadBytesImages (bytesPath + "EN" +filenameSub);
		}

		if (bytesImageGameobject != null) {
			// Slot 0 of the controller's sprite list is replaced on every enable, so the
			// controller always sees the newest title sprite.
			mainScreenController.sprite_AllSprite[0] = bytesImageGameobject.GetComponent<tk2dSprite> ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	bool CheckContainedTitle(string languageCode) {
		
		bool loaded = false;
		switch (languageCode.ToUpper()) {
		case "EN":
			loaded = true;
			break;
		case "ES":
			loaded = true;
			break;
		case "LA":
			loaded = true;
			break;
		case "TW":
			loaded = true;
			break;
		case "FR":
			loaded = true;
			break;
		case "HK":
			loaded = true;
			break;			
		case "RU":
			loaded = true;
			break;
			
			
		case "IT":
			loaded = true;
			break;
		case "NL":
			loaded = true;
			break;
		case "TH":
			loaded = true;
			break;
		case "PL":
			loaded = true;
			break;
		case "RO":
			loaded = true;
			break;
		case "BR":
			loaded = true;
			break;
		case "CZ":
			loaded = true;
			break;
		case "TR":
			loaded = true;
			break;
		case "CN":
			loaded = true;
			break;
		default:
			loaded = false;
			break;
		}
		
		return loaded;
	}

	void LoadBytesImages(string imageName) {
		TextAsset  asset = Resources.Load(imageName) as TextAsset;
		// The previous texture is destroyed before a new one is made, so repeated enables do not
		// pile up textures.
		if (imageTexture != null) {
			Destroy(imageTexture );
		}
		imageTexture = new Texture2D (1024,768,TextureFormat.ARGB32,false);
		// LoadImage resizes the texture to the decoded image, so the 1024x768 size above is
		// replaced by the image's own.
		imageTexture.LoadImage (asset.bytes);
		
		spriteCollectionSize = tk2dSpriteCollectionSize.Explicit (imageTexture.width,imageTexture.height);
		spriteCollectionSize.pixelsPerMeter = 1 ;
		// For a 1024x768 image this gives orthoSize 384, and the anchor below is (512,384), so the
		// sprite is centred on its parent.
		spriteCollectionSize.orthoSize = imageTexture.height/2;
		
		
		
		if (bytesImageGameobject != null) {
			Destroy(bytesImageGameobject );
		}
		bytesImageGameobject =  tk2dSprite.CreateFromTexture (imageTexture, spriteCollectionSize, 
		                                                      new Rect (0f, 0f, imageTexture.width, imageTexture.height), new Vector2(imageTexture.width/2,imageTexture.height/2));
		bytesImageGameobject.name = "TheHobbitTitle_" + Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage;
		bytesImageGameobject.layer = LayerMask.NameToLayer("Background");
		bytesImageGameobject.transform.parent = gameObject.transform;
		bytesImageGameobject.transform.localPosition = new Vector3(0,0,0);
		bytesImageGameobject.transform.localScale = new Vector3(1,1,1);

		if (spriteCollection != null) {
			Destroy(spriteCollection );
		}
		// The scene object named SpriteCollection is looked up just after the sprite is created,
		// then renamed and parented here so a later reload or OnDestroy can remove it.
		spriteCollection = GameObject.Find ("SpriteCollection");
		spriteCollection.name = "TheHobbitTitle_"  + Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage +"_Sprite";
		spriteCollection.transform.parent = gameObject.transform;
	}

	void OnDestroy() {
		Destroy(imageTexture);
		Destroy (bytesImageGameobject );
		Destroy (spriteCollection );
	}
}
