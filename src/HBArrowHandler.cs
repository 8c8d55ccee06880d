using UnityEngine;

/// <summary>
/// Shows or hides the battle's arrow indicator (HBBattleManager.arrowIndicator) without changing
/// whether it is active.
/// </summary>
public class HBArrowHandler
{
	public static void ToggleArrowVisibility(bool isVisible)
	{
		Transform arrow = HBBattleManager.instance.arrowIndicator;
		// Battles without an arrow have nothing to show or hide.
		if (arrow == null)
		{
			return;
		}
		SetRenderersEnabled(arrow, isVisible);
	}

	private static void SetRenderersEnabled(Transform target, bool isVisible)
	{
		if (target.renderer)
		{
			target.renderer.enabled = isVisible;
		}
		foreach (Transform child in target)
		{
			SetRenderersEnabled(child, isVisible);
		}
	}
}
