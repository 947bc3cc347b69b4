using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Log lines, toasts and dialogs on the screen's Canvas.</summary>
public class UIHelper
{
    private static GameObject canvas;
    private static melderia_popup popup;

    public static void Init(GameObject _canvas)
    {
        canvas = _canvas;
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    /// <summary>Shows the message on the canvas for two seconds.</summary>
    public static void Toast(string message)
    {
        GameObject toast = new GameObject("Toast");
        toast.AddComponent<Text>().text = message;
        toast.transform.SetParent(canvas.transform, false);
        Object.Destroy(toast, 2f);
    }

    /// <summary>A dialog with one button that closes it.</summary>
    public static void ShowPopup(string title, string message)
    {
        Popup().Show(title, message, string.Empty);
    }

    public static void ShowPopup(string title, string message, string label1, UnityAction action1,
        string label2, UnityAction action2, string label3, UnityAction action3)
    {
        Popup().Show(title, message, label1, action1, label2, action2, label3, action3);
    }

    /// <summary>One dialog a scene, made on first use.</summary>
    private static melderia_popup Popup()
    {
        if (!popup)
        {
            GameObject dialog = new GameObject("Popup");
            dialog.transform.SetParent(canvas.transform, false);
            popup = dialog.AddComponent<melderia_popup>();
        }
        return popup;
    }
}
