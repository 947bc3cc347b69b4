using UnityEngine;
using UnityEngine.UI;

/// <summary>The button it sits on opens url when pressed.</summary>
public class melderia_button_web : MonoBehaviour
{
    public string url;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => Application.OpenURL(url));
    }
}
