/*
 * The data of a getRooms reply: the rooms of a lobby.
 */
using System.Collections.Generic;

public class RootRoomSlot
{
    public List<RoomSlot> rooms;
}
