/*
 * Replaces every item under content with one Text per system message, in list order, so an empty
 * list leaves content empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class melderia_annoucement : MonoBehaviour
{
    public melderia_popup PopUp;
    public GameObject content;

    /// <summary>Puts each message's text in the content, in place of the ones before.</summary>
    public void FillData(List<SystemMessage> messages)
    {
        foreach (Transform child in content.transform)
        {
            // Unity destroys at the end of the frame, so old items stay under content alongside
            // the new ones until then.
            Destroy(child.gameObject);
        }
        foreach (SystemMessage message in messages)
        {
            GameObject item = new GameObject("message");
            item.AddComponent<Text>().text = message.content;
            item.transform.SetParent(content.transform, false);
        }
    }
}
