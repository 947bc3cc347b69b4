/// <summary>Either count may be missing from the reply, and then stays null.</summary>
public class DailyLogin
{
    public int? consecutive_days_login;
    public int? days_login;
}
