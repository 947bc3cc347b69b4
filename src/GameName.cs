/*
 * Maps each lobby name to its display name, built once from list_game.listGameName when GameName
 * is first used.
 */
using System.Collections.Generic;

/// <summary>The display name of each lobby name, from list_game.listGameName.</summary>
public class GameName
{
    public static Dictionary<string, string> gameDictionary = build();

    /// <summary>
    /// Column 0 is the key and column 1 the display name; a repeated key keeps the value of its
    /// last row.
    /// </summary>
    private static Dictionary<string, string> build()
    {
        Dictionary<string, string> names = new Dictionary<string, string>();
        for (int i = 0; i < list_game.listGameName.GetLength(0); i++)
        {
            names[list_game.listGameName[i, 0]] = list_game.listGameName[i, 1];
        }
        return names;
    }
}
