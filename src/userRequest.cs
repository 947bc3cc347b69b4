/// <summary>
/// Carries a single public integer user id and nothing else.
/// </summary>
public class userRequest
{
    public int userId;
}
