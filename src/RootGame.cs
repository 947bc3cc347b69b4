/*
 * The data of a getListGame reply: the games on offer.
 */
using System.Collections.Generic;

public class RootGame
{
    public List<Game> games;
}
