/*
 * Fills a player's profile popup: displayInfo writes the name, the id and the short-form balances,
 * displayType shows or hides the two action buttons, and OnShow picks one tab and opens the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class popup_userInfo : MonoBehaviour
{
    public Text displayName;
    public Text userId;
    public Text gold;
    public Text koin;
    // Shown for another player's profile only.
    public GameObject btnAddFriend;
    public GameObject btnSendMessage;
    // 0 profile, 2 achievements, 3 daily quests.
    public GameObject[] tabs;

    public void displayInfo(RootUserInfo info)
    {
        displayName.text = info.user.displayName;
        userId.text = "ID: " + info.user.id;
        // Short form: a balance of 1500000 shows as 1.5M.
        gold.text = Ultility.FormatNumber(info.user.gold);
        koin.text = Ultility.FormatNumber(info.user.koin);
    }

    public void displayType(bool addFriend, bool sendMessage)
    {
        btnAddFriend.SetActive(addFriend);
        btnSendMessage.SetActive(sendMessage);
    }

    public void OnShow(int tab)
    {
        // Only the tab at the given index is active; an index outside tabs leaves every tab off.
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].SetActive(i == tab);
        }
        gameObject.SetActive(true);
    }
}
