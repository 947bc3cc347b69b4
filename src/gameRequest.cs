/// <summary>
/// Request data naming a game, for listLobbies, getSubGame and getUnsubGame.
/// </summary>
public class gameRequest
{
    public int gameId;
}
