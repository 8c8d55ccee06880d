// Stand-in for the EasyFont plug-in's EasyFontTextMesh: text settings kept as state, no mesh.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public enum FILL_COLOR_STYLE { single, gradient }

	public string Text = "";
	public Font FontType;
	public float Size;
	public float LineSpacing;
	public FILL_COLOR_STYLE FillColorStyle;
	public Color FontColorTop = Color.white;
	public Color FontColorBottom = Color.white;
	public bool EnableOutline;
	public Color OutlineColor = Color.black;
	public bool dontOverrideMaterials;

	// Rebuilds the text mesh in the editor; there is no mesh here.
	public void RefreshMeshEditor()
	{
	}
}
