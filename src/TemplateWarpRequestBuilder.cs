/*
 * Sends requests to the server, one static method per command, each handing its request object to
 * send. send wraps the command and its data into one object and writes it through
 * WarpChannel.Channel, so socket_connect must have run before any request. Replies come back later
 * through TemplateWarpClient.
 */
using Newtonsoft.Json;

/// <summary>
/// Sends each request as {"cmd":NAME,"data":{...}}, NAME being the method's name; the reply comes
/// back under the same NAME to TemplateWarpClient.
/// </summary>
public class TemplateWarpRequestBuilder
{
    /// <summary>
    /// Null data becomes an empty object: getListGame sends {"cmd":"getListGame","data":{}}, and a
    /// lobbyRequest with lobbyId 7 gives "data":{"lobbyId":7}.
    /// </summary>
    private static void send(string cmd, object data)
    {
        WarpChannel.Channel.send(JsonConvert.SerializeObject(new { cmd = cmd, data = data ?? new object() }));
    }

    public static void getUserInfo(userRequest request)
    {
        send("getUserInfo", request);
    }

    public static void getListGame()
    {
        send("getListGame", null);
    }

    public static void listLobbies(gameRequest request)
    {
        send("listLobbies", request);
    }

    public static void getSubGame(gameRequest request)
    {
        send("getSubGame", request);
    }

    public static void getUnsubGame(gameRequest request)
    {
        send("getUnsubGame", request);
    }

    public static void joinLobby(lobbyRequest request)
    {
        send("joinLobby", request);
    }

    public static void subscribeLobby(lobbyRequest request)
    {
        send("subscribeLobby", request);
    }

    public static void unsubscribeLobby(lobbyRequest request)
    {
        send("unsubscribeLobby", request);
    }

    public static void leaveLobby(lobbyRequest request)
    {
        send("leaveLobby", request);
    }

    public static void getRooms(lobbyRequest request)
    {
        send("getRooms", request);
    }

    public static void joinRoom(joinRoomRequest request)
    {
        send("joinRoom", request);
    }

    public static void getPromotionConfigure()
    {
        send("getPromotionConfigure", null);
    }

    public static void getSystemMessage(configRequest request)
    {
        send("getSystemMessage", request);
    }

    public static void getUserMessageCount()
    {
        send("getUserMessageCount", null);
    }

    public static void signOut()
    {
        send("signOut", null);
    }
}
