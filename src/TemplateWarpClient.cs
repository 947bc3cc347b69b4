/*
 * Turns each line the reading thread delivers into a single callback call. onMessage parses the
 * line, reads the result and the data, and picks the callback by cmd; read converts the data to
 * that callback's class. Handlers are set by assignment, so each reply has one handler at a time,
 * except OnWorldChat, an event that several handlers can join.
 */
using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// Hands each reply or push, {"cmd":NAME,"result":N,"data":{...}}, to the callback of its NAME with
/// the data turned into its type. Callbacks run on the reading thread, and only when set.
/// </summary>
public class TemplateWarpClient
{
    /// <summary>
    /// The one dispatcher that WarpChannel's reading thread calls for every line.
    /// </summary>
    public static TemplateWarpClient _wc = new TemplateWarpClient();

    /// <summary>
    /// Assigning a handler replaces the old one; while a handler is null, its reply is dropped.
    /// </summary>
    public Action<int> onSignOutDone;
    public Action<int, RootUserInfo> onGetUserInfoDone;
    public Action<int, RootGame> onListGameDone;
    public Action<int, RootLobby> onListLobbiesDone;
    public Action<int> onSubGameDone;
    public Action<int> onUnsubGameDone;
    public Action<int> onJoinLobbyDone;
    public Action<int, RootRoom> onSubscribeLobbyDone;
    public Action<int> onUnsubscribeLobbyDone;
    public Action<int> onLeaveLobbyDone;
    public Action<int, Room> onJoinRoomDone;
    public Action<int, RootTopUser> onTopUserDone;
    public Action<int, RootRoomSlot> onGetRoomsDone;
    public Action<int, PromotionConfig> onGetPromotionConfigureDone;
    public Action<int, RootSystemMessage> onGetSystemMessageDone;
    public Action<int, UserMessageCount> onUserMessageCountDone;
    /// <summary>
    /// This one and the two below are pushes: they get only their data, with no result code.
    /// </summary>
    public Action<SlotJacpot> onActionsInLobbyDone;
    public Action<SystemMessage> onNewHeadLine;
    /// <summary>
    /// An event, so outside code can only add or remove handlers, and several can listen at once.
    /// </summary>
    public event Action<RootWorldChat> OnWorldChat;

    public void onMessage(string line)
    {
        JObject message = JObject.Parse(line);
        JToken data = message["data"];
        // A missing or null result reads as 0.
        int result = (int?)message["result"] ?? 0;
        // A missing cmd or an unlisted name matches no case, and the line is dropped.
        switch ((string)message["cmd"])
        {
            case "signOut": onSignOutDone?.Invoke(result); break;
            case "getUserInfo": onGetUserInfoDone?.Invoke(result, read<RootUserInfo>(data)); break;
            case "getListGame": onListGameDone?.Invoke(result, read<RootGame>(data)); break;
            case "listLobbies": onListLobbiesDone?.Invoke(result, read<RootLobby>(data)); break;
            case "getSubGame": onSubGameDone?.Invoke(result); break;
            case "getUnsubGame": onUnsubGameDone?.Invoke(result); break;
            case "joinLobby": onJoinLobbyDone?.Invoke(result); break;
            case "subscribeLobby": onSubscribeLobbyDone?.Invoke(result, read<RootRoom>(data)); break;
            case "unsubscribeLobby": onUnsubscribeLobbyDone?.Invoke(result); break;
            case "leaveLobby": onLeaveLobbyDone?.Invoke(result); break;
            case "joinRoom": onJoinRoomDone?.Invoke(result, read<Room>(data)); break;
            case "topUser": onTopUserDone?.Invoke(result, read<RootTopUser>(data)); break;
            case "getRooms": onGetRoomsDone?.Invoke(result, read<RootRoomSlot>(data)); break;
            case "getPromotionConfigure": onGetPromotionConfigureDone?.Invoke(result, read<PromotionConfig>(data)); break;
            case "getSystemMessage": onGetSystemMessageDone?.Invoke(result, read<RootSystemMessage>(data)); break;
            case "getUserMessageCount": onUserMessageCountDone?.Invoke(result, read<UserMessageCount>(data)); break;
            case "actionsInLobby": onActionsInLobbyDone?.Invoke(read<SlotJacpot>(data)); break;
            case "newHeadLine": onNewHeadLine?.Invoke(read<SystemMessage>(data)); break;
            case "worldChat": OnWorldChat?.Invoke(read<RootWorldChat>(data)); break;
        }
    }

    /// <summary>
    /// A missing data key gives null; a JSON null reaches ToObject, which also gives null for these
    /// classes.
    /// </summary>
    private static T read<T>(JToken data)
    {
        return data == null ? default(T) : data.ToObject<T>();
    }
}
