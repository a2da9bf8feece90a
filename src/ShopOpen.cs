/*
 * Toggles the shop canvas between shown and hidden on each call, based on its own active flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopOpen : MonoBehaviour {
    public Canvas shopCanvas;

    public void OnOpenCloseShop()
    {
        if (shopCanvas.gameObject.activeSelf)
            shopCanvas.gameObject.SetActive(false);
        else
            shopCanvas.gameObject.SetActive(true);
    }
}
