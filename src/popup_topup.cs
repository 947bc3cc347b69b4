/*
 * OnShow opens the popup by making its own object active.
 */
using UnityEngine;

public class popup_topup : MonoBehaviour
{
    public void OnShow()
    {
        gameObject.SetActive(true);
    }
}
