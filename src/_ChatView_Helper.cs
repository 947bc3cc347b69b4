using UnityEngine;
using UnityEngine.UI;

public class _ChatView_Helper : MonoBehaviour
{
    public GameObject content;

    /// <summary>Adds the sender's name and message as the last line of the chat view.</summary>
    public void FillData(RootChatData data, bool isNew)
    {
        GameObject line = new GameObject("chat");
        line.AddComponent<Text>().text = data.userName + ": " + data.message;
        line.transform.SetParent(content.transform, false);
    }
}
