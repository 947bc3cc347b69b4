/// <summary>
/// Request data for getSystemMessage, sent as {"type":N}.
/// </summary>
public class configRequest
{
    public int type;
}
