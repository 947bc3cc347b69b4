/// <summary>
/// One lobby of a listLobbies reply, with its game and order.
/// </summary>
public class Lobby
{
    public int id;
    public string name;
    public int gameId;
    public int order;
    public int level;
    public int win;
}
