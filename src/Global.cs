using System.Collections.Generic;
using UnityEngine;

/// <summary>The state that lasts from one scene to the next.</summary>
public class Global
{
    public static Global _G = new Global();

    public UserData user;
    public string location;
    public bool underReview;
    // 1 gold, anything else chip.
    public int chipType;
    public Room currentRoom;
    public int currentSystemMessage;
    public int? days_login;
    public int? consecutive_days_login;
    public string fanpage = "https://www.facebook.com/";
    public bool firstLogin = true;
    public int gameId;
    public bool goChosser;
    public bool isDisplayOnce;
    public RootLobby listLobby;
    public string lobbiesOrder;
    public int lobbyId;
    public string lobbyName;
    public string login = "login";
    public List<SystemMessage> piorityHeadline = new List<SystemMessage>();
    public List<SystemMessage> systemHeadline;
    public RootGame rootGame;
    public RootRoom rootRoom;
    // Tables joined, counted up to 2 by list_game and kept in PlayerPrefs.
    public int timeLogin = PlayerPrefs.GetInt("timeLogin", 0);
}
