using UnityEngine;

/// <summary>
/// Handlers for UI buttons; they currently do nothing.
/// </summary>
public class GameSceneFlurryEvents : MonoBehaviour
{
	// More games button click event.
	public void MoreGamesButtonClick()
	{
	}

	// Review button click event.
	public void ReviewButtonClick()
	{
	}
}
