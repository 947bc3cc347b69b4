/*
 * Shows Global's headline messages in one Text, rebuilt every frame so that added messages appear
 * without any call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The headline bar: Global.piorityHeadline first, then systemHeadline.</summary>
public class melderia_headline : MonoBehaviour
{
    public float totalScaleX;
    public Text text;

    private void Update()
    {
        // A null systemHeadline counts as empty; priority ["A"] and system ["B","C"] give "A  |  B
        // |  C".
        IEnumerable<SystemMessage> headlines =
            Global._G.piorityHeadline.Concat(Global._G.systemHeadline ?? new List<SystemMessage>());
        text.text = string.Join("  |  ", headlines.Select(headline => headline.content));
    }
}
