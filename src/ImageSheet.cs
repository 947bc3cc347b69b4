/*
 * Awake keeps the latest sheet in a static; Start files each sprite by name into one of two
 * dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The icons by name: "icon_lobby_ID" in gameDics, "icon_slot_ID" in slotDics.</summary>
public class ImageSheet : MonoBehaviour
{
    public static ImageSheet instance;
    public Sprite[] sprites;
    public Dictionary<string, Sprite> gameDics = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> slotDics = new Dictionary<string, Sprite>();

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Names not starting with icon_slot_ all go to gameDics; a repeated name keeps the last
        // sprite.
        foreach (Sprite sprite in sprites)
        {
            (sprite.name.StartsWith("icon_slot_") ? slotDics : gameDics)[sprite.name] = sprite;
        }
    }
}
