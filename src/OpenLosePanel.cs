/*
 * Calls OnStart on the assigned shop item, if there is one, each time this panel is enabled.
 */
using UnityEngine;

public class OpenLosePanel : MonoBehaviour
{
	public ShopItem DeadAnimalImage = null;

	void OnEnable () 
	{
		if (DeadAnimalImage != null) 
		{
			DeadAnimalImage.OnStart ();
		}
	}
}
