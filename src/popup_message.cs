/*
 * OnShow opens the popup by making its own object active.
 */
using UnityEngine;

public class popup_message : MonoBehaviour
{
    public void OnShow()
    {
        gameObject.SetActive(true);
    }
}
