/// <summary>
/// A player's id, name, gold and koin balances, and contact fields.
/// </summary>
public class UserData
{
    public int id;
    public string displayName;
    public long gold;
    public long koin;
    public string passport;
    public string mobile;
}
