/*
 * Each test opens the lobby against the local server, using the base answers in server.json merged
 * with the test's own JSON, where arrays replace arrays. It then clicks, runs frames until a
 * condition holds, and checks labels, dialogs, toasts, the active scene and which commands the
 * server printed. Answers() gives the base file as a JObject so a test can edit nested entries
 * before handing the text to Open.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : LobbyTest
{
    /// <summary>
    /// Dialog message expected from the four payment buttons before two tables have been joined.
    /// </summary>
    private const string Notice = "Vui lòng vào chơi game và quay lại sau để sử dụng chức năng!";
    /// <summary>
    /// Toast expected when a lobby entry is listed but not available.
    /// </summary>
    private const string Soon = "Chức năng này sẽ được mở trong thời gian sớm nhất!";

    [Fact]
    public void LobbyRanksDropUnlistedAndUnrankedAndSavedOrderResetsLevels()
    {
        // Answers for a command hold one reply list per request, taken in turn, so [0][0] is the
        // first message of the first reply.
        JObject answers = Answers();
        JArray lobbies = (JArray)answers["listLobbies"][0][0]["data"]["lobbies"];
        // Two existing lobbies get level 5 and a POKER lobby with level 30 is added; POKER is
        // absent from the expected labels.
        lobbies[3]["level"] = 5;
        lobbies[5]["level"] = 5;
        lobbies.Add(JObject.Parse("{'id': 20, 'name': 'POKER', 'gameId': 2, 'order': 0, 'level': 30}"));
        // Stored before Open so the lobby finds a saved order, naming only zone 6, when it loads.
        PlayerPrefs.SetString("lobbiesOrder", "[{\"zoneId\": 6}]");
        Open(answers.ToString());
        Assert.Equal(new[] { "TIẾN LÊN", "SLOT", "MẬU BINH", "XÓC ĐĨA", "PHỎM", "BẦU CUA", "SÂM", "BA CÂY", "LIÊNG", "BA CÂY GÀ", "SÂM SOLO" },
            Labels(Content));
    }

    [Fact]
    public void NamesAreCutOnlyPastTheirLength()
    {
        // The topUser message rides on the getUserMessageCount reply, and shown waits until both
        // rows exist.
        Open("{'getUserMessageCount': [[{'cmd': 'topUser', 'data': {'topUsers': [{'displayName': 'Thirteen Char'}, {'displayName': 'Fourteen Chars'}]}}]]}",
            "Twelve Chars", shown: () => Labels("topUserContent").Length == 2);
        // Twelve and thirteen characters are kept whole, while fourteen become the first eleven
        // plus "..".
        Assert.Equal("Twelve Chars", Text("hudGroup/displayName"));
        Assert.Equal(new[] { "1.", "Thirteen Char" }, Texts("topUserContent/0"));
        Assert.Equal(new[] { "2.", "Fourteen Ch.." }, Texts("topUserContent/1"));
    }

    [Fact]
    public void LockedStakeKeepsItsLockAndDoesNothing()
    {
        Open();
        EnterStakes("MẬU BINH");
        // Only the second stake carries a Lock child.
        Assert.Null(Find(Stakes + "chipBetGroup/0/Lock"));
        Assert.NotNull(Find(Stakes + "chipBetGroup/1/Lock"));
        Click(Stakes + "chipBetGroup/1");
        // Gives a click time to send joinRoom, so its absence from the printed names means the
        // click was ignored.
        Frames();
        Assert.DoesNotContain("joinRoom", Names());
    }

    [Fact]
    public void CashoutAndTopupOpenOnlyAfterTwoTablesAndTheCountLasts()
    {
        Open();
        // Before any table, all four buttons show the same notice; Button1 closes it so the next
        // click starts clean.
        foreach (string button in new[] { "botGroup/btnCashout", "botGroup/btnTopup", "hudGroup/btnGold", "hudGroup/btnChip" })
        {
            Click(button);
            Dialog("THÔNG BÁO", Notice);
            Click("Popup/Button1");
        }
        JoinTable("MẬU BINH");
        Reload(() => Labels(Stakes + "chipBetGroup").Length == 2);
        JoinTable("MẬU BINH");
        Reload(() => Labels(Stakes + "chipBetGroup").Length == 2);
        // A fresh Global still reports 2, so the count outlives the instance that raised it.
        Assert.Equal(2, new Global().timeLogin);
        Click("botGroup/btnCashout");
        Click("botGroup/btnTopup");
        Assert.NotNull(Find("popup_cashout(Clone)"));
        Assert.NotNull(Find("popup_topup(Clone)"));
        // No Popup means neither button fell back to the notice once the count reached two.
        Assert.Null(Find("Popup"));
    }

    [Fact]
    public void DailyLoginWithoutPromotionDataToasts()
    {
        // The promotion data is an empty object, which the daily login button treats as missing.
        Open("{'getPromotionConfigure': [[{'cmd': 'getPromotionConfigure', 'data': {'data': {}}}]]}");
        Click("botGroup/btnDailyLogin");
        Assert.True(Toasted("Vui lòng khởi động lại game để làm mới dữ liệu"));
        Assert.Null(Find("popup_dailylogin(Clone)"));
    }

    [Fact]
    public void OutsideVnHidesPaymentAnnouncementAndChatButStillLoadsHeadlines()
    {
        Open(location: "US", shown: () => Text("headline/text") == "hot  |  news");
        // Only these seven buttons stay active in the bottom bar, in this order.
        Assert.Equal(new[] { "btnAchievement", "btnDailyQuest", "btnDailyLogin", "btnRanking", "btnFriend", "btnMessage", "btnSetting" },
            Find("botGroup").transform.Cast<Transform>().Where(child => child.gameObject.activeSelf).Select(child => child.name));
        Assert.False(lobby.btnGold.gameObject.activeSelf || lobby.btnChip.gameObject.activeSelf);
        Assert.False(lobby.chatViewHelper.gameObject.activeSelf);
        // No chat messages were added while the chat was hidden.
        Assert.Equal(0, lobby.chatViewHelper.content.transform.childCount);
        Assert.Null(Find("flash_annouce/PopUp"));
    }

    [Fact]
    public void JoinErrorsToast()
    {
        // joinRoom replies 15 and then 9, giving the money toast and then the error toast; the
        // second joinLobby reply carries result 4 and serves the LIÊNG entry.
        Open("{'joinLobby': [[{'cmd': 'joinLobby'}], [{'cmd': 'joinLobby', 'result': 4}]], 'joinRoom': [[{'cmd': 'joinRoom', 'result': 15}], [{'cmd': 'joinRoom', 'result': 9}]]}");
        EnterStakes("MẬU BINH");
        Click(Stakes + "chipBetGroup/0");
        Until(() => Toasted("Tiền của bạn không đủ để tham gia bàn chơi này !!!"));
        Click(Stakes + "chipBetGroup/0");
        Until(() => Toasted("Có lỗi xảy ra vui lòng quay trở về màn hình chính !!!"));
        Assert.Equal(LobbyScene.name, SceneManager.GetActiveScene().name);

        Click("hudGroup/btnBack");
        // The base answers list ten lobbies.
        Until(() => Labels(Content).Length == 10);
        Enter("LIÊNG");
        Until(() => Toasted("Có lỗi xảy ra! Vui lòng thử lại!"));
        Assert.True(lobby.gameGroup.activeSelf);
        Assert.False(lobby.lobbyGroup.activeSelf || lobby.roomGroup.activeSelf);
    }

    [Fact]
    public void LobbyNotAvailableToasts()
    {
        // An extra SAM_VIP lobby with gameId 2 makes the SÂM cell open a two-entry list.
        JObject answers = Answers();
        ((JArray)answers["listLobbies"][0][0]["data"]["lobbies"]).Add(
            JObject.Parse("{'id': 20, 'name': 'SAM_VIP', 'gameId': 2, 'order': 3}"));
        Open(answers.ToString());
        Enter("SÂM");
        Until(() => Labels(Content).Length == 2);
        Click(Content + "/1");
        Assert.True(Toasted(Soon));
        Frames();
        Assert.DoesNotContain("getSubGame", Names());
    }

    [Fact]
    public void JackpotCountsUpByAFiftiethAndALowerOneShowsAtOnce()
    {
        // Room 1 starts at 100000 and its jackpot becomes 150000, so the first step is 100000 +
        // 50000 / 50 = 101000. Room 2 drops from 900 to 10 and shows 10 with no steps.
        Open("{'getRooms': [[{'cmd': 'getRooms', 'data': {'rooms': [{'id': 1, 'funds': 100000}, {'id': 2, 'funds': 900}]}}," +
             " {'cmd': 'actionsInLobby', 'data': {'roomId': 1, 'jackpot': 150000}}, {'cmd': 'actionsInLobby', 'data': {'roomId': 2, 'jackpot': 10}}]]}");
        Enter("SLOT");
        List<string> shown = new List<string>();
        Until(() =>
        {
            // Records the text seen on each frame so the intermediate 101.000 can be checked.
            shown.Add(Text(Slots + "/0"));
            return Text(Slots + "/0") == "150.000";
        });
        Assert.Contains("101.000", shown);
        Assert.Equal("10", Text(Slots + "/1"));
    }

    [Fact]
    public void SlotRowIsSizedForTheNewRoomCount()
    {
        Open("{'getRooms': [[{'cmd': 'getRooms', 'data': {'rooms': [{'id': 1}, {'id': 2}, {'id': 3}]}}]," +
             " [{'cmd': 'getRooms', 'data': {'rooms': [{'id': 1}, {'id': 2}, {'id': 3}, {'id': 4}]}}]]}");
        RectTransform row = lobby.slotContent.GetComponent<RectTransform>();
        // Preset to 100 wide so the checks prove the width is set from the room count: 3 rooms
        // give 300 and 4 give 400.
        row.sizeDelta = new Vector2(100, 50);
        Enter("SLOT");
        // The first entry uses the three-room reply and the second entry the four-room reply.
        Until(() => Labels(Slots).Length == 3);
        Assert.Equal(300, row.sizeDelta.x);
        Click("hudGroup/btnBack");
        Until(() => Labels(Content).Length == 10);
        Enter("SLOT");
        Until(() => Labels(Slots).Length == 4);
        Assert.Equal(400, row.sizeDelta.x);
    }

    [Fact]
    public void BackFromASlotTableAsksItsRoomsAndFromXocdiaGoesToTheLobbyList()
    {
        Open();
        Enter("SLOT");
        Until(() => Labels(Slots).Length == 3);
        Click(Slots + "/0");
        Until(() => SceneManager.GetActiveScene().name == "Scene_Slot");
        Reload(() => Labels(Slots).Length == 3);
        // Returning from a slot table asks for the rooms again, the second getRooms request.
        Requests("getRooms", 2);

        Click("hudGroup/btnBack");
        Until(() => Labels(Content).Length == 10);
        Enter("XÓC ĐĨA");
        Until(() => SceneManager.GetActiveScene().name == "Game_Xocdia_V2");
        Reload(() => Labels(Content).Length == 10);
        // Returning from Xóc Đĩa shows the lobby list and sends a second leaveLobby.
        Requests("leaveLobby", 2);
    }

    private static JObject Answers()
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "server.json")));
    }
}
