/// <summary>
/// A chat line's sender and text, as _ChatView_Helper.FillData shows them.
/// </summary>
public class RootChatData
{
    public string userName;
    public int userId;
    public string message;
}
