using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A dialog with a title, a message and up to three buttons; pressing a button closes it and runs
/// the button's action. UIHelper.ShowPopup and melderia_annoucement both open it.
/// </summary>
public class melderia_popup : MonoBehaviour
{
    private Text title;
    private Text message;
    private Button[] buttons = new Button[3];
    private UnityAction[] actions = new UnityAction[3];

    private void Awake()
    {
        title = AddText("Title", transform);
        message = AddText("Message", transform);
        for (int i = 0; i < buttons.Length; i++)
        {
            int index = i;
            GameObject button = new GameObject("Button" + (i + 1));
            button.transform.SetParent(transform, false);
            buttons[i] = button.AddComponent<Button>();
            buttons[i].onClick.AddListener(() => Press(index));
            AddText("Label", button.transform);
        }
        gameObject.SetActive(false);
    }

    /// <summary>One button, which only closes the dialog, even with an empty label.</summary>
    public void Show(string title, string message, string button)
    {
        Show(title, message, button, null, string.Empty, null, string.Empty, null);
        buttons[0].gameObject.SetActive(true);
    }

    /// <summary>A button for each label that is not empty.</summary>
    public void Show(string title, string message, string label1, UnityAction action1, string label2,
        UnityAction action2, string label3, UnityAction action3)
    {
        this.title.text = title;
        this.message.text = message;
        string[] labels = { label1, label2, label3 };
        actions = new[] { action1, action2, action3 };
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].gameObject.SetActive(!string.IsNullOrEmpty(labels[i]));
            buttons[i].GetComponentInChildren<Text>().text = labels[i];
        }
        gameObject.SetActive(true);
    }

    private void Press(int index)
    {
        gameObject.SetActive(false);
        if (actions[index] != null)
        {
            actions[index].Invoke();
        }
    }

    private static Text AddText(string name, Transform parent)
    {
        GameObject label = new GameObject(name);
        label.transform.SetParent(parent, false);
        return label.AddComponent<Text>();
    }
}
