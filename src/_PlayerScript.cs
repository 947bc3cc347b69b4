using UnityEngine;
using UnityEngine.UI;

public class _PlayerScript : MonoBehaviour
{
    public Text displayName;

    /// <summary>Shows the player's name; isOther is false for the player's own avatar.</summary>
    public void SetData(UserData user, bool isOther)
    {
        displayName.text = user.displayName;
    }
}
