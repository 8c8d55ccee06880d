using UnityEngine;

/// <summary>
/// Spawns extra characters for the controls help overlay (ControlsGUI), each a copy of
/// playerPrefab placed up to 2 units from spawnPoint, and counts them on the overlay.
/// </summary>
public class InstanPlayer : MonoBehaviour
{
	public GameObject playerPrefab;
	public Transform spawnPoint;
	public ControlsGUI controlsGUI;

	public void InstanPlayers()
	{
		Vector3 offset = new Vector3(Random.Range(-2f, 2f), 0f, Random.Range(-2f, 2f));
		Instantiate(playerPrefab, spawnPoint.position + offset, spawnPoint.rotation);
		controlsGUI.totalPlayer++;
	}
}
