/*
 * OnShow opens the popup by making its own object active.
 */
using UnityEngine;

public class popup_giftcode : MonoBehaviour
{
    public void OnShow()
    {
        gameObject.SetActive(true);
    }
}
