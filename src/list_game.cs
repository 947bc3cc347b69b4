/*
 * Runs the lobby screen. It shows the player's name, id and balances, asks the server for the game
 * and lobby lists, and builds buttons for lobbies, sub-lobbies, bet tables, slot rooms and top
 * users. Joining a room loads the matching game scene. Every reply from TemplateWarpClient is
 * wrapped in an action on ExecuteOnMainThread, and Update runs these actions, so all UI work
 * happens on Unity's main thread. Requests chain through the reply handlers: list games, then list
 * lobbies, then subscribe to the game, join the lobby, subscribe to the lobby, join a room and
 * load the scene. groupDisplay records which level is showing, and OnBack steps back one level.
 * Most state is shared through Global._G, and removeListener clears the client callbacks before
 * each scene change.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CarterGames.Assets.SaveManager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
public class list_game : MonoBehaviour
{
    #region Element
    /// <summary>
    /// Root UI object. It is passed to UIHelper.Init, used as the parent of every lazily created
    /// popup, and its x scale is given to the headline.
    /// </summary>
    public GameObject Canvas;

    /// <summary>
    /// hudGroup and botGroup each carry an Animator whose "isHidden" flag is set in OnGotoScene.
    /// gameGroup, lobbyGroup and roomGroup are the three panels toggled as the player moves between
    /// levels.
    /// </summary>
    public GameObject hudGroup;
    public GameObject botGroup;
    public GameObject gameGroup;
    public GameObject lobbyGroup;
    public GameObject roomGroup;
    /// <summary>
    /// Inside the room panel, roomGroupIn holds the gold and chip bet lists and slotGroup holds the
    /// slot rooms. Only one of the two is shown at a time.
    /// </summary>
    public GameObject roomGroupIn;
    public GameObject slotGroup;
    public GameObject settingGroup;
    /// <summary>
    /// Balance displays for the two money types: goldGroup goes with chipType 1 and chipGroup with
    /// any other value, both in Start and in ChangeMoneyType.
    /// </summary>
    public GameObject goldGroup;
    public GameObject chipGroup;
    public GameObject topUserGroup;


    /// <summary>
    /// Popup prefabs. The matching private fields further down hold the single instance created
    /// from each prefab the first time it is opened.
    /// </summary>
    public popup_cashout popup_cashout;
    public popup_userInfo popup_info;
    public popup_topup popup_topup;
    public popup_message popup_message;
    public popup_friend popup_friend;
    public popup_dailylogin popup_dailylogin;
    public popup_annouce popup_annouce;
    public popup_giftcode popup_giftcode;



    /// <summary>
    /// Parent of the lobby cells. Its RectTransform width is multiplied by the number of cells, so
    /// between rebuilds it must be divided back to one cell's width.
    /// </summary>
    public GameObject lobbyContent;
    public GameObject topUserContent;
    public GameObject goldBetGroup;
    public GameObject chipBetGroup;
    public GameObject gameContentGroup;
    public GameObject slotContent;

    public GameObject normalGame;
    public GameObject casinoGame;

    /// <summary>
    /// Badges shown only when the matching count in onUserMessageCountDone is above zero.
    /// </summary>
    public GameObject achiCount;
    public GameObject dailyCount;
    public GameObject consCount;
    public GameObject messageCount;

    public GameObject headline;


    public _PlayerScript avatarGroup;

    /// <summary>
    /// Hidden while a SLOT lobby is open and shown again by OnBack from room level.
    /// </summary>
    public GameObject moneyToggleGroup;
    public Toggle toggleGold;
    public Toggle toggleKoin;


    public Button btnBack;
    public Button btnCashout;
    public Button btnAchievement;
    public Button btnDailyQuest;
    public Button btnDailyLogin;
    public Button btnRanking;
    public Button btnFriend;
    public Button btnMessage;
    public Button btnTopup;
    public Button btnSetting;
    public Button btnAnnouce;
    public Button fadeSetting;
    public Button btnConfig;
    public Button btnFeedBack;
    public Button btnFanpage;
    public Button btnUsercp;
    public Button btnGold;
    public Button btnChip;

    public Button casinoGold;
    public Button casinoChip;
    public GameObject btnGiftCode;

    /// <summary>
    /// Prefabs cloned once for each entry when the lists are built.
    /// </summary>
    public Button gameCell;
    public Button lobbyCell;
    public Button betCell;
    public Button topCell;
    public Button slotCell;

    public Text displayName;
    public Text userId;
    public Text gold;
    public Text koin;
    public Text gameName;

    public melderia_annoucement flash_annouce;
    public melderia_setting popup_setting;
    public melderia_feedback popup_feedback;


    /// <summary>
    /// Number of cells the lobbyContent width was last multiplied by. InitZone and InitSubZone
    /// divide by it before scaling for the new count. For example, a width of 1200 for 6 cells
    /// becomes 200 before being scaled again.
    /// </summary>
    public int currentLobbyLength = 0;
    public _ChatView_Helper chatViewHelper;

/// <summary>
/// Buttons created by the latest build of each list. A non-empty array tells the build code that
/// old cells must be destroyed first.
/// </summary>
private Button[] listGame;
private Button[] listLobby;
private Button[] listBetGold;
private Button[] listBetChip;
private Button[] listTopUser;
private Button[] listSlot;
/// <summary>
/// Parallel to listSlot by index: listSlotId[j] is the room id of listSlot[j]. onActionsInLobbyDone
/// uses it to find which label a jackpot update belongs to.
/// </summary>
private int[] listSlotId;

/// <summary>
/// Popup instances created on first use. Unity's bool conversion makes "!field" true both before
/// creation and after the object has been destroyed, so a destroyed popup is recreated.
/// </summary>
private popup_cashout _popup_cashout;
    private popup_userInfo _popup_info;
    private popup_topup _popup_topup;
    private popup_message _popup_message;
    private popup_friend _popup_friend;
    private popup_dailylogin _popup_dailylogin;
    private popup_annouce _popup_annouce;
    private popup_giftcode _popup_giftcode;

    #endregion

    /// <summary>
    /// Lobby names OnLobbyTouch will act on. Any other lobby name only gets a "coming soon" toast.
    /// </summary>
    public static string[] availableLobby = new string[]
        {"TLMNDL", "TLMNDL_SOLO", "SAM", "SAM_SOLO", "PHOM","PHOM_SOLO", "MAUBINH", "LIENG", "BACAY", "BACAY_GA", "XOCDIA", "BAUCUA", "SLOT"};

    /// <summary>
    /// Game names OnGameTouch accepts. A tapped game whose name is not listed gets a toast instead
    /// of a request.
    /// </summary>
    private string[] availableGame = new[] {"Casino", "Card", "Slot"};
    private string[] availableDisplayGame = new[] {"Casino", "Card", "Slot"};
    /// <summary>
    /// Filter used by InitZone. Only lobbies named here can appear, but their order comes from
    /// InitZone's level sort, not from this array.
    /// </summary>
    public static string[] availableDisplayLobby = new[]
        {
            "TLMNDL", "TLMNDL_SOLO", "SAM", "SAM_SOLO", "MAUBINH", "PHOM", "PHOM_SOLO", "XOCDIA", "BAUCUA", "SLOT", "BACAY", "BACAY_GA","LIENG"
        };




    /// <summary>
    /// Pairs of server lobby name and display label. InitSubZone looks labels up here with a linear
    /// scan over the first column.
    /// </summary>
    public static string[,] listGameName = new[,]
    {
        {"TLMNDL", "TIẾN LÊN"}, {"TLMNDL_SOLO", "TIẾN LÊN SOLO"},
        {"TLMN", "TIẾN LÊN MIỀN NAM"},
        {"SAM", "SÂM"}, {"SAM_SOLO", "SÂM SOLO"},
        {"PHOM", "PHỎM"}, {"PHOM_SOLO", "PHỎM SOLO"},
        {"BACAY", "BA CÂY"}, {"BACAY_GA", "BA CÂY GÀ"},
        {"LIENG", "LIÊNG"},
        {"MAUBINH", "MẬU BINH"},
        {"XOCDIA", "XÓC ĐĨA"},
        {"BAUCUA", "BẦU CUA"},
        {"SLOT", "SLOT"}
    };
    

    /// <summary>
    /// Current level: 0 is the full lobby list, 0.5 a sub-lobby pair, and 1 a room's bet or slot
    /// list. The values are only ever set from these literals, so the == comparisons in OnBack
    /// match exactly.
    /// </summary>
    private double groupDisplay;
    /// <summary>
    /// Static thread-safe queue. Network callbacks enqueue actions from any thread, and Update runs
    /// them on the main thread.
    /// </summary>
    public static readonly ConcurrentQueue<Action> ExecuteOnMainThread = new ConcurrentQueue<Action>();
    /// <summary>
    /// Lobby chosen in OnLobbyTouch. It is read later by onSubGameDone and onUnsubGameDone when the
    /// server replies.
    /// </summary>
    private Lobby currentLobby;
    /// <summary>
    /// Set in Awake and cleared in OnGotoScene just before another scene loads.
    /// </summary>
    public static list_game instance;

    /// <summary>
    /// Runs before any Start, so other components can reach this one through instance in their own
    /// Start.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Handlers are installed before any request below is sent, so every reply has a handler
        // when it arrives.
        addListener();
        UIHelper.Init(Canvas);

        btnBack.onClick.AddListener(delegate { OnBack(); });
        btnCashout.onClick.AddListener(delegate { OnCashout(); });
        btnAchievement.onClick.AddListener(delegate { OnAchievement(); });
        btnDailyQuest.onClick.AddListener(delegate { OnDailyQuest(); });
        btnDailyLogin.onClick.AddListener(delegate { OnDailyLogin(); });
        btnRanking.onClick.AddListener(delegate { OnRanking(); });
        btnFriend.onClick.AddListener(delegate { OnFriend(); });
        btnMessage.onClick.AddListener(delegate { OnMessage(); });
        if (btnTopup != null) btnTopup.onClick.AddListener(delegate { OnTopUp(); });
        btnSetting.onClick.AddListener(delegate { OnSetting(); });
        btnAnnouce.onClick.AddListener(delegate { OnAnnouce(); });
        fadeSetting.onClick.AddListener(delegate { OnHideSetting(); });
        btnConfig.onClick.AddListener(delegate { OnConfig(); });
        btnFeedBack.onClick.AddListener(delegate { OnFeedback(); });
        btnFanpage.GetComponent<melderia_button_web>().url = Global._G.fanpage;
        btnUsercp.onClick.AddListener(delegate { OnUserCP(); });
        btnGold.onClick.AddListener(delegate { OnTopUp(); });
        btnChip.onClick.AddListener(delegate { OnTopUp(); });
        casinoGold.onClick.AddListener(delegate { OnRoomTouch(1000, 1); });
        casinoChip.onClick.AddListener(delegate { OnRoomTouch(1000, 0); });


        avatarGroup.SetData(Global._G.user, false);
        displayName.text = Global._G.user.displayName;
        // Names longer than 12 characters are cut to 10 plus "..". A 15-character name shows its
        // first 10 characters, while a 12-character name shows in full.
        if (Global._G.user.displayName.Length > 12)
        {
            displayName.text = Global._G.user.displayName.Substring(0, 10) + "..";
        }

        userId.text = "ID: " + Global._G.user.id;
        gold.text = Ultility.FormatNumber(Global._G.user.gold);
        koin.text = Ultility.FormatNumber(Global._G.user.koin);
        Global._G.firstLogin = false;
        // Asks for fresh user data. onGetUserInfoDone then overwrites the gold and koin shown just
        // above.
        userRequest user = new userRequest();
        user.userId = Global._G.user.id;
        TemplateWarpRequestBuilder.getUserInfo(user);

        // The current room object is kept but its room id is zeroed. InitRoom still reads
        // currentRoom.room.chipType to pick the bet tab when coming back from a game.
        if (Global._G.currentRoom != null)
        {
            Global._G.currentRoom.room.id = 0;
        }

        //go back to last room
        if (Global._G.rootRoom != null && Global._G.goChosser)
        {
            goRoom();
        }
        else
        {
            // The game list is cached in Global after the first fetch. Reusing it calls
            // onListGameDone with code 0, which still requests a fresh lobby list.
            if (Global._G.rootGame == null)
            {
                TemplateWarpRequestBuilder.getListGame();
            }
            else
            {
                onListGameDone(0, Global._G.rootGame);
            }

            TemplateWarpRequestBuilder.getPromotionConfigure();
        }

        // System messages are fetched once per session, and sign-out resets isDisplayOnce. With
        // the stored "display" preference at its default of 1, type 1 is asked first and its reply
        // then requests type 3. Any other stored value asks for type 3 directly.
        if (!Global._G.isDisplayOnce)
        {
            int display = PlayerPrefs.GetInt("display", 1);
            if (display == 1)
            {
                configRequest mRequest = new configRequest();
                mRequest.type = 1;
                TemplateWarpRequestBuilder.getSystemMessage(mRequest);
                Global._G.currentSystemMessage = 1;
            }
            else
            {
                configRequest mRequest = new configRequest();
                mRequest.type = 3;
                TemplateWarpRequestBuilder.getSystemMessage(mRequest);
                Global._G.currentSystemMessage = 3;
            }
           
        }

        TemplateWarpRequestBuilder.getUserMessageCount();

     

        headline.GetComponent<melderia_headline>().totalScaleX = Canvas.transform.localScale.x;

        // When underReview is set or the location is not "VN", the cashout, fan page,
        // announcement, gift code, chat and top-up controls are hidden.
        if (Global._G.underReview || Global._G.location != "VN")
        {
            btnCashout.gameObject.SetActive(false);
            btnFanpage.gameObject.SetActive(false);
            btnAnnouce.gameObject.SetActive(false);
            btnGiftCode.SetActive(false);
            chatViewHelper.gameObject.SetActive(false);
            if (btnTopup != null) btnTopup.gameObject.SetActive(false);
            btnGold.gameObject.SetActive(false);
            btnChip.gameObject.SetActive(false);
        }

        // Restores the saved money type. chipType 1 shows gold and turns the gold toggle on; any
        // other value shows chip.
        if (Global._G.chipType == 1)
        {
            chipGroup.SetActive(false);
            goldGroup.SetActive(true);
            toggleKoin.isOn = false;
            toggleGold.isOn = true;
        }
        else
        {
            chipGroup.SetActive(true);
            goldGroup.SetActive(false);
            toggleKoin.isOn = true;
            toggleGold.isOn = false;
        }
    }

    /// <summary>
    /// Runs every queued action each frame. TryDequeue keeps reading until the queue is empty, so
    /// an action queued during the loop also runs in the same frame.
    /// </summary>
    void Update()
    {
        while (ExecuteOnMainThread.TryDequeue(out Action action))
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// Each client callback is assigned, which replaces any earlier handler. OnWorldChat is the
    /// only one added with +=, so removeListener must take it off with -= or a second scene visit
    /// would add a duplicate.
    /// </summary>
    public void addListener()
    {
        TemplateWarpClient._wc.onSignOutDone = (resultCode) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onSignOutDone(resultCode);
            });
        };

        TemplateWarpClient._wc.onGetUserInfoDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onGetUserInfoDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onListGameDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onListGameDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onListLobbiesDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onListLobbiesDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onSubGameDone = (resultCode) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onSubGameDone(resultCode);
            });
        };

        TemplateWarpClient._wc.onUnsubGameDone = (resultCode) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onUnsubGameDone(resultCode);
            });
        };

        TemplateWarpClient._wc.onJoinLobbyDone = (resultCode) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onJoinLobbyDone(resultCode);
            });
        };

        TemplateWarpClient._wc.onSubscribeLobbyDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onSubscribeLobbyDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onUnsubscribeLobbyDone = (resultCode) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onUnsubscribeLobbyDone(resultCode);
            });
        };

        TemplateWarpClient._wc.onLeaveLobbyDone = (resultCode) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onLeaveLobbyDone(resultCode);
            });
        };

        TemplateWarpClient._wc.onJoinRoomDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onJoinRoomDone(resultCode, data);
            });
        };

        // The top-user reply is routed to onGetTopLevelByGameDone.
        TemplateWarpClient._wc.onTopUserDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onGetTopLevelByGameDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onGetRoomsDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onGetRoomsDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onGetPromotionConfigureDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onGetPromotionConfigureDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onGetSystemMessageDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onGetSystemMessageDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onUserMessageCountDone = (resultCode, data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onUserMessageCountDone(resultCode, data);
            });
        };

        TemplateWarpClient._wc.onActionsInLobbyDone = (data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onActionsInLobbyDone(data);
            });
        };

        TemplateWarpClient._wc.onNewHeadLine = (data) =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                this.onNewHeadLine(data);
            });
        };

        TemplateWarpClient._wc.OnWorldChat += _wc_OnWorldChat;
    }

    /// <summary>
    /// Chat is dropped under the same condition that hides the chat view in Start. The needed
    /// fields are copied into a new RootChatData before queueing, so the closure captures only that
    /// local object.
    /// </summary>
    private void _wc_OnWorldChat(RootWorldChat data)
    {
        if (Global._G.underReview || Global._G.location != "VN")
        {
            return;
        }
        RootChatData dataLocal = new RootChatData();
        dataLocal.message = data.message;
        dataLocal.userName = data.user.displayName;
        dataLocal.userId = data.user.id;
        ExecuteOnMainThread.Enqueue(() => SetChat(dataLocal));
    }

    /// <summary>
    /// Clears the handlers set in addListener. It is called before scene loads so replies no longer
    /// reach this component after it is gone.
    /// </summary>
    private void removeListener()
    {
        TemplateWarpClient._wc.onSignOutDone = null;
        TemplateWarpClient._wc.onGetUserInfoDone = null;
        TemplateWarpClient._wc.onListGameDone = null;
        TemplateWarpClient._wc.onListLobbiesDone = null;
        TemplateWarpClient._wc.onSubGameDone = null;
        TemplateWarpClient._wc.onUnsubGameDone = null;
        TemplateWarpClient._wc.onJoinLobbyDone = null;
        TemplateWarpClient._wc.onSubscribeLobbyDone = null;
        TemplateWarpClient._wc.onUnsubscribeLobbyDone = null;
        TemplateWarpClient._wc.onLeaveLobbyDone = null;
        TemplateWarpClient._wc.onTopUserDone = null;
        TemplateWarpClient._wc.onGetRoomsDone = null;
        TemplateWarpClient._wc.onGetPromotionConfigureDone = null;
        TemplateWarpClient._wc.onGetSystemMessageDone = null;
        TemplateWarpClient._wc.onUserMessageCountDone = null;
        TemplateWarpClient._wc.onActionsInLobbyDone = null;
        TemplateWarpClient._wc.onNewHeadLine = null;
        TemplateWarpClient._wc.OnWorldChat -= _wc_OnWorldChat;
    }

    /// <summary>
    /// Closes the socket whatever result code the server sent.
    /// </summary>
    private void onSignOutDone(int resultCode)
    {
       WarpChannel.Channel.socket_close();
    }

    /// <summary>
    /// On success, copies balances, passport and mobile into the shared user and refreshes both
    /// balance texts. On failure, nothing changes.
    /// </summary>
    private void onGetUserInfoDone(int resultCode, RootUserInfo data)
    {
        if (resultCode == 0)
        {
            Global._G.user.koin = data.user.koin;
            Global._G.user.gold = data.user.gold;
            Global._G.user.passport = data.passport;
            Global._G.user.mobile = data.mobile;
            gold.text = Ultility.FormatNumber(Global._G.user.gold);
            koin.text = Ultility.FormatNumber(Global._G.user.koin);
        }
    }

    private void onListGameDone(int resultCode, RootGame data)
    {
        // The game list is stored even on failure. The lobby request with gameId -1 is sent only
        // on success.
        Global._G.rootGame = data;
        if (resultCode == 0)
        {
            gameRequest game = new gameRequest();
            game.gameId = -1;
            TemplateWarpRequestBuilder.listLobbies(game);
        }
    }

    /// <summary>
    /// On success, stores the lobby list for InitZone and InitSubZone to read and rebuilds the
    /// lobby panel.
    /// </summary>
    private void onListLobbiesDone(int resultCode, RootLobby data)
    {
        if (resultCode == 0)
        {
            Global._G.listLobby = data;
            InitZone();
        }
    }

    /// <summary>
    /// currentLobby was set by OnLobbyTouch before the subscribe request went out. Its id and name
    /// are copied into Global because the later join, subscribe and room replies read them from
    /// there.
    /// </summary>
    private void onSubGameDone(int resultCode)
    {
        if (resultCode == 0)
        {
            lobbyRequest lobby = new lobbyRequest();
            lobby.lobbyId = currentLobby.id;
            Global._G.lobbyId = currentLobby.id;
            Global._G.lobbyName = currentLobby.name;
            TemplateWarpRequestBuilder.joinLobby(lobby);
        }
    }

    /// <summary>
    /// Used when switching games. Once the old game is unsubscribed, this subscribes to the new
    /// lobby's game, and onSubGameDone then joins the lobby.
    /// </summary>
    private void onUnsubGameDone(int resultCode)
    {
        if (resultCode == 0)
        {
            gameRequest game = new gameRequest();
            game.gameId = currentLobby.gameId;
            Global._G.gameId = game.gameId;
            TemplateWarpRequestBuilder.getSubGame(game);
        }
    }

    private void onJoinLobbyDone(int resultCode)
    {
        // Success moves on to subscribing to the same lobby. Code 4 returns to the game panel with
        // an error toast, and any other code changes nothing.
        if (resultCode == 0)// thanh cong
        {
            lobbyRequest lobby = new lobbyRequest();
            lobby.lobbyId = Global._G.lobbyId;
            TemplateWarpRequestBuilder.subscribeLobby(lobby);
        }
        else if (resultCode == 4)
        {
            UIHelper.Toast("Có lỗi xảy ra! Vui lòng thử lại!");
            gameGroup.SetActive(true);
            lobbyGroup.SetActive(false);
            roomGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the level to room (1) and caches the room data for goRoom. SLOT fetches its room list,
    /// XOCDIA and BAUCUA skip the bet list and join directly at bet 1000 with the current money
    /// type, and every other lobby gets gold and chip bet lists.
    /// </summary>
    private void onSubscribeLobbyDone(int resultCode, RootRoom data)
    {
        if (resultCode == 0)
        {
            groupDisplay = 1f;
            gameGroup.SetActive(false);
            lobbyGroup.SetActive(false);
            roomGroup.SetActive(true);
            Global._G.rootRoom = data;

            if (Global._G.lobbyName == "SLOT")
            {
                roomGroupIn.SetActive(false);
                slotGroup.SetActive(true);
                lobbyRequest lobby = new lobbyRequest();
                lobby.lobbyId = Global._G.lobbyId;
                TemplateWarpRequestBuilder.getRooms(lobby);
                moneyToggleGroup.gameObject.SetActive(false);
            }
            else if (Global._G.lobbyName == "XOCDIA" || Global._G.lobbyName == "BAUCUA")
            {
                OnRoomTouch(1000, Global._G.chipType);
            }
            else
            {
                roomGroupIn.SetActive(true);
                slotGroup.SetActive(false);
                normalGame.SetActive(true);
                casinoGame.SetActive(false);
                InitRoom(data);
            }
        }
    }

    /// <summary>
    /// Last step of leaving a lobby: onLeaveLobbyDone sends the unsubscribe, and its success shows
    /// the lobby panel.
    /// </summary>
    private void onUnsubscribeLobbyDone(int resultCode)
    {
        if (resultCode == 0)
        {
            gameGroup.SetActive(false);
            lobbyGroup.SetActive(true);
            roomGroup.SetActive(false);
        }
    }

    private void onLeaveLobbyDone(int resultCode)
    {
        if (resultCode == 0)
        {
            lobbyRequest lobby = new lobbyRequest();
            lobby.lobbyId = Global._G.lobbyId;
            TemplateWarpRequestBuilder.unsubscribeLobby(lobby);
        }
    }

    /// <summary>
    /// Code 0 loads the game scene, code 15 means not enough money for the table, and any other
    /// code shows a general error toast.
    /// </summary>
    private void onJoinRoomDone(int resultCode, Room _room)
    {
        if (resultCode == 0)
        {
            // Counts room joins up to 2. A value of 0 becomes 1 and 1 becomes 2, then it stops. It
            // is saved to PlayerPrefs, and OnCashout and OnTopUp refuse to open below 2.
            if (Global._G.timeLogin <= 1)
            {
                Global._G.timeLogin += 1;
                PlayerPrefs.SetInt("timeLogin", Global._G.timeLogin);
            }

            Global._G.currentRoom = _room;

            // Replaces the shared user with this player's entry from the room's user list, matched
            // by id.
            foreach (UserData user in _room.users)
            {
                if (user.id == Global._G.user.id)
                {
                    Global._G.user = user;
                }
            }

            // This name is used only in the log line. The scene actually loaded is picked by the
            // branches below, with every lobby not named in them going to "Game_TLMNDL_V2".
            string _sceneName = Global._G.lobbyName + "_Scene";
            if (Global._G.lobbyName == "SLOT")
            {
                OnGotoScene("Scene_Slot");
            }
            else if (Global._G.lobbyName == "XOCDIA")
            {
                OnGotoScene("Game_Xocdia_V2");
            }
            else if (Global._G.lobbyName == "BAUCUA")
            {
                OnGotoScene("Game_Baucua_V2");
            }
            else if (Global._G.lobbyName == "BACAY" || Global._G.lobbyName == "BACAY_GA" ||
                     Global._G.lobbyName == "LIENG")
            {
                OnGotoScene("Game_BACAY_V2");
            }
            else
            {
                OnGotoScene("Game_TLMNDL_V2");
            }

            UIHelper.Log("DONE GO INGAME " + _sceneName);
            // Set after OnGotoScene cleared it, so Start reopens the room panel when this scene
            // loads again.
            Global._G.goChosser = true;
        }
        else if (resultCode == 15)
        {
            UIHelper.Toast("Tiền của bạn không đủ để tham gia bàn chơi này !!!");
        }
        else
        {
            UIHelper.Toast("Có lỗi xảy ra vui lòng quay trở về màn hình chính !!!");
        }
    }

    private void onGetTopLevelByGameDone(int resultCode, RootTopUser _rtopUser)
    {
        if (resultCode == 0)
        {
            InitTopUser(_rtopUser);
        }
    }

    private void onGetRoomsDone(int resultCode, RootRoomSlot _room)
    {
        if (resultCode == 0)
        {
            InitRoomsSlot(_room);
        }
    }

    /// <summary>
    /// Stores the daily login data. OnDailyLogin refuses to open until both values are non-null.
    /// </summary>
    private void onGetPromotionConfigureDone(int resultCode, PromotionConfig _data)
    {
        if (resultCode == 0)
        {
            DailyLogin promotionConfig = _data.data;
            Global._G.consecutive_days_login = promotionConfig.consecutive_days_login;
            Global._G.days_login = promotionConfig.days_login;
        }
    }

    /// <summary>
    /// A type 1 reply requests type 3 before its own messages are used. A type 3 reply is stored as
    /// the headline list. The announcement popup appears only in "VN" and when not under review,
    /// but the type 3 request is sent in either case.
    /// </summary>
    private void onGetSystemMessageDone(int resultCode, RootSystemMessage _data)
    {
        if (resultCode == 0)
        {
            List<SystemMessage> messages = _data.messages;
            Global._G.isDisplayOnce = true;
            if (Global._G.currentSystemMessage == 3)
            {
                Global._G.systemHeadline = messages;
            }
            else
            {
                configRequest mRequest = new configRequest();
                mRequest.type = 3;
                TemplateWarpRequestBuilder.getSystemMessage(mRequest);
                Global._G.currentSystemMessage = 3;

                if (Global._G.underReview || Global._G.location != "VN")
                {
                    return;
                }
                flash_annouce.FillData(messages);
                flash_annouce.PopUp.Show("THÔNG BÁO", string.Empty, string.Empty);
            }
        }
    }

    /// <summary>
    /// The result code is not checked. Each badge is shown only for a count above zero, and its
    /// text is set either way.
    /// </summary>
    private void onUserMessageCountDone(int resultCode, UserMessageCount data)
    {
        achiCount.SetActive(data.countAchi > 0);
        achiCount.GetComponentInChildren<Text>().text = data.countAchi.ToString();
        dailyCount.SetActive(data.countTask > 0);
        dailyCount.GetComponentInChildren<Text>().text = data.countTask.ToString();
        consCount.SetActive(data.countCons > 0);
        consCount.GetComponentInChildren<Text>().text = data.countCons.ToString();
        messageCount.SetActive(data.countMsg > 0);
        messageCount.GetComponentInChildren<Text>().text = data.countMsg.ToString();
    }

    /// <summary>
    /// Animates a slot room's jackpot label. The update is matched to a label by room id through
    /// listSlotId.
    /// </summary>
    private void onActionsInLobbyDone(SlotJacpot data)
    {
        // The guard returns only when both arrays are null. listSlot and listSlotId are always
        // assigned together in InitRoomsSlot.
        if ((listSlot == null && listSlotId == null))
        {
            return;
        }

        for (int j = 0; j < listSlotId.Length; j++)
        {
            if (data.roomId == listSlotId[j])
            {
                // "." is removed from the label text before parsing, so the label must hold only
                // digits and dots. The step is one fiftieth of the gap. For example, 100000 rising
                // to 105000 gives a step of 100, which is about 50 frames.
                int currentDisplayScore =
                    Convert.ToInt32(listSlot[j].GetComponentInChildren<Text>().text.Replace(".", String.Empty));
                int targetScore = data.jackpot;
                StartCoroutine(CountUpToTarget(currentDisplayScore, targetScore,
                    listSlot[j].GetComponentInChildren<Text>(), Convert.ToInt32((targetScore - currentDisplayScore) / 50f)));
                    
            }
        }
    }

    /// <summary>
    /// Appends a priority headline to the shared list. Nothing is shown here.
    /// </summary>
    private void onNewHeadLine(SystemMessage data)
    {
        Global._G.piorityHeadline.Add(data);
    }

    private void ChangeContentPopup(Text _Text, string content)
    {
        _Text.text = content;
    }

    /// <summary>
    /// Waits 0.1 seconds, then clears the handlers and loads the scene.
    /// </summary>
    private IEnumerator OnChangeScene(string _sceneName)
    {
        yield return new WaitForSeconds(0.1f);
        removeListener();
        SceneManager.LoadScene(_sceneName);
    }

    /// <summary>
    /// Clears the singleton and goChosser, hides both animated bars, and removes the network
    /// handlers before loading the next scene.
    /// </summary>
    private void OnGotoScene(string _sceneName)
    {
        instance = null;
        Global._G.goChosser = false;
        botGroup.GetComponent<Animator>().SetBool("isHidden", true);
        hudGroup.GetComponent<Animator>().SetBool("isHidden", true);
        removeListener();
        SceneManager.LoadScene(_sceneName);
    }


    /// <summary>
    /// Steps back one level based on groupDisplay.
    /// </summary>
    private void OnBack()
    {
        // At the top level, back asks to sign out. Confirming sends the sign-out request, resets
        // the once-per-session message flag and headline, deletes the stored login keys, and loads
        // the scene named by Global._G.login.
        if (groupDisplay == 0f)
        {
            UIHelper.ShowPopup("Đăng xuất", "Bạn muốn đăng xuất?", "Từ chối", null, "Đồng ý",
                () =>
                {
                    TemplateWarpRequestBuilder.signOut();
                    Global._G.isDisplayOnce = false;
                    Global._G.systemHeadline = null;
                    PlayerPrefs.DeleteKey("userFBId");
                    PlayerPrefs.DeleteKey("fbAccessToken");
                    PlayerPrefs.DeleteKey("username");
                    PlayerPrefs.DeleteKey("password");
                    PlayerPrefs.DeleteKey("loginType");
                    PlayerPrefs.Save();
                   
                    OnGotoScene(Global._G.login);
                }, string.Empty, null);
        }
        else if (groupDisplay == 0.5f)
        {
            InitZone();
        }
        else if (groupDisplay == 1f)
        {
            lobbyRequest lobby = new lobbyRequest();
            lobby.lobbyId = Global._G.lobbyId;
            TemplateWarpRequestBuilder.leaveLobby(lobby);
            moneyToggleGroup.gameObject.SetActive(true);
            InitZone();
        }
    }

    /// <summary>
    /// Only names in availableGame send a subscribe request. The game id is also stored in Global
    /// for later comparisons.
    /// </summary>
    private void OnGameTouch(Game _game)
    {
        if (Array.IndexOf(availableGame, _game.name) != -1)
        {
            gameRequest game = new gameRequest();
            game.gameId = _game.id;
            Global._G.gameId = game.gameId;
            TemplateWarpRequestBuilder.getSubGame(game);
        }
        else
        {
            UIHelper.Toast("Chức năng này sẽ được mở trong thời gian sớm nhất!");
        }
    }

    /// <summary>
    /// If a lobby was already chosen and the new one belongs to a different game, the current game
    /// is unsubscribed first and onUnsubGameDone continues the chain. Otherwise the new game is
    /// subscribed directly. currentLobby is updated on both paths.
    /// </summary>
    private void OnLobbyTouch(Lobby _lobby)
    {
        if (Array.IndexOf(availableLobby, _lobby.name) != -1)
        {
            if (currentLobby != null && Global._G.gameId != _lobby.gameId)
            {
                gameRequest game = new gameRequest();
                game.gameId = Global._G.gameId;
                TemplateWarpRequestBuilder.getUnsubGame(game);
                currentLobby = _lobby;
            }
            else
            {
                currentLobby = _lobby;
                gameRequest game = new gameRequest();
                game.gameId = _lobby.gameId;
                Global._G.gameId = game.gameId;

                TemplateWarpRequestBuilder.getSubGame(game);
            }
        }
        else
        {
            UIHelper.Toast("Chức năng này sẽ được mở trong thời gian sớm nhất!");
        }
    }

    /// <summary>
    /// Sends a join-room request for a bet value and money type, where 1 is gold and 0 is chip as
    /// the callers pass them. The reply arrives in onJoinRoomDone.
    /// </summary>
    private void OnRoomTouch(int _roomValue, int _roomType)
    {
        joinRoomRequest room = new joinRoomRequest();
        room.bet = _roomValue;
        room.type = _roomType;
        TemplateWarpRequestBuilder.joinRoom(room);
    }

    /// <summary>
    /// 1 shows the gold bet list and any other value shows the chip list.
    /// </summary>
    private void OnBetTouch(int _group)
    {
        if (_group == 1)
        {
            chipBetGroup.SetActive(false);
            goldBetGroup.SetActive(true);
        }
        else
        {
            chipBetGroup.SetActive(true);
            goldBetGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Refused outside "VN" or before two room joins. Otherwise the popup is created under Canvas
    /// on first use and reused afterwards.
    /// </summary>
    private void OnCashout()
    {
        if (Global._G.location != "VN" || Global._G.timeLogin < 2)
        {
            UIHelper.ShowPopup("THÔNG BÁO","Vui lòng vào chơi game và quay lại sau để sử dụng chức năng!");
            return;
        }
        if (!_popup_cashout)
        {
            _popup_cashout = Instantiate(popup_cashout);
            _popup_cashout.transform.SetParent(Canvas.transform, false);
        }

        _popup_cashout.OnShow();
    }

    /// <summary>
    /// popup_info is shared by the achievement, daily quest and user panels, and only the tab index
    /// passed to OnShow differs. displayInfo runs only when the popup is first created, so later
    /// openings keep the user data from that time.
    /// </summary>
    private void OnAchievement()
    {
        RootUserInfo _rootUserInfo = new RootUserInfo();
        _rootUserInfo.user = Global._G.user;
        if (!_popup_info)
        {
            _popup_info = Instantiate(popup_info);
            _popup_info.transform.SetParent(Canvas.transform, false);
            _popup_info.displayInfo(_rootUserInfo);
            _popup_info.displayType(false, false);
        }

        _popup_info.OnShow(2);
    }

    private void OnDailyQuest()
    {
        RootUserInfo _rootUserInfo = new RootUserInfo();
        _rootUserInfo.user = Global._G.user;
        if (!_popup_info)
        {
            _popup_info = Instantiate(popup_info);
            _popup_info.transform.SetParent(Canvas.transform, false);
            _popup_info.displayInfo(_rootUserInfo);
            _popup_info.displayType(false, false);
        }

        _popup_info.OnShow(3);
    }

    /// <summary>
    /// Needs the promotion data from onGetPromotionConfigureDone. Without it, a toast asks the
    /// player to restart.
    /// </summary>
    private void OnDailyLogin()
    {
        if (Global._G.days_login != null && Global._G.consecutive_days_login != null)
        {
            if (!_popup_dailylogin)
            {
                _popup_dailylogin = Instantiate(this.popup_dailylogin);
                _popup_dailylogin.transform.SetParent(Canvas.transform, false);
            }

            _popup_dailylogin.OnShow();
        }
        else
        {
            UIHelper.Toast("Vui lòng khởi động lại game để làm mới dữ liệu");
        }
    }

    private void OnRanking()
    {
        OnGotoScene("topUser");
    }

    private void OnFriend()
    {
        if (!_popup_friend)
        {
            _popup_friend = Instantiate(this.popup_friend);
            _popup_friend.transform.SetParent(Canvas.transform, false);
        }

        _popup_friend.OnShow();
    }

    private void OnMessage()
    {
        if (!_popup_message)
        {
            _popup_message = Instantiate(this.popup_message);
            _popup_message.transform.SetParent(Canvas.transform, false);
        }

        _popup_message.OnShow();
    }

    /// <summary>
    /// Same gate as OnCashout: location "VN" and at least two room joins.
    /// </summary>
    private void OnTopUp()
    {
        if (Global._G.location != "VN" || Global._G.timeLogin < 2)
        {
            UIHelper.ShowPopup("THÔNG BÁO","Vui lòng vào chơi game và quay lại sau để sử dụng chức năng!");
            return;
        }
        if (!_popup_topup)
        {
            _popup_topup = Instantiate(popup_topup);
            _popup_topup.transform.SetParent(Canvas.transform, false);
        }

        _popup_topup.OnShow();
    }

    public void OnUserCP()
    {
        RootUserInfo _rootUserInfo = new RootUserInfo();
        _rootUserInfo.user = Global._G.user;
        if (!_popup_info)
        {
            _popup_info = Instantiate(popup_info);
            _popup_info.transform.SetParent(Canvas.transform, false);
            _popup_info.displayInfo(_rootUserInfo);
            _popup_info.displayType(false, false);
        }

        _popup_info.OnShow(0);
    }

    /// <summary>
    /// Shows the settings panel. The fadeSetting button hides it again.
    /// </summary>
    private void OnSetting()
    {
        settingGroup.SetActive(true);
    }

    private void OnHideSetting()
    {
        settingGroup.SetActive(false);
    }

    private void OnAnnouce()
    {
        if (!_popup_annouce)
        {
            _popup_annouce = Instantiate(this.popup_annouce);
            _popup_annouce.transform.SetParent(Canvas.transform, false);
        }

        _popup_annouce.OnShow();
    }

    private void OnConfig()
    {
        popup_setting.Show();
    }

    private void OnFeedback()
    {
        popup_feedback.Show();
    }

    /// <summary>
    /// Rebuilds the full lobby list and sets the level to 0.
    /// </summary>
    private void InitZone()
    {
        groupDisplay = 0f;
        gameGroup.SetActive(false);
        lobbyGroup.SetActive(true);
        roomGroup.SetActive(false);
        
        // Saved lobby order is a JSON array in PlayerPrefs. Its length is found by indexing until
        // an entry is null, and an empty string leaves count at 0.
        Global._G.lobbiesOrder = PlayerPrefs.GetString("lobbiesOrder", "");
        JSONObject orderData = new JSONObject(Global._G.lobbiesOrder);
        int count = 0;
        if (!string.IsNullOrEmpty(Global._G.lobbiesOrder))
        {
            for (int i = 0;; i++)
            {
                if (orderData[i] == null)
                {
                    break;
                }
                count++;
            }
        }
        
        List<Lobby> filterData = new List<Lobby>();
        // The shared list is sorted by server order and written back, so later readers such as
        // InitSubZone see the same order.
        Global._G.listLobby.lobbies = Global._G.listLobby.lobbies.OrderBy(x => x.order).ToList();
        foreach (var lobby in Global._G.listLobby.lobbies)
        {
            if (Array.IndexOf(availableDisplayLobby, lobby.name) != -1)
            {
                
                // A lobby whose id matches a saved "zoneId" gets level and win reset to 0. The
                // fixed levels below then restore the level for named lobbies, so only unnamed
                // ones such as the SOLO lobbies are dropped when matched.
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        
                        if (lobby.id == Convert.ToInt32(orderData[i]["zoneId"].ToString()))
                        {
                            lobby.level = 0;
                            lobby.win = 0;
                        }
                    }
                }

                // Fixed priority from TLMNDL at 20 down to BACAY_GA at 11. Any other lobby keeps
                // its server level, and a lobby whose level is 0 is not shown.
                if (lobby.name == "TLMNDL")
                {
                    lobby.level = 20;
                }
                else if (lobby.name == "SLOT")
                {
                    lobby.level = 19;
                }
                else if (lobby.name == "MAUBINH")
                {
                    lobby.level = 18;
                }
                else if (lobby.name == "XOCDIA")
                {
                    lobby.level = 17;
                }
                else if (lobby.name == "PHOM")
                {
                    lobby.level = 16;
                }
                else if (lobby.name == "BAUCUA")
                {
                    lobby.level = 15;
                }
                else if (lobby.name == "SAM")
                {
                    lobby.level = 14;
                }
                else if (lobby.name == "BACAY")
                {
                    lobby.level = 13;
                }
                else if (lobby.name == "LIENG")
                {
                    lobby.level = 12;
                }
                else if (lobby.name == "BACAY_GA")
                {
                    lobby.level = 11;
                }

                if (lobby.level != 0)
                {
                    filterData.Add(lobby);
                }
            }
        }

        // Highest level first, with ties broken by lower win. For example, TLMNDL (20) comes
        // before SLOT (19), and two lobbies at the same level are ordered by win.
        filterData = filterData.OrderByDescending(x => x.level).ThenBy(x => x.win).ToList();

        int length = filterData.Count;
        int index = 0;


        RectTransform rect = lobbyContent.GetComponent<RectTransform>();
        // Old cells are destroyed and the width is divided back to one cell. On the first build
        // nothing is divided, so the width in the scene must already be one cell wide.
        if (listLobby != null && listLobby.Length > 0)
        {
            foreach (Transform child in lobbyContent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            if (currentLobbyLength != 0)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x /  currentLobbyLength, rect.sizeDelta.y);
            }
        }


        listLobby = new Button[length];

        // Scales the width to hold every cell. For example, a 200-wide cell with 8 lobbies gives
        // 1600.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x * listLobby.Length, rect.sizeDelta.y);
        
        currentLobbyLength = listLobby.Length;


        foreach (Lobby lobby in filterData)
        {
            listLobby[index] = GameObject.Instantiate(lobbyCell);
            Text label = listLobby[index].GetComponentInChildren<Text>();
            for (int j = 0; j < listGameName.GetLength(0); j++)
            {
                if (listGameName[j, 0] == lobby.name)
                {
                    label.text = listGameName[j, 1];
                }
            }
            // The label finally comes from GameName.gameDictionary, replacing whatever the
            // listGameName scan above set.
            label.text = GameName.gameDictionary[lobby.name];
            // Each iteration's foreach variable is captured separately, so every button keeps its
            // own lobby. TLMNDL, SAM and PHOM open a sub-list of lobbies whose names contain that
            // text, while other lobbies go straight to OnLobbyTouch.
            listLobby[index].onClick.AddListener(() =>
            {
                if (lobby.name == "TLMNDL")
                {
                    InitSubZone(filterData, "TLMNDL");
                }
                else if (lobby.name == "SAM")
                {
                    InitSubZone(filterData, "SAM");
                }
                else if (lobby.name == "PHOM")
                {
                    InitSubZone(filterData, "PHOM");
                }
                else
                {
                    OnLobbyTouch(lobby);
                }
            });
            UIHelper.Log(lobby.id + " " + lobby.name + " " + lobby.level + " " + lobby.win);
            listLobby[index].transform.SetParent(lobbyContent.transform, false);
            // Sprites are looked up by lobby id under the key "icon_lobby_" plus the id.
            listLobby[index].image.sprite = ImageSheet.instance.gameDics["icon_lobby_" + lobby.id];
            index++;
        }

        // Unity searches lobbyContent itself before its children here, so this moves the content
        // to world x 100 and resets the scroll position.
        RectTransform contentRect = lobbyContent.GetComponentInChildren<RectTransform>();
        Vector3 anchor = contentRect.position;
        anchor.x = 100;
        contentRect.position = anchor;

        
        
    }

    /// <summary>
    /// Shows two lobbies whose names contain lobbyName, for example "SAM" and "SAM_SOLO" for "SAM",
    /// and sets the level to 0.5. The first two matches in server order are used, so at least two
    /// must exist or the index below throws.
    /// </summary>
    private void InitSubZone(List<Lobby> lobby, string lobbyName)
    {
        groupDisplay = 0.5f;
        gameGroup.SetActive(false);
        lobbyGroup.SetActive(true);
        roomGroup.SetActive(false);

        List<Lobby> filterData = new List<Lobby>();
        Global._G.listLobby.lobbies = Global._G.listLobby.lobbies.OrderBy(x => x.order).ToList();
        foreach (var temp in Global._G.listLobby.lobbies)
        {
            if (temp.name.Contains(lobbyName))
            {
                filterData.Add(temp);
            }
        }

        //init zone
        foreach (Transform child in lobbyContent.transform)
        {
            GameObject.Destroy(child.gameObject);
        }


        RectTransform rectTransform = lobbyContent.GetComponent<RectTransform>();
        if (listLobby != null && listLobby.Length > 0)
        {
            foreach (Transform child in lobbyContent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            if (currentLobbyLength != 0)
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x / currentLobbyLength,
                    rectTransform.sizeDelta.y);
            }
        }

        // The width is rescaled for exactly two cells, using the same divide-then-multiply rule as
        // InitZone.
        listLobby = new Button[2];
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x * 2, rectTransform.sizeDelta.y);
        currentLobbyLength = listLobby.Length;

        for (int i = 0; i < 2; i++)
        {
            Lobby _tempLobby = filterData[i];
            listLobby[i] = GameObject.Instantiate(lobbyCell);
            // _tempLobby is a fresh local on each loop pass, so each button joins its own lobby.
            listLobby[i].onClick.AddListener(() => OnLobbyTouch(_tempLobby));
            listLobby[i].transform.SetParent(lobbyContent.transform, false);
            listLobby[i].image.sprite = ImageSheet.instance.gameDics["icon_lobby_" + _tempLobby.id];
            Text label = listLobby[i].GetComponentInChildren<Text>();
            for (int j = 0; j < listGameName.GetLength(0); j++)
            {
                if (listGameName[j, 0] == _tempLobby.name)
                {
                    label.text = listGameName[j, 1];
                }
            }
        }
    }

    /// <summary>
    /// Fills the room panel: a header cell for the current lobby, then one button for every gold
    /// bet and every chip bet in the data.
    /// </summary>
    private void InitRoom(RootRoom data)
    {
        //TOP USER
        foreach (Transform child in topUserGroup.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        Button lobby = GameObject.Instantiate(lobbyCell);
        lobby.transform.SetParent(topUserGroup.transform, false);
        Text label = lobby.GetComponentInChildren<Text>();
        lobby.image.sprite = ImageSheet.instance.gameDics["icon_lobby_" + Global._G.lobbyId];
        label.text = GameName.gameDictionary[Global._G.lobbyName];
        // When coming back from a game, the bet tab follows that room's chip type. currentRoom is
        // then cleared so later builds do not reuse it.
        if (Global._G.currentRoom != null)
        {
            OnBetTouch(Global._G.currentRoom.room.chipType);
            Global._G.currentRoom = null;
        }

        //BET GOLD

        if (listBetGold != null && listBetGold.Length > 0)
        {
            foreach (Transform child in goldBetGroup.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            listBetGold = null;
        }

        int length = data.listBet.gold.Count;
        int i = 0;
        listBetGold = new Button[length];
        // Every bet value gets a cell, but only values also in listBetAvailable get a click
        // handler and have their second child hidden. Values below 10000 are shown as plain
        // digits, for example 5000, and larger ones go through FormatNumber.
        foreach (int _value in data.listBet.gold)
        {
            listBetGold[i] = GameObject.Instantiate(betCell);
            if (data.listBetAvailable.gold.Contains(_value))
            {
                listBetGold[i].transform.GetChild(1).gameObject.SetActive(false);
                listBetGold[i].onClick.AddListener(() => OnRoomTouch(_value, 1));
            }

            string miniLabel = String.Empty;
            if (_value < 10000)
            {
                miniLabel = _value.ToString();
            }
            else
            {
                miniLabel = Ultility.FormatNumber(_value);
            }


            listBetGold[i].GetComponentInChildren<Text>().text = miniLabel;
            listBetGold[i].transform.SetParent(goldBetGroup.transform, false);
            i++;
        }

        //BET CHIP

        if (listBetChip != null && listBetChip.Length > 0)
        {
            foreach (Transform child in chipBetGroup.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            listBetChip = null;
        }

        length = data.listBet.koin.Count;
        i = 0;
        listBetChip = new Button[length];
        // Same rule as the gold list, but for koin values, and joins with type 0.
        foreach (int _value in data.listBet.koin)
        {
            listBetChip[i] = GameObject.Instantiate(betCell);
            if (data.listBetAvailable.koin.Contains(_value))
            {
                listBetChip[i].transform.GetChild(1).gameObject.SetActive(false);
                listBetChip[i].onClick.AddListener(() => OnRoomTouch(_value, 0));
            }

            string miniLabel = String.Empty;
            if (_value < 10000)
            {
                miniLabel = _value.ToString();
            }
            else
            {
                miniLabel = Ultility.FormatNumber(_value);
            }


            listBetChip[i].GetComponentInChildren<Text>().text = miniLabel;
            listBetChip[i].transform.SetParent(chipBetGroup.transform, false);
            i++;
        }
    }

    /// <summary>
    /// Rebuilds the ranking list, one cell per top user, in server order.
    /// </summary>
    private void InitTopUser(RootTopUser data)
    {
        if (listTopUser != null && listTopUser.Length > 0)
        {
            foreach (Transform child in topUserContent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            listTopUser = null;
        }

        int length = data.topUsers.Count;
        int i = 0;

        listTopUser = new Button[length];


        foreach (TopUser topUser in data.topUsers)
        {
            listTopUser[i] = GameObject.Instantiate(topCell);
            Text[] labels = listTopUser[i].GetComponentsInChildren<Text>();
            int j = 0;
            foreach (Text label in labels)
            {
                // The first Text in a cell gets the rank, for example "1." for the first user.
                // Every other Text gets the name, cut to 11 characters plus ".." when longer than
                // 13.
                if (j == 0)
                {
                    label.text = (i + 1) + ".";
                }
                else
                {
                    if (topUser.displayName.Length > 13)
                    {
                        label.text = topUser.displayName.Substring(0, 11) + "..";
                    }
                    else
                    {
                        label.text = topUser.displayName;
                    }
                }

                j++;
            }

            listTopUser[i].transform.SetParent(topUserContent.transform, false);

            i++;
        }
    }

    /// <summary>
    /// The content width is divided back to one cell's width by the previous room count before
    /// being multiplied by the new one, as InitZone does.
    /// </summary>
    private void InitRoomsSlot(RootRoomSlot _data)
    {
        // listSlot and listSlotId are rebuilt together so their indexes keep matching for jackpot
        // updates.
        List<RoomSlot> rooms = _data.rooms;
        if (listSlot != null && listSlot.Length > 0)
        {
            foreach (Transform child in slotContent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            RectTransform rectTransform = slotContent.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x / listSlot.Length, rectTransform.sizeDelta.y);
            listSlot = null;
            listSlotId = null;
        }

        int length = rooms.Count;
        int i = 0;

        listSlot = new Button[length];
        listSlotId = new int[length];
        RectTransform rect = slotContent.GetComponent<RectTransform>();

        rect.sizeDelta = new Vector2(rect.sizeDelta.x * rooms.Count, rect.sizeDelta.y);

        // Each cell shows the room's funds and joins at that room's bet with type 1 (gold). The
        // sprite key is "icon_slot_" plus the room id.
        foreach (RoomSlot _roomSlot in rooms)
        {
            listSlot[i] = GameObject.Instantiate(slotCell);
            listSlotId[i] = _roomSlot.id;
            Text label = listSlot[i].GetComponentInChildren<Text>();
            label.text = Ultility.CoinToStringNoMark(_roomSlot.funds);
            listSlot[i].transform.SetParent(slotContent.transform, false);
            listSlot[i].image.sprite = ImageSheet.instance.slotDics["icon_slot_" + _roomSlot.id];
            listSlot[i].onClick.AddListener(() => OnRoomTouch(_roomSlot.bet, 1));
            i++;
        }
    }

    /// <summary>
    /// Adds one step per frame until the value reaches the target, and a step below 1 is raised to
    /// 1. The last step may overshoot, so the target is written at the end. If the target is not
    /// above the start, the loop is skipped and the target is shown at once.
    /// </summary>
    private IEnumerator CountUpToTarget(int currentDisplayScore, int targetScore, Text displayText, int CountUpValue)
    {
        if (CountUpValue < 1)
        {
            CountUpValue = 1;
        }
        while (currentDisplayScore < targetScore)
        {
            currentDisplayScore += CountUpValue;
            if (displayText != null)
            {
                displayText.text = Ultility.CoinToStringNoMark(currentDisplayScore);
            }
            yield return null;
        }
        displayText.text = Ultility.CoinToStringNoMark(targetScore);
    }

    /// <summary>
    /// Called only through ExecuteOnMainThread, so the chat view is updated on the main thread.
    /// </summary>
    public void SetChat(RootChatData data)
    {
        chatViewHelper.FillData(data, true);
    }

    /// <summary>
    /// Reopens room level after returning from a game, using Global state. SLOT fetches its rooms
    /// and subscribes to the lobby again, XOCDIA and BAUCUA go through OnBack, which leaves the
    /// lobby and shows the lobby list, and every other lobby rebuilds bets from the cached
    /// rootRoom.
    /// </summary>
    public void goRoom()
    {
        groupDisplay = 1f;
        gameGroup.SetActive(false);
        lobbyGroup.SetActive(false);
        roomGroup.SetActive(true);

        if (Global._G.lobbyName == "SLOT")
        {
            roomGroupIn.SetActive(false);
            slotGroup.SetActive(true);
            lobbyRequest lobby = new lobbyRequest();
            lobby.lobbyId = Global._G.lobbyId;
            TemplateWarpRequestBuilder.getRooms(lobby);
            lobbyRequest req = new lobbyRequest();
            req.lobbyId = Global._G.lobbyId;
            TemplateWarpRequestBuilder.subscribeLobby(req);
        }
        else if (Global._G.lobbyName == "XOCDIA" || Global._G.lobbyName == "BAUCUA")
        {
            OnBack();
        }
        else
        {
            roomGroupIn.SetActive(true);
            slotGroup.SetActive(false);
            normalGame.SetActive(true);
            casinoGame.SetActive(false);
            InitRoom(Global._G.rootRoom);
        }
    }

    /// <summary>
    /// Created under Canvas on first use and reused afterwards.
    /// </summary>
    public void ShowGiftCodePopup()
    {
        if (!_popup_giftcode)
        {
            _popup_giftcode = Instantiate(this.popup_giftcode);
            _popup_giftcode.transform.SetParent(Canvas.transform, false);
        }
        _popup_giftcode.OnShow();
    }

    /// <summary>
    /// Switches the balance group and bet list to the chosen money type: 1 is gold and any other
    /// value is chip. The type is stored in Global, where Start and the XOCDIA and BAUCUA direct
    /// join read it.
    /// </summary>
    public void ChangeMoneyType(int type)
    {
        if (type == 1)
        {
            goldGroup.SetActive(true);
            chipGroup.SetActive(false);
        }
        else
        {
            goldGroup.SetActive(false);
            chipGroup.SetActive(true);
        }

        Global._G.chipType = type;
        OnBetTouch(type);
    }
}
