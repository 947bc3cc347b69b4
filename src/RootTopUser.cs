/*
 * The data of a topUser reply: the players listed there.
 */
using System.Collections.Generic;

public class RootTopUser
{
    public List<TopUser> topUsers;
}
