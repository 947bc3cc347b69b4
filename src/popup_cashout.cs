/*
 * OnShow opens the popup by making its own object active.
 */
using UnityEngine;

public class popup_cashout : MonoBehaviour
{
    public void OnShow()
    {
        gameObject.SetActive(true);
    }
}
