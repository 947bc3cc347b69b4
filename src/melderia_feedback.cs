/*
 * Show makes the object this component sits on active.
 */
using UnityEngine;

public class melderia_feedback : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
