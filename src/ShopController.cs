/*
 * Initialize fills each shop item's icon and price label, in array order.
 */
using UnityEngine;

public class ShopController : MonoBehaviour
{
    public ShopItem[] items;

    public void Initialize()
    {
        foreach (ShopItem item in items)
            item.OnStart();
    }
}
