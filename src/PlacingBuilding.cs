using UnityEngine;

/// <summary>
/// A ghost building that follows the mouse while the player places one. GameManager moves it and sets
/// ValidPosition; the ghost shows it by its colour, green where the building may go, red elsewhere.
/// </summary>
public class PlacingBuilding : MonoBehaviour
{
	public Faction CurrentFaction;
	public bool ValidPosition;

	void Update()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			foreach (Material m in r.materials)
			{
				m.color = ValidPosition ? new Color(0, 1, 0, 0.5f) : new Color(1, 0, 0, 0.5f);
			}
		}
	}
}
