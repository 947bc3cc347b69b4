using UnityEngine;
using UnityEngine.UI;

public class popup_dailylogin : MonoBehaviour
{
    public Text daysLogin;
    public Text consecutiveDaysLogin;

    /// <summary>Shows the counts from the promotion reply kept in Global.</summary>
    public void OnShow()
    {
        daysLogin.text = Global._G.days_login.ToString();
        consecutiveDaysLogin.text = Global._G.consecutive_days_login.ToString();
        gameObject.SetActive(true);
    }
}
