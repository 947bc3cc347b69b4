/*
 * The data of a listLobbies reply, the type Global.listLobby holds.
 */
using System.Collections.Generic;

public class RootLobby
{
    public List<Lobby> lobbies;
}
