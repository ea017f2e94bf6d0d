/*
 * OnStart shows the sprite on the icon and the price on the label, skipping any that is
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public Image icon;
    public Sprite sprite;
    public Text priceText;
    public int price;

    public void OnStart()
    {
        if (icon != null && sprite != null)
            icon.sprite = sprite;
        if (priceText != null)
            priceText.text = price.ToString();
    }
}
