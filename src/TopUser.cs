/// <summary>
/// One player of a topUser reply, known by display name.
/// </summary>
public class TopUser
{
    public string displayName;
}
