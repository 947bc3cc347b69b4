/*
 * The joinRoom reply: the table joined and the players at it.
 */
using System.Collections.Generic;

public class Room
{
    public RoomInfo room;
    public List<UserData> users;
}
