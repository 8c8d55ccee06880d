/*
 * Each method reads a Vector3 or Color property into a local, changes one field of that copy and
 * assigns the whole value back, so the other fields keep their current values. The target object
 * is changed in place and nothing is returned.
 */
using UnityEngine;

/// <summary>
/// Helpers that change one coordinate of a position or only the alpha of a colour.
/// </summary>
public static class Extensions
{
	public static void SetLocalPositionX(this Transform _transform, float _x)
	{
		// localPosition returns a struct copy, so setting x on the property directly would not
		// compile; the edited copy must be written back. Example: (1, 2, 3) with _x 5 becomes (5,
		// 2, 3).
		Vector3 pos = _transform.localPosition;
		pos.x = _x;
		_transform.localPosition = pos;
	}

	public static void SetLocalPositionY(this Transform _transform, float _y)
	{
		Vector3 pos = _transform.localPosition;
		pos.y = _y;
		_transform.localPosition = pos;
	}

	public static void SetLocalPositionZ(this Transform _transform, float _z)
	{
		Vector3 pos = _transform.localPosition;
		pos.z = _z;
		_transform.localPosition = pos;
	}

	public static void SetPositionX(this Transform _transform, float _x)
	{
		// This is world space, so under a rotated parent one world axis changing can shift several
		// local coordinates.
		Vector3 pos = _transform.position;
		pos.x = _x;
		_transform.position = pos;
	}

	public static void SetPositionY(this Transform _transform, float _y)
	{
		Vector3 pos = _transform.position;
		pos.y = _y;
		_transform.position = pos;
	}

	public static void SetPositionZ(this Transform _transform, float _z)
	{
		Vector3 pos = _transform.position;
		pos.z = _z;
		_transform.position = pos;
	}

	public static void SetSpriteColorAlpha(this tk2dSprite _sprite, float _alpha)
	{
		// Color is a struct too; only alpha changes, so a tint of (1, 0.5, 0.5, 1) given 0.2
		// becomes (1, 0.5, 0.5, 0.2).
		Color color = _sprite.color;
		color.a = _alpha;
		_sprite.color = color;
	}

	public static void SetSlicedSpriteColorAlpha(this tk2dSlicedSprite _sprite, float _alpha)
	{
		Color color = _sprite.color;
		color.a = _alpha;
		_sprite.color = color;
	}

	public static void SetClipSpriteColorAlpha(this tk2dClippedSprite _sprite, float _alpha)
	{
		Color color = _sprite.color;
		color.a = _alpha;
		_sprite.color = color;
	}

	public static void SetRadialSpriteColorAlpha(this tk2dRadialSprite _sprite, float _alpha)
	{
		Color color = _sprite.color;
		color.a = _alpha;
		_sprite.color = color;
	}

	/// <summary>
	/// Top and bottom colours both take the alpha, so single and gradient fills fade alike.
	/// </summary>
	public static void SetEasyFontColorAlpha(this EasyFontTextMesh _text, float _alpha)
	{
		Color top = _text.FontColorTop;
		top.a = _alpha;
		_text.FontColorTop = top;
		Color bottom = _text.FontColorBottom;
		bottom.a = _alpha;
		_text.FontColorBottom = bottom;
	}

	public static void SetEasyFontOutlineColorAlpha(this EasyFontTextMesh _text, float _alpha)
	{
		// The outline alpha is kept apart from the fill colours, so a full fade needs this call as
		// well.
		Color color = _text.OutlineColor;
		color.a = _alpha;
		_text.OutlineColor = color;
	}

	public static void SetMaterialColorAlpha(this Material _material, float _alpha)
	{
		Color color = _material.color;
		color.a = _alpha;
		_material.color = color;
	}

	public static void SetSpriteRendererColorAlpha(this SpriteRenderer _renderer, float _alpha)
	{
		Color color = _renderer.color;
		color.a = _alpha;
		_renderer.color = color;
	}
}
