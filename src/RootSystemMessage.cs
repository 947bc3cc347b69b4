/*
 * The data of a getSystemMessage reply: a list of SystemMessage entries.
 */
using System.Collections.Generic;

public class RootSystemMessage
{
    public List<SystemMessage> messages;
}
