/// <summary>
/// The getUserInfo reply, read by popup_userInfo.displayInfo for name and balances.
/// </summary>
public class RootUserInfo
{
    public UserData user;
    public string passport;
    public string mobile;
}
