/// <summary>
/// Request data naming a lobby, for the lobby requests and getRooms.
/// </summary>
public class lobbyRequest
{
    public int lobbyId;
}
