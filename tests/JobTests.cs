/*
 * Xunit facts that each drive one job of the lobby screen, list_game, and check what it shows and
 * which requests it sent. Every test calls Open before any click: several pass a condition as
 * shown, one passes a display name, and one passes answers in the server's data shape. The test
 * then clicks named paths, waits with Until for the screen to catch up, and reads labels, active
 * flags and the fields of recorded requests by name. Global._G, PlayerPrefs and the console are
 * set or read between steps, so the order of steps inside a test matters.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the lobby screen.</summary>
public class JobTests : LobbyTest
{
    [Fact]
    public void OpenLobbyShowsTheHeaderAndTheStakeGroupOfTheChipType()
    {
        Global._G.chipType = 1;
        Open(name: "Nguyen Van Long", shown: () => Text("hudGroup/gold") == "1.5M");
        // The 15-character name is expected cut to its first 10 characters, "Nguyen Van", followed
        // by two dots.
        Assert.Equal("Nguyen Van..", Text("hudGroup/displayName"));
        Assert.Equal("ID: 1001", Text("hudGroup/userId"));
        Assert.Equal("25K", Text("hudGroup/koin"));
        // The first recorded getUserInfo must carry the same id, 1001, that the header shows as
        // "ID: 1001".
        Assert.Equal(1001, (int)Requests("getUserInfo")[0]["userId"]);
        Assert.True(lobby.goldGroup.activeSelf);
        Assert.False(lobby.chipGroup.activeSelf);

        // The review build hides the buttons even on a scene that leaves top-up unassigned.
        Global._G.underReview = true;
        SceneManager.LoadScene(LobbyScene.name);
        // A scene load takes effect only at the end of a frame, so lobby still points at the old
        // instance until this wait sees a new list_game.instance.
        Until(() => list_game.instance != lobby);
        lobby = list_game.instance;
        // btnTopup is cleared on the new instance before its content fills, so the hiding is
        // checked with that button unassigned.
        lobby.btnTopup = null;
        Until(() => Labels(Content).Length > 0);
        Assert.False(lobby.btnGold.gameObject.activeSelf || lobby.btnChip.gameObject.activeSelf);
    }

    [Fact]
    public void LobbyListShowsTheListedLobbiesByRankAndKeepsTheGameList()
    {
        Open();
        Assert.Equal(new[] { "TIẾN LÊN", "SLOT", "MẬU BINH", "XÓC ĐĨA", "PHỎM", "BẦU CUA", "SÂM", "BA CÂY", "LIÊNG", "BA CÂY GÀ" },
            Labels(Content));
        Assert.Equal("icon_lobby_13", Find(Content + "/1").GetComponent<Image>().sprite.name);
        Assert.Equal(-1, (int)Requests("listLobbies")[0]["gameId"]);

        // After a reload listLobbies is sent a second time while getListGame stays at one, so the
        // game list is kept rather than fetched again.
        Reload(() => Labels(Content).Length == 10);
        Assert.Equal(2, Requests("listLobbies", 2).Count);
        Assert.Single(Requests("getListGame"));
    }

    [Fact]
    public void PairedLobbyOpensTheLobbyAndItsSolo()
    {
        Open();
        Enter("SÂM");
        Until(() => Labels(Content).Length == 2);
        Assert.Equal(new[] { "SÂM", "SÂM SOLO" }, Labels(Content));
    }

    [Fact]
    public void EnterLobbyJoinsItAndShowsTheStakes()
    {
        Open();
        EnterStakes("MẬU BINH");
        // MẬU BINH is game 2 and lobby 7, and that one lobby id is both joined and subscribed.
        Assert.Equal(2, (int)Requests("getSubGame")[0]["gameId"]);
        Assert.Equal(7, (int)Requests("joinLobby")[0]["lobbyId"]);
        Assert.Equal(7, (int)Requests("subscribeLobby")[0]["lobbyId"]);
        Assert.Equal(new[] { "MẬU BINH" }, Labels("roomGroup/roomGroupIn/topUserGroup"));
        Assert.Equal(new[] { "1000", "50K" }, Labels(lobby.goldBetGroup));
        Assert.Equal(new[] { "100", "5000" }, Labels(Stakes + "chipBetGroup"));

        // XOCDIA is of another game: that game is left first, then its table joined at once.
        Click("hudGroup/btnBack");
        Until(() => Labels(Content).Length == 10);
        Enter("XÓC ĐĨA");
        Until(() => SceneManager.GetActiveScene().name == "Game_Xocdia_V2");
        Assert.Equal(1, (int)Requests("getSubGame", 2)[1]["gameId"]);
        Assert.Equal(2, (int)Requests("getUnsubGame")[0]["gameId"]);
        string[] names = Names();
        // This checks order, not just presence: in a sequence such as getSubGame, getUnsubGame,
        // getSubGame, joinRoom, the first getUnsubGame at index 1 comes before the last getSubGame
        // at index 2.
        Assert.True(Array.IndexOf(names, "getUnsubGame") < Array.LastIndexOf(names, "getSubGame"));
        Assert.Equal(1000, (int)Requests("joinRoom")[0]["bet"]);
    }

    [Fact]
    public void StakeJoinsATableAndLoadsItsScene()
    {
        Open();
        JoinTable("MẬU BINH");
        // Bet 100 is the first chip stake listed for MẬU BINH, and type 0 here contrasts with the
        // type 1 that a slot room sends.
        Assert.Equal(100, (int)Requests("joinRoom")[0]["bet"]);
        Assert.Equal(0, (int)Requests("joinRoom")[0]["type"]);
        Assert.Equal(1, Global._G.timeLogin);
        Assert.Equal(1490000, Global._G.user.gold);
    }

    [Fact]
    public void BackFromATableReopensTheLastLobbysStakes()
    {
        Open();
        JoinTable("MẬU BINH");
        // The wait is on the two chip stakes, so coming back from the table reopens the last
        // lobby's stakes without a second listLobbies.
        Reload(() => Labels(Stakes + "chipBetGroup").Length == 2);
        Assert.Equal(new[] { "MẬU BINH" }, Labels("roomGroup/roomGroupIn/topUserGroup"));
        Assert.False(lobby.goldBetGroup.activeSelf);
        Assert.False(lobby.lobbyGroup.activeSelf);
        Assert.Single(Requests("listLobbies"));
    }

    [Fact]
    public void BackButtonLeavesTheLobbyThenThePairedListThenAsksToSignOut()
    {
        Open();
        EnterStakes("MẬU BINH");
        Click("hudGroup/btnBack");
        Requests("unsubscribeLobby");
        Until(() => lobby.lobbyGroup.activeSelf && !lobby.roomGroup.activeSelf);
        Assert.Equal(7, (int)Requests("leaveLobby")[0]["lobbyId"]);
        Assert.Equal(10, Labels(Content).Length);

        Enter("PHỎM");
        Until(() => Labels(Content).Length == 2);
        Click("hudGroup/btnBack");
        Until(() => Labels(Content).Length == 10);

        Click("hudGroup/btnBack");
        // At the top level, with no lobby or pair open, the back button opens a sign-out dialog
        // instead of navigating.
        Dialog("Đăng xuất", "Bạn muốn đăng xuất?");
        Assert.Equal("Từ chối", Text("Popup/Button1"));
        Click("Popup/Button1");
        Assert.Null(Find("Popup"));

        // The username is stored first, so reading back the empty default afterwards shows that
        // signing out cleared it.
        PlayerPrefs.SetString("username", "player");
        Click("hudGroup/btnBack");
        Assert.Equal("Đồng ý", Text("Popup/Button2"));
        Click("Popup/Button2");
        Until(() => SceneManager.GetActiveScene().name == Global._G.login);
        Assert.Single(Requests("signOut"));
        Assert.Equal("", PlayerPrefs.GetString("username"));
    }

    [Fact]
    public void MoneyToggleShowsTheGoldStakesAndKeepsTheChoice()
    {
        Open();
        EnterStakes("MẬU BINH");
        Click("hudGroup/moneyToggleGroup/toggleGold");
        // Choosing gold sets chipType to 1 and switches both the header group and the stake list
        // to gold.
        Assert.Equal(1, Global._G.chipType);
        Assert.True(lobby.goldGroup.activeSelf && lobby.goldBetGroup.activeSelf);
        Assert.False(lobby.chipGroup.activeSelf || lobby.chipBetGroup.activeSelf);
    }

    [Fact]
    public void SlotListsItsRoomsWithJackpotsAndARoomJoinsItsTable()
    {
        Open();
        Enter("SLOT");
        // The jackpot labels group thousands with dots, as in 165.000 and 1.500.000.
        Until(() => Text(Slots + "/0") == "165.000");
        Assert.Equal(new[] { "165.000", "1.500.000", "9.000.000" }, Labels(Slots));
        Assert.False(lobby.moneyToggleGroup.activeSelf);
        Click(Slots + "/1");
        Until(() => SceneManager.GetActiveScene().name == "Scene_Slot");
        Assert.Equal(1000, (int)Requests("joinRoom")[0]["bet"]);
        Assert.Equal(1, (int)Requests("joinRoom")[0]["type"]);
    }

    [Fact]
    public void TopUserPushListsThePlayersRankedFromOne()
    {
        Open(shown: () => Labels("topUserContent").Length == 2);
        Assert.Equal(new[] { "1.", "Hung" }, Texts("topUserContent/0"));
        Assert.Equal(new[] { "2.", "Mai" }, Texts("topUserContent/1"));
    }

    [Fact]
    public void PopupsAndPanelsOpen()
    {
        Open();
        Click("hudGroup/btnUsercp");
        Assert.Equal("Player", Text("popup_info(Clone)/displayName"));
        // Each button opens the same user popup on its own tab, with only that tab active: the
        // header button shows tabs0, achievements tabs2 and daily quests tabs3.
        Assert.Equal(new[] { "tabs0" }, Tabs());
        Click("botGroup/btnAchievement");
        Assert.Equal(new[] { "tabs2" }, Tabs());
        Click("botGroup/btnDailyQuest");
        Assert.Equal(new[] { "tabs3" }, Tabs());
        Click("botGroup/btnDailyLogin");
        Assert.Equal("5", Text("popup_dailylogin(Clone)/daysLogin"));
        Assert.Equal("3", Text("popup_dailylogin(Clone)/consecutiveDaysLogin"));
        foreach (string popup in new[] { "Friend", "Message", "Annouce", "GiftCode" })
        {
            Click("botGroup/btn" + popup);
            // Popup names are the button suffix in lower case, so btnGiftCode is expected to open
            // popup_giftcode(Clone).
            Assert.NotNull(Find("popup_" + popup.ToLower() + "(Clone)"));
        }

        Click("botGroup/btnSetting");
        Click("settingGroup/btnConfig");
        Click("settingGroup/btnFeedBack");
        Assert.True(lobby.popup_setting.gameObject.activeSelf && lobby.popup_feedback.gameObject.activeSelf);
        Click("settingGroup/fadeSetting");
        Assert.False(lobby.settingGroup.activeSelf);

        // The stub's OpenURL only prints "open url: " and the address, so the console is swapped
        // for a StringWriter around the click and restored before the check.
        TextWriter console = Console.Out;
        StringWriter opened = new StringWriter();
        Console.SetOut(opened);
        Click("botGroup/btnFanpage");
        Console.SetOut(console);
        Assert.Contains("open url: " + Global._G.fanpage, opened.ToString());

        Click("botGroup/btnRanking");
        Until(() => SceneManager.GetActiveScene().name == "topUser");
    }

    [Fact]
    public void SystemMessagesOpenTheAnnouncementAndFillTheHeadlineBar()
    {
        // The headline joins its two messages with a bar and two spaces on each side of it.
        Open(shown: () => Text("headline/text") == "hot  |  news");
        Assert.Equal("THÔNG BÁO", Text("flash_annouce/PopUp/Title"));
        Assert.Equal(new[] { "welcome" }, Labels("flash_annouce/content"));
        Assert.Equal(new[] { 1, 3 }, Requests("getSystemMessage").Select(request => (int)request["type"]));
    }

    [Fact]
    public void MessageCountsShowOnTheirBadges()
    {
        Open(shown: () => Text("botGroup/btnAchievement/achiCount") == "2");
        Assert.False(lobby.dailyCount.activeSelf);
        Assert.Equal("1", Text("botGroup/btnDailyLogin/consCount"));
        Assert.Equal("5", Text("botGroup/btnMessage/messageCount"));
    }

    [Fact]
    public void WorldChatAddsTheSenderAndMessage()
    {
        Open(shown: () => Labels("chatViewHelper/content").Contains("Lan: hi"));
    }

    [Fact]
    public void SignOutFromTheServerClosesTheConnection()
    {
        // The answers map getPromotionConfigure to one answer holding a single signOut message;
        // each answer is itself a list of messages, which is why the brackets are doubled. The
        // test passes once the server prints that the connection has closed.
        Open("{'getPromotionConfigure': [[{'cmd': 'signOut'}]]}", shown: () => Output().Contains("connection closed"));
    }

    private string[] Tabs()
    {
        // The predicate relies on Object's conversion to bool, so children with no popup_userInfo
        // (null) or a destroyed one are skipped, and Single throws unless exactly one remains.
        return lobby.Canvas.transform.Cast<Transform>().Select(child => child.GetComponent<popup_userInfo>())
            .Single(popup => popup).tabs.Where(tab => tab.activeSelf).Select(tab => tab.name).ToArray();
    }
}
