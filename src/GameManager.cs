/*
 * Runs the client side of several server-driven games over a Socket.IO connection: a three-dice
 * round with two sides to bet on, two lever-driven card draws of five and three cards, and a card
 * game where the player picks among choice buttons each turn with a countdown. It also runs
 * account panels for balances, money-change history, a top list and the list from get_list_agency.
 * Start registers one handler per server event through Managers and then sends each game's join
 * request. Every handler parses the packet with SimpleJSON, reads its payload from element 1 of
 * the parsed array, and writes the values into UI texts, images and fields. Card reveals do not
 * happen in the handlers: a handler stores the cards and sets a flag, and Update then shows them
 * on timers built from Time.deltaTime. The history panels reuse row objects under a fixed child
 * path, add prefab rows when there are too few, and stripe the rows by index.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using BestHTTP.JSON;
using System.Collections.Generic;

/// <summary>
/// One scene component that holds every serialized reference the handlers use. Most handlers
/// dereference these fields without a null check, so the Inspector must assign them. Public methods
/// with no parameters or one int can be wired straight to Unity UI button events. The uppercase
/// private methods are registered in Start as server event callbacks.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the first GameManager that wakes, and later ones leave it unchanged.
    /// MINI_CAO_THAP_TURN_RESULT and Update also read the choice buttons and sprites through it
    /// rather than through this.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// timeLeft holds whole seconds. The join and update handlers divide the server's millisecond
    /// value by 1000 with integer division, so 45800 becomes 45.
    /// </summary>
    [Header("Time")]
    public long timeLeft;
    /// <summary>
    /// The join and update handlers rewrite txtTime. txtTimeNextTurn is written on join and again
    /// when checkState enters state 2.
    /// </summary>
    public Text txtTime, txtTimeNextTurn;

    [Header("TAI")]
    public GameObject TAI;
    /// <summary>
    /// Shows the server message when a put reply has status 1. hideTxtMessTaiXiu hides it six
    /// seconds later.
    /// </summary>
    public Text txtMessTaiXiu;
    /// <summary>
    /// Start shows this only when PlayerPrefs holds a non-empty phoneNumber string. Otherwise its
    /// active state stays as the scene set it.
    /// </summary>
    public Text phoneNumber;
    public GameObject sprTempTaiXiu;

    [Header("XIU")]
    public GameObject XIU;

    [Header("Result")]
    public GameObject resultOfDice;
    /// <summary>
    /// result holds dice1 + dice2 + dice3 as read from the packet, so dice of 2, 5 and 6 give 13.
    /// Only the join handler writes it to txtResult, and only when the round is in state 2.
    /// </summary>
    public int a, b, c, result;
    public GameObject sumResult;
    public Text txtResult;


    [Header("Money")]
    public double currentMoney;
    /// <summary>
    /// In this class only checkState writes these, and it sets them to 0 on the first state 0 after
    /// a finished round.
    /// </summary>
    public long currentDepositsTai, currentDepositsXiu;
    public Text txtDepositsTai, txtDepositsXiu, txtSumTai, txtSumXiu;
    public Text countTai, countXiu;
    public Text sectionId, txtGold, txtSilver;
    public GameObject objSetMoney, otherNumber, panelSetMoney, bowl, nextTurn, animationDice, plate, allGamePlayTaiXiu;
    /// <summary>
    /// Update copies these into the TAI and XIU animators' bool parameters every frame. checkState
    /// clears both when state 0 begins.
    /// </summary>
    public bool isTai, isXiu;
    /// <summary>
    /// Awake sets this to -1, and checkState sets it to -1 again when states 1 and 2 begin.
    /// </summary>
    public int idSet;
    /// <summary>
    /// When state 1 begins, each button's first child gets its Text set to "Đặt" and the Button
    /// component is enabled again.
    /// </summary>
    public Button[] btnButton;

    //anim
    public bool checkAnim;

    //result
    public GameObject imgMess;
    public Text message;

    //TRade
    public GameObject popupInfoWhenTrnferMoney;

    //Doi
    public GameObject panelConvertMoney;
    /// <summary>
    /// CONVERT_MONEY clears this whenever a non-null reply arrives, whatever its status.
    /// </summary>
    public InputField txtGoldToConvert;

    //History
    [Header("History")]
    public GameObject scrollResultHistory;
    public GameObject scrollSortPlayer;
    public GameObject ScrollHistoryTranfer;
    public GameObject detailHistoryTranfer;
    public GameObject objectHelp;
    public GameObject prefabPanelHistory;
    public GameObject prefabSortPlayer;

    public GameObject panelLoadingWhenLogIn, imgKqPrefab;

    // Gift code
    [Header("GiftCode")]
    public GameObject panelGiftCode;

    // menu
    public GameObject allMiniGame, panelInfomation;
    public GameObject[] panelSeeInfo;

    [Header("SeeInfo")]
    // see infomation
    public Text nickname1, nickname2, idAcc, currentDiamond;

    // add admin
    public GameObject btnManager, typeCharacter;

    [Header("Convert")]
    public GameObject btnConvert;
    public Sprite[] sprConvertMoney;
    /// <summary>
    /// TAI_XIU_PLAY_HISTORY compares this with the roomType of each reply, and only a matching
    /// reply fills the round history list.
    /// </summary>
    public int convertMoney;

    //mini pokder

    [Header("MiniPoker")]
    public int indexAutoRatateMiniPoker;
    public Text txtQuyThuong;
    public GameObject btnConvertMoneyMiniPoker, btnAutoRotate, allGamePlayMiniPoker;
    public Sprite[] sprAutoRoatate;
    /// <summary>
    /// Card sprites shared by all three card games. The server's card values are used directly as
    /// indices into this list, so every value sent must lie within its range.
    /// </summary>
    public List<Sprite> lstCard;
    /// <summary>
    /// MINI_POKER_START fills this with one entry per card in the reply. The reveal reads indices 0
    /// to 4, so a start reply that starts a reveal needs at least five cards.
    /// </summary>
    public List<int> lstResultIndexCard;
    /// <summary>
    /// When MINI_POKER_START sets checkCardAnimMiniPoker, Update begins the timed reveal. The
    /// reveal clears the flag when it finishes.
    /// </summary>
    public bool checkClickLever, checkCardAnimMiniPoker;
    /// <summary>
    /// Seconds since the poker reveal began, summed from Time.deltaTime. It goes back to 0 when the
    /// reveal ends.
    /// </summary>
    public float timeCheckCardAnim;
    public GameObject btnLeverMiniPoker;
    public GameObject[] allCardInGameMiniPoker;
    public GameObject[] allCardChildMiniPoker;
    public Sprite[] lightButtonOrderSilver;
    public Sprite[] lightButtonOrderGold;
    public GameObject[] btnOrderMiniPoker;
    /// <summary>
    /// Chooses which poker reveal Update runs. When true, the reveal sends a new start request once
    /// it ends, so draws repeat until a start reply with status 1 turns it off.
    /// </summary>
    public bool checkAutoRotateMiniPoker;
    /// <summary>
    /// The room id and type are sent with every poker join and start request. roomTypeMiniPoker
    /// also filters history replies: a reply is ignored unless its roomType matches.
    /// </summary>
    public int roomIDMiniPoker, roomTypeMiniPoker, indexConverMiniPoker;
    public Text txtCongratulationMiniPoker, txtAddMoneyMiniPoker;
    public Text txtMoneyMinipoker;
    public GameObject panelGuideMiniPoker;
    public GameObject panelRewardTable;
    public GameObject panelHistoryMiniPoker;
    public GameObject prefabHistoryMinipoker;

    //mini3cay
    [Header("Mini3Cay")]
    public int indexAutoRatateMini3Cay;

    public GameObject btnLever3Cay, btnAutoRotateMini3Cay, btnConvertMoneyMini3Cay;
    public GameObject[] allCardInGameMini3Cay;
    public GameObject[] allCardChildMini3Cay;
    public GameObject[] btnOrderMini3Cay;
    /// <summary>
    /// MINI_BA_CAY_START fills this with the drawn card indices. Both three-card reveals read
    /// entries 0 to 2.
    /// </summary>
    public List<int> lstResultIndexCardMini3Cay;
    public Text txtMoneyMini3Cay, txtCongratulationMini3Cay, txtAddMoneyMini3Cay;
    /// <summary>
    /// The room id and type are sent with every three-card join and start request. roomTypeMini3Cay
    /// also filters the three-card history replies.
    /// </summary>
    public int roomIDMini3Cay, roomTypeMini3Cay, indexConverMini3Cay;
    /// <summary>
    /// Chooses between setResultMini3Cay and setResultMini3CayAuto each frame. The auto version
    /// requests the next draw when its reveal ends.
    /// </summary>
    public bool checkAutoRotateMini3Cay;
    public bool checkCardAnimMini3Cay;
    public float timeCheckCardAnimMini3Cay;
    public GameObject panelGuideMini3Cay;
    public GameObject allMiniGame3Cay, panelHitoryMini3Cay;
    public GameObject prefabHistoryMini3Cay;

    //agency
    [Header("Agency")]

    public GameObject panelAgency;
    public GameObject prefabDetailAgency;
    public GameObject panelAddAgency, panelDeleteAgency;
    public InputField inputAddAgency;
    public InputField inputDeleteAgency;
    public GameObject[] btnPanelSeeInfo;
    public Sprite[] sprBtnPanelSeeInfo;
    public GameObject panelResultMessAgency;
    public Text txtResultMessAgency;
    /// <summary>
    /// GET_MONEY_CHANGE_HISTORY fills rows only when the reply's moneyType equals this value.
    /// changeMoneyType sends its argument to the server but does not change this field.
    /// </summary>
    public int moneyType;
    /// <summary>
    /// GET_MONEY_CHANGE_HISTORY collects row objects here, and changeMoneyType destroys them before
    /// it sends the next request.
    /// </summary>
    public List<GameObject> lstHistoryAll;
    public GameObject  btnChangeMoneyType;
    //mini ca tho
    [Header("MiniCaoThap")]
    public int roomIDMiniCaoThap;
    public int statusMiniCaoThap;
    public int roomTypeMiniCaoThap;
    public GameObject imgCardDown, imgCardUp;
    public GameObject btnPlayCaoThap;
    /// <summary>
    /// Index into lstCard of the card shown face up once the turn's flip passes one second. It is
    /// set from baiDangHienThi in each turn result that is not a status 1 message.
    /// </summary>
    public int indexCardMiniCaoThap;
    public int indexConverMiniCaoThap;
    public int indexCheckResult;
    /// <summary>
    /// -1 at start and after a finished game. Update treats 0 and 1 as the end of the game. Any
    /// other value, -1 included, counts as a turn that continues with a countdown.
    /// </summary>
    public int indexResultMiniCaoThap;
    /// <summary>
    /// Seconds since the face-down card animation began. Update flips the card at 1 second, settles
    /// the turn at 1.6 seconds, and then resets this to 0.
    /// </summary>
    public float timeCheckCardAnimMiniCaoThap;
    public float timeTempMinicaoThap;
    public bool tempMiniCaoThap;
    public bool checkCardAnimMiniCaoThap;
    public Text txtQuyThuongCaoThap;
    public Text txtMoneyCao, txtMoneyThap, txtMoneyBank;
    /// <summary>
    /// Bank and per-choice amounts from the last played turn result. They are shown through
    /// _toPrettyString in txtMoneyBank, txtMoneyCao and txtMoneyThap.
    /// </summary>
    public int depositsCaoThap, moneyCao, moneyThap;
    /// <summary>
    /// Counts down from 60 seconds while checkTimeCountDownCaoThap is set. Update puts it back to
    /// 60 on every frame where the flag is clear.
    /// </summary>
    public float timeCountDownCaoThap;
    public Text txtTimeCountDownCaoThap;
    public bool checkTimeCountDownCaoThap;
    /// <summary>
    /// Rebuilt from baiDaBiet on every turn result, before the status is checked.
    /// displayScrollViewCardKnow draws it only when the flip settles.
    /// </summary>
    public List<int> lstResultCardKnow;
    public GameObject scrollViewCardKnow;
    public int countCardKnow;
    public GameObject prefabCardKnow;
    public GameObject btnConvertMoneyMiniCaoThap;
    public Sprite[] lightButtonOrderSilverMiniCaoThap;
    public Sprite[] lightButtonOrderGoldMiniCaoThap;
    public GameObject[] btnOrderMiniCaoThap;
    public Sprite[] sprBtnChoiceCaoThap;
    public GameObject[] btnChoiceCaoThap;

    /// <summary>
    /// displayAt needs three entries here. Each entry needs a child at index 0, which displayAt
    /// shows or hides.
    /// </summary>
    public GameObject[] BaAt;
    /// <summary>
    /// Copied from soQuanAtDaHienThi on every turn result. displayAt shows this many markers once
    /// the flip settles.
    /// </summary>
    public int countAt;

    public Text txtNoHu, txtMessCaoThap;
    /// <summary>
    /// When a turn result is played, the choice button at this index gets sprite 1 and the others
    /// get sprite 0. All of them are disabled either way.
    /// </summary>
    public int indexChoice;

    public GameObject panelHisroryMiniCaoThap;
    public GameObject prefabHisroryMiniCaoThap;

    //all game play
    [Header("all game")]
    public GameObject[] allGamePlay;


    public GameObject panelScroll;

    /// <summary>
    /// Two sprites for the history dots: index 1 for an entry equal to 1, and index 0 for any other
    /// value.
    /// </summary>
    public Sprite[] imgDayKq;

    /// <summary>
    /// Status of the last turn result. A value of 1 means only the server message was shown and the
    /// card and buttons were left alone.
    /// </summary>
    public int statusCaoThap;

    /// <summary>
    /// GET_LIST_AGENCY adds agency row objects here, and delete_user_type destroys them before it
    /// asks for the list again.
    /// </summary>
    public List<GameObject> lstPanel;

    /// <summary>
    /// Hand results from the start replies. A value of 0 shows no congratulation; any other value
    /// picks the text in the matching displayTextCongratulation method.
    /// </summary>
    public int indexResultMiniPoker, indexResultMini3Cay;
    /// <summary>
    /// Winnings read from moneyWin. The reveal shows them through convertNumber after a leading "+
    /// ".
    /// </summary>
    public int addMoneyMiniPoker, addMoneyMini3Cay;

    public long put_DepositsTai1 = 0;
    public long put_DepositsXiu1 = 0;

    /// <summary>
    /// The last side totals TAI_XIU_PUT has seen. When a reply's total differs, that side's change
    /// clip plays once and the new total is stored here.
    /// </summary>
    public long put_DepositsTai2 = 0;
    public long put_DepositsXiu2 = 0;

    /// <summary>
    /// The player's own amount on each side as last seen. The join reply sets them, and TAI_XIU_PUT
    /// compares against them to decide whether to play the deposit clip.
    /// </summary>
    public long firstDepositsTai;
    public long firstDepositsXiu;

    public int indexState;
    /// <summary>
    /// Holds at most 18 entries. The join and result handlers rebuild it from resultHistorys in
    /// reversed order.
    /// </summary>
    public List<int> diceHistory;

    public bool check1;

    /// <summary>
    /// Set to 1 when state 2 begins and back to 0 when the next state 0 clears the player's
    /// deposits, so that clearing happens once per finished round.
    /// </summary>
    public int oldState;

    [Header("other")]
    public string _strDepositsTai = string.Empty;
    public string _strDepositsXiu = string.Empty;
    public string currentThuong = string.Empty;

    /// <summary>
    /// Keeps the first instance. A later GameManager returns early, so instance still points at the
    /// first one and the later one's idSet stays at the default 0.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            return;
        }
        instance = this;

        idSet = -1;


    }

    /// <summary>
    /// For each game, the event handlers are registered before that game's join request is sent, so
    /// the reply has a listener. The balances come from the PlayerPrefs keys "diamond" and "gold"
    /// through long.Parse, which throws FormatException on an empty or non-numeric value and stops
    /// the rest of Start. Both keys must therefore hold numbers before this scene starts.
    /// </summary>
    void Start()


    {
        if (PlayerPrefs.GetString("phoneNumber") != string.Empty)
        {
            phoneNumber.gameObject.SetActive(true);
            phoneNumber.text = PlayerPrefs.GetString("phoneNumber");
        }

        //mini cao thap

        indexResultMiniCaoThap = -1;
        // Handlers for the dice round and the account panels. The round's join request is sent
        // later by checkInRoom, after all of these are registered.
        Managers.Instance.ClientListenEventFromServer("tai_xiu_join_or_create_room", TAI_XIU_JOIN_OR_CREATE_ROOM);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_result_notify", TAI_XIU_RESULT_NOTIFY);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_update_notify", TAI_XIU_UPDATE_NOTIFY);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_history", TAI_XIU_HISTORY);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_put", TAI_XIU_PUT);
        Managers.Instance.ClientListenEventFromServer("update_money", UPDATE_MONEY);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_play_history", TAI_XIU_PLAY_HISTORY);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_top", TAI_XIU_TOP);
        Managers.Instance.ClientListenEventFromServer("get_money_change_history", GET_MONEY_CHANGE_HISTORY);
        Managers.Instance.ClientListenEventFromServer("convert_money", CONVERT_MONEY);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_switch_room", TAI_XIU_SWITCH_ROOM);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_leave_room", TAI_XIU_LEAVE_ROOM);

        Managers.instance.ClientListenEventFromServer("get_list_agency", GET_LIST_AGENCY);
        Managers.Instance.ClientListenEventFromServer("change_user_type", CHANGE_USER_TYPE);
        Managers.Instance.ClientListenEventFromServer("app_config", APP_CONFIG);






        // txtGold shows the stored "diamond" value and txtSilver the "gold" value. UPDATE_MONEY
        // keeps both the keys and the texts in this same pairing.
        txtGold.text = _toPrettyString(long.Parse(PlayerPrefs.GetString("diamond")));
        txtSilver.text = _toPrettyString(long.Parse(PlayerPrefs.GetString("gold")));
        checkInRoom();

        Managers.Instance.ClientListenEventFromServer("mini_poker_join_room", MINI_POKER_JOIN_ROOM);
        Managers.Instance.ClientListenEventFromServer("mini_poker_leave_room", MINI_POKER_LEAVE_ROOM);
        Managers.Instance.ClientListenEventFromServer("mini_poker_start", MINI_POKER_START);
        Managers.Instance.ClientListenEventFromServer("mini_poker_update_section", MINI_POKER_UPDATE_SECTION);
        Managers.Instance.ClientListenEventFromServer("mini_poker_play_history", MINI_POKER_PLAY_HISTORY);

        // Joins with the current roomIDMiniPoker and roomTypeMiniPoker. Every later start request
        // sends the same pair.
        JoinMiniPoker(roomIDMiniPoker, roomTypeMiniPoker);



        Managers.Instance.ClientListenEventFromServer("mini_ba_cay_join_room", MINI_BA_CAY_JOIN_ROOM);
        Managers.Instance.ClientListenEventFromServer("mini_ba_cay_leave_room", MINI_BA_CAY_LEAVE_ROOM);
        Managers.Instance.ClientListenEventFromServer("mini_ba_cay_start", MINI_BA_CAY_START);
        Managers.Instance.ClientListenEventFromServer("mini_ba_cay_update_section", MINI_BA_CAY_UPDATE_SECTION);
        Managers.Instance.ClientListenEventFromServer("mini_ba_cay_play_history", MINI_BA_CAY_PLAY_HISTORY);
        JoinMini3Cay(roomIDMini3Cay, roomTypeMini3Cay);


        Managers.instance.ClientListenEventFromServer("mini_cao_thap_join_room", MINI_CAO_THAP_JOIN_ROOM);
        Managers.instance.ClientListenEventFromServer("mini_cao_thap_start", MINI_CAO_THAP_START);
        Managers.instance.ClientListenEventFromServer("mini_cao_thap_new_turn", MINI_CAO_THAP_NEW_TURN);
        Managers.instance.ClientListenEventFromServer("mini_cao_thap_choice", MINI_CAO_THAP_CHOICE);
        Managers.instance.ClientListenEventFromServer("mini_cao_thap_turn_result", MINI_CAO_THAP_TURN_RESULT);
        Managers.instance.ClientListenEventFromServer("mini_cao_thap_update_section", MINI_CAO_THAP_UPDATE_SECTION);
        Managers.instance.ClientListenEventFromServer("mini_cao_thap_leave_room", MINI_CAO_THAP_LEAVE_ROOM);
        Managers.instance.ClientListenEventFromServer("mini_cao_thap_play_history", MINI_CAO_THAP_PLAY_HISTORY);

        // Joins the choice card game with its room fields. indexResultMiniCaoThap was set to -1
        // just before the registrations, so a first turn result that carries no result value is
        // treated as a continuing turn.
        JoinRoomMiniCaoThap(roomIDMiniCaoThap, roomTypeMiniCaoThap);



    }


    /// <summary>
    /// Fills the three-card history list from miniBaCayPlayHistories, but only when the reply's
    /// roomType equals roomTypeMini3Cay. Row objects under child path 0/0/0 of panelHitoryMini3Cay
    /// are reused. Each row's children map one to one onto entry columns: column 3 is a result code
    /// turned into a label, columns 2 and 4 onward are amounts, and columns 0 and 1 are copied as
    /// strings.
    /// </summary>
    private void MINI_BA_CAY_PLAY_HISTORY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        if (panelHitoryMini3Cay == null)
        {
            return;
        }

        // GetChild throws when an index is out of range, so the panel needs a child 0, with a
        // child 0, with a child 0.
        var scroll = panelHitoryMini3Cay.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;

        Debug.Log(data);

        Debug.Log(data[1]["miniBaCayPlayHistories"].Count);

        if (scroll == null)
        {
            return;
        }


        if (data[1]["roomType"].AsInt == roomTypeMini3Cay)
        {
            // Rows past the entry count are left from an earlier reply, such as the other currency's.
            for (int i = data[1]["miniBaCayPlayHistories"].Count; i < scroll.transform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so these rows still count in
                // childCount for the rest of this method.
                Destroy(scroll.transform.GetChild(i).gameObject);
            }
            if (data[1]["miniBaCayPlayHistories"].Count == 0)
            {
                return;
            }

            // Rows are added until there is one per entry. A negative difference adds nothing;
            // rows past the entry count were destroyed above.
            if (scroll.transform.childCount != data[1]["miniBaCayPlayHistories"].Count)
            {
                // With 5 entries and 3 rows, 2 prefab rows are added. With 5 entries and 8 rows
                // the value is -3 and the loop does not run.
                var missing = data[1]["miniBaCayPlayHistories"].Count - scroll.transform.childCount;
                for (int i = 0; i < missing; i++)
                {
                    // The scale is reset after parenting because SetParent keeps the world scale
                    // by default. Under a scaled canvas the row would otherwise get a local scale
                    // other than one.
                    GameObject go = Instantiate(prefabHistoryMini3Cay);
                    go.transform.SetParent(scroll.transform);
                    go.transform.localScale = Vector3.one;
                }
            }

            if (scroll != null)
            {
                for (int i = 0; i < data[1]["miniBaCayPlayHistories"].Count; i++)
                {
                    // The inner loop runs over the row's children, so the child order in the
                    // prefab decides which entry column each cell shows.
                    for (int j = 0; j < scroll.transform.GetChild(i).childCount; j++)
                    {
                        // Result codes 0 to 7 each have a label. Any other code leaves the cell's
                        // previous text in place.
                        if (j == 3)
                        {
                            if (data[1]["miniBaCayPlayHistories"][i][j].AsInt == 0)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Trượt";
                            }
                            else if (data[1]["miniBaCayPlayHistories"][i][j].AsInt == 1)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "3 Quân Át";
                            }
                            else if (data[1]["miniBaCayPlayHistories"][i][j].AsInt == 2)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "3 lá cùng chất liên tiếp";
                            }
                            else if (data[1]["miniBaCayPlayHistories"][i][j].AsInt == 3)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Sáp";
                            }
                            else if (data[1]["miniBaCayPlayHistories"][i][j].AsInt == 4)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "10 Át cụ";
                            }
                            else if (data[1]["miniBaCayPlayHistories"][i][j].AsInt == 5)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "10";
                            }
                            else if (data[1]["miniBaCayPlayHistories"][i][j].AsInt == 6)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "8-9";
                            }
                            else if (data[1]["miniBaCayPlayHistories"][i][j].AsInt == 7)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "6-7";
                            }

                        }

                        else if (j >= 4 || j == 2)
                        {
                            scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = _toPrettyString(data[1]["miniBaCayPlayHistories"][i][j].AsLong);
                        }

                        else
                        {
                            scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = data[1]["miniBaCayPlayHistories"][i][j];
                        }

                    }
                }


                // Backgrounds alternate by row index: row 0 is fully transparent white, row 1
                // opaque white, row 2 transparent again, and so on.
                for (int i = 0; i < scroll.transform.childCount; i++)
                {
                    if (i % 2 == 0)
                    {
                        scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                    }
                    else
                    {
                        scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                }
            }
        }
        Debug.Log(data);
    }

    /// <summary>
    /// Same reuse, trimming and roomType filter as the three-card history, keyed on
    /// miniCaoThapPlayHistories and roomTypeMiniCaoThap. In column 3, a value of 0 gets one label
    /// and any other value gets the other. Columns 5 onward are amounts, and columns 0, 1, 2 and 4
    /// are copied as strings.
    /// </summary>
    private void MINI_CAO_THAP_PLAY_HISTORY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        if (panelHisroryMiniCaoThap == null)
        {
            return;
        }

        var scroll = panelHisroryMiniCaoThap.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;

        Debug.Log(data[1]["miniCaoThapPlayHistories"].Count);

        if (scroll == null)
        {
            return;
        }


        if (data[1]["roomType"].AsInt == roomTypeMiniCaoThap)
        {
            // Rows past the entry count are left from an earlier reply, such as the other currency's.
            for (int i = data[1]["miniCaoThapPlayHistories"].Count; i < scroll.transform.childCount; i++)
            {
                // As in the other history lists, these rows leave the hierarchy only at the end of
                // the frame, so the row-adding step below sees the old count.
                Destroy(scroll.transform.GetChild(i).gameObject);
            }
            if (data[1]["miniCaoThapPlayHistories"].Count == 0)
            {
                return;
            }

            if (scroll.transform.childCount != data[1]["miniCaoThapPlayHistories"].Count)
            {
                var missing = data[1]["miniCaoThapPlayHistories"].Count - scroll.transform.childCount;
                for (int i = 0; i < missing; i++)
                {
                    GameObject go = Instantiate(prefabHisroryMiniCaoThap);
                    go.transform.SetParent(scroll.transform);
                    go.transform.localScale = Vector3.one;
                }
            }

            if (scroll != null)
            {
                for (int i = 0; i < data[1]["miniCaoThapPlayHistories"].Count; i++)
                {
                    for (int j = 0; j < scroll.transform.GetChild(i).childCount; j++)
                    {
                        if (j == 3)
                        {
                            if (data[1]["miniCaoThapPlayHistories"][i][j].AsInt == 0)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Không trúng";
                            }
                            else
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Trúng";
                            }
                        }

                        else if (j >= 5)
                        {
                            scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = _toPrettyString(data[1]["miniCaoThapPlayHistories"][i][j].AsLong);
                        }

                        else
                        {
                            scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = data[1]["miniCaoThapPlayHistories"][i][j];
                        }

                    }
                }


                for (int i = 0; i < scroll.transform.childCount; i++)
                {
                    if (i % 2 == 0)
                    {
                        scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                    }
                    else
                    {
                        scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                }
            }
        }
        Debug.Log(data);
    }

    private void MINI_CAO_THAP_LEAVE_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        Debug.Log(data);
    }

    /// <summary>
    /// Sends the leave event with no payload. MINI_CAO_THAP_LEAVE_ROOM only logs the reply.
    /// </summary>
    public void LeaveRoomMiniCaoThap()
    {
        Managers.instance.ClientSendNoEvent("mini_cao_thap_leave_room");
    }

    private void MINI_CAO_THAP_JOIN_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        Debug.Log(data);
    }

    /// <summary>
    /// Sends the room id and type. Start calls this once with the current room fields, and the
    /// reply is only logged.
    /// </summary>
    public void JoinRoomMiniCaoThap(int roomId, int roomType)
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("roomId", roomId);
        extraParameters.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("mini_cao_thap_join_room", extraParameters);
    }

    private void MINI_CAO_THAP_START(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        Debug.Log(data);
    }

    /// <summary>
    /// Sends the room pair to begin a game. The start reply is only logged here, and the card,
    /// buttons and countdown change only through the new-turn and turn-result handlers.
    /// </summary>
    public void StartMiniCaoThap(int roomId, int roomType)
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("roomId", roomId);
        extraParameters.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("mini_cao_thap_start", extraParameters);
    }

    /// <summary>
    /// Status 1 shows the server message for one second and changes nothing else. Any other status
    /// turns the card face down, resets its animator, shows the play button and stops the choice
    /// countdown, which is the same reset displayNewTurnMiniCaoThap performs.
    /// </summary>
    private void MINI_CAO_THAP_NEW_TURN(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data[1]["status"].AsInt == 1)
        {
            Debug.Log(data[1]["message"]);

            txtMessCaoThap.gameObject.SetActive(true);
            txtMessCaoThap.text = data[1]["message"];
            // Invoke looks up the method by its name string, so renaming hideTxtMessCaoThap breaks
            // this call only at run time, with no compile error.
            Invoke("hideTxtMessCaoThap", 1);
        }
        else
        {
            imgCardUp.SetActive(false);
            imgCardDown.SetActive(true);
            imgCardDown.GetComponent<Animator>().Play("default");
            btnPlayCaoThap.SetActive(true);
            checkTimeCountDownCaoThap = false;

            Debug.Log("dc dat");
        }

        Debug.Log(data);
    }

    /// <summary>
    /// Sends the room pair. The reply arrives at MINI_CAO_THAP_NEW_TURN.
    /// </summary>
    public void NewTurnMiniCaoThap(int roomId, int roomType)
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("roomId", roomId);
        extraParameters.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("mini_cao_thap_new_turn", extraParameters);

    }

    private void MINI_CAO_THAP_CHOICE(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        Debug.Log(data);
    }

    /// <summary>
    /// Sends the room pair and the id under the key choice. MINI_CAO_THAP_CHOICE only logs its
    /// reply; in this class the button and card changes that follow a choice are made by
    /// MINI_CAO_THAP_TURN_RESULT.
    /// </summary>
    public void ChoiceMiniCaoThap(int roomId, int roomType, int id)
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("roomId", roomId);
        extraParameters.Add("roomType", roomType);
        extraParameters.Add("choice", id);
        Managers.Instance.ClientSendEventToServer("mini_cao_thap_choice", extraParameters);
    }

    public void hideTxtMessCaoThap()
    {
        txtMessCaoThap.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the known cards and the marker count before it looks at the status, so both are
    /// refreshed even when status is 1 and only a message is shown. For any other status it locks
    /// every choice button, highlights the one at indexChoice, and stores the new amounts and card
    /// index. It then starts the face-down card animation and sets checkCardAnimMiniCaoThap, so
    /// Update finishes the turn.
    /// </summary>
    private void MINI_CAO_THAP_TURN_RESULT(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        Debug.Log("cccc" + data[1]["baiDaBiet"].Count);
        var listKnow = data[1]["baiDaBiet"];
        countCardKnow = listKnow.Count;
        // The list is cleared before filling, so an empty baiDaBiet leaves it empty and
        // countCardKnow at 0. That later clears the strip of known cards.
        lstResultCardKnow.Clear();
        if (countCardKnow != 0)
        {
            for (int j = 0; j < countCardKnow; j++)
            {
                lstResultCardKnow.Add(listKnow[j].AsInt);
            }
        }

        countAt = data[1]["soQuanAtDaHienThi"].AsInt;
        statusCaoThap = data[1]["status"].AsInt;
        if (statusCaoThap == 1)
        {
            Debug.Log(statusCaoThap);

            txtMessCaoThap.gameObject.SetActive(true);
            txtMessCaoThap.text = data[1]["message"];
            Invoke("hideTxtMessCaoThap", 1);
        }
        else
        {
            for (int i = 0; i < instance.btnChoiceCaoThap.Length; i++)
            {
                if (i == indexChoice)
                {
                    instance.btnChoiceCaoThap[i].GetComponent<Image>().sprite = instance.sprBtnChoiceCaoThap[1];
                    instance.btnChoiceCaoThap[i].GetComponent<Button>().enabled = false;
                }
                else
                {
                    instance.btnChoiceCaoThap[i].GetComponent<Image>().sprite = instance.sprBtnChoiceCaoThap[0];
                    instance.btnChoiceCaoThap[i].GetComponent<Button>().enabled = false;
                }
            }

            // Starts the timed flip in Update: the face-up card appears after 1 second and the
            // turn settles after 1.6 seconds.
            checkCardAnimMiniCaoThap = true;

            depositsCaoThap = data[1]["bankMoney"].AsInt;
            moneyCao = data[1]["caoMoney"].AsInt;
            moneyThap = data[1]["thapMoney"].AsInt;

            var re = data[1]["result"];
            Debug.Log("st " + statusCaoThap);

            if (imgCardUp != null)
            {
                imgCardUp.SetActive(false);
            }
            if (imgCardDown != null)
            {
                imgCardDown.SetActive(true);
                imgCardDown.GetComponent<Animator>().Play("cardAnimMiniCaoThap");
            }
            if (btnPlayCaoThap != null)
            {
                btnPlayCaoThap.SetActive(false);
            }

            // When the reply carries no result, indexResultMiniCaoThap keeps its previous value.
            if (re != null)
            {
                indexResultMiniCaoThap = data[1]["result"].AsInt;
            }

            if (txtMoneyBank != null)
            {
                txtMoneyBank.text = _toPrettyString(depositsCaoThap);
            }

            if (txtMoneyCao != null)
            {
                txtMoneyCao.text = _toPrettyString(moneyCao);
            }

            if (txtMoneyThap != null)
            {
                txtMoneyThap.text = _toPrettyString(moneyThap);
            }

            indexCardMiniCaoThap = data[1]["baiDangHienThi"].AsInt;
        }
        Debug.Log(data);
    }

    /// <summary>
    /// Writes miniCaoThapMoney into txtQuyThuongCaoThap, formatted with _toPrettyString, when that
    /// text exists.
    /// </summary>
    private void MINI_CAO_THAP_UPDATE_SECTION(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        if (txtQuyThuongCaoThap != null)
        {

            txtQuyThuongCaoThap.text = _toPrettyString(data[1]["miniCaoThapMoney"].AsLong);
        }
        Debug.Log(data);
    }


    /// <summary>
    /// Writes miniBaCayMoney into txtMoneyMini3Cay, formatted with _toPrettyString, when that text
    /// exists.
    /// </summary>
    private void MINI_BA_CAY_UPDATE_SECTION(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        if (txtMoneyMini3Cay != null)
        {

            txtMoneyMini3Cay.text = _toPrettyString(data[1]["miniBaCayMoney"].AsLong);
        }
        Debug.Log(data);
    }

    private void MINI_BA_CAY_JOIN_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        Debug.Log(data);
    }

    /// <summary>
    /// Sends gameType 11 with the room pair. The three-card start request sends the same three
    /// values.
    /// </summary>
    public void JoinMini3Cay(int roomId, int roomType)
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("gameType", 11);
        extraParameters.Add("roomId", roomId);
        extraParameters.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("mini_ba_cay_join_room", extraParameters);
    }

    private void MINI_BA_CAY_LEAVE_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        Debug.Log(data);

    }

    public void LeaveRoomMini3Cay()
    {
        Managers.Instance.ClientSendNoEvent("mini_ba_cay_leave_room");
    }

    /// <summary>
    /// Mirrors MINI_POKER_START for three cards. Status 1 shows the server message for 1.5 seconds
    /// and turns auto mode off, resetting the auto button's sprite. Any other status plays the
    /// lever and per-card clips, hides the card faces, and stores the cards, the result and the
    /// winnings for the timed reveal.
    /// </summary>
    private void MINI_BA_CAY_START(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data[1]["status"].AsInt == 1)
        {
            Debug.Log(data[1]["message"]);
            if (txtCongratulationMini3Cay != null)
            {
                checkAutoRotateMini3Cay = false;
                indexAutoRatateMini3Cay = 0;
                btnAutoRotateMini3Cay.GetComponent<Image>().sprite = sprAutoRoatate[0];
                txtCongratulationMini3Cay.gameObject.SetActive(true);
                txtCongratulationMini3Cay.text = data[1]["message"];
                Invoke("hideTxtCongratulationMini3Cay", 1.5f);
            }
            return;
        }
        else
        {
            btnLever3Cay.GetComponent<Animator>().Play("LeverMini3Cay");
            for (int i = 0; i < allCardInGameMini3Cay.Length; i++)
            {
                // Clear black hides each face until the reveal sets its sprite and turns it opaque
                // white. Clip names are built from the index, so one clip per card from
                // cardMini3Cay0 upward must exist.
                allCardChildMini3Cay[i].GetComponent<Image>().color = new Color32(0, 0, 0, 0);
                allCardInGameMini3Cay[i].GetComponent<Animator>().Play("cardMini3Cay" + i);
            }

            var number = data[1]["cards"].Count;
            // An empty cards array leaves the previous cards in place and does not start a reveal.
            // The result and winnings below are still overwritten.
            if (number != 0)
            {
                checkCardAnimMini3Cay = true;
                lstResultIndexCardMini3Cay.Clear();
                for (int j = 0; j < number; j++)
                {
                    lstResultIndexCardMini3Cay.Add(data[1]["cards"][j].AsInt);
                }
            }

            indexResultMini3Cay = data[1]["result"].AsInt;
            addMoneyMini3Cay = data[1]["moneyWin"].AsInt;
        }

        Debug.Log(data);
    }

    /// <summary>
    /// Besides any direct call, eventToServerMini3Cay calls this when each auto reveal ends.
    /// </summary>
    public void StartMini3Cay(int roomId, int roomType)
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("gameType", 11);
        extraParameters.Add("roomId", roomId);
        extraParameters.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("mini_ba_cay_start", extraParameters);
    }


    /// <summary>
    /// Five-card version of the history fill, filtered on roomTypeMiniPoker. Result codes 0 to 9
    /// have labels in column 3, columns 2 and 4 onward are amounts, and columns 0 and 1 are copied
    /// as strings.
    /// </summary>
    private void MINI_POKER_PLAY_HISTORY(Socket socket, Packet packet, params object[] args)
    {

        var data = SimpleJSON.JSON.Parse(packet.ToString());
        Debug.Log(data);
        if (panelHistoryMiniPoker == null)
        {
            return;
        }

        var scroll = panelHistoryMiniPoker.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;

        Debug.Log(data);

        Debug.Log(data[1]["miniPokerPlayHistories"].Count);

        if (scroll == null)
        {
            return;
        }


        if (data[1]["roomType"].AsInt == roomTypeMiniPoker)
        {
            // Rows past the entry count are left from an earlier reply, such as the other currency's.
            for (int i = data[1]["miniPokerPlayHistories"].Count; i < scroll.transform.childCount; i++)
            {
                Destroy(scroll.transform.GetChild(i).gameObject);
            }
            if (data[1]["miniPokerPlayHistories"].Count == 0)
            {
                return;
            }

            if (scroll.transform.childCount != data[1]["miniPokerPlayHistories"].Count)
            {
                var missing = data[1]["miniPokerPlayHistories"].Count - scroll.transform.childCount;
                for (int i = 0; i < missing; i++)
                {
                    GameObject go = Instantiate(prefabHistoryMinipoker);
                    go.transform.SetParent(scroll.transform);
                    go.transform.localScale = Vector3.one;
                }
            }

            if (scroll != null)
            {
                for (int i = 0; i < data[1]["miniPokerPlayHistories"].Count; i++)
                {
                    for (int j = 0; j < scroll.transform.GetChild(i).childCount; j++)
                    {
                        if (j == 3)
                        {
                            if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 0)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "-";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 1)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Nổ hũ";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 2)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Thùng phá sảnh";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 3)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Tứ quý";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 4)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Cù lũ";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 5)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Thùng";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 6)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Sảnh";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 7)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Sám";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 8)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Hai đôi";
                            }
                            else if (data[1]["miniPokerPlayHistories"][i][j].AsInt == 9)
                            {
                                scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Đôi J+";
                            }
                        }

                        else if (j >= 4 || j == 2)
                        {
                            scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = _toPrettyString(data[1]["miniPokerPlayHistories"][i][j].AsLong);
                        }

                        else
                        {
                            scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = data[1]["miniPokerPlayHistories"][i][j];
                        }

                    }
                }

                for (int i = 0; i < scroll.transform.childCount; i++)
                {
                    if (i % 2 == 0)
                    {
                        scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                    }
                    else
                    {
                        scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Opens panelResultMessAgency for every reply. Status 1 shows the server's message, and any
    /// other status shows a fixed success text.
    /// </summary>
    private void CHANGE_USER_TYPE(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        panelResultMessAgency.SetActive(true);

        if (data[1]["status"].AsInt == 1)
        {
            txtResultMessAgency.text = data[1]["message"];
            Debug.Log(string.Empty + data[1]["message"]);
        }
        else
        {
            txtResultMessAgency.text = "Thao tác thành công";
        }
        Debug.Log(data);


    }

    private void TAI_XIU_SWITCH_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        Debug.Log(data);
    }

    private void TAI_XIU_LEAVE_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());

        Debug.Log(data);
    }

    /// <summary>
    /// Runs only when the PlayerPrefs key "deleteAgency" is non-empty; an agency row's delete
    /// button stores that row's nickname there first. It sends userType 0 for that nickname,
    /// destroys the rows tracked in lstPanel and asks for the list again, so GET_LIST_AGENCY
    /// rebuilds the rows from the next reply.
    /// </summary>
    public void delete_user_type()
    {
        if (PlayerPrefs.GetString("deleteAgency") != string.Empty)
        {
            Dictionary<string, object> extraParameters = new Dictionary<string, object>();
            extraParameters.Add("nickname", PlayerPrefs.GetString("deleteAgency"));
            extraParameters.Add("userType", 0);
            Managers.Instance.ClientSendEventToServer("change_user_type", extraParameters);


            if (lstPanel.Count != 0)
            {
                for (int i = 0; i < lstPanel.Count; i++)
                {
                    Destroy(lstPanel[i].gameObject);
                }

            }
            Managers.instance.ClientSendNoEvent("get_list_agency");
        }
    }
    /// <summary>
    /// Builds agency rows under child path 2/0/0 of panelAgency and adds prefab rows only when
    /// there are fewer rows than entries. An empty userInfos returns before any existing row is
    /// touched.
    /// </summary>
    private void GET_LIST_AGENCY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }
        if (panelAgency == null)
        {
            return;
        }
        var scroll = panelAgency.transform.GetChild(2).GetChild(0).GetChild(0).gameObject;
        if (scroll == null)
        {
            return;
        }
        if (data[1]["userInfos"].Count == 0)
        {
            return;
        }

        if (scroll.transform.childCount < data[1]["userInfos"].Count)
        {
            var missing = data[1]["userInfos"].Count - scroll.transform.childCount;
            for (int i = 0; i < missing; i++)
            {
                GameObject go = Instantiate(prefabDetailAgency);
                go.transform.SetParent(scroll.transform);
                go.transform.localScale = Vector3.one;
            }
        }

        if (scroll != null)
        {
            for (int i = 0; i < data[1]["userInfos"].Count; i++)
            {
                for (int j = 0; j < scroll.transform.GetChild(i).childCount; j++)
                {
                    // Child 0 shows the nickname, child 1 shows the amount in entry column 2, and
                    // every later child is a button that deletes this row's nickname.
                    string nickname = data[1]["userInfos"][i][0];
                    if (j == 0)
                    {
                        scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = data[1]["userInfos"][i][j];
                    }
                    else if (j == 1)
                    {
                        scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = _toPrettyString(data[1]["userInfos"][i][j + 1].AsLong);
                    }
                    else
                    {
                        // Rows are reused across replies, so the old listeners are removed first.
                        // Without this, each reply would add one more delete handler to the same
                        // button.
                        scroll.transform.GetChild(i).GetChild(j).GetComponent<Button>().onClick.RemoveAllListeners();
                        scroll.transform.GetChild(i).GetChild(j).GetComponent<Button>().onClick.AddListener(() =>
                        {
                            // nickname is declared inside the loop body, so each lambda captures
                            // its own row's value and not the value from the last pass.
                            PlayerPrefs.SetString("deleteAgency", nickname);
                            delete_user_type();
                        });
                    }
                }
            }
            for (int i = 0; i < scroll.transform.childCount; i++)
            {
                // Every row present, whether reused or new, is appended to lstPanel on each reply.
                lstPanel.Add(scroll.transform.GetChild(i).gameObject);
                if (i % 2 == 0)
                {
                    scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                }
                else
                {
                    scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
            }
        }

        Debug.Log(data);

    }

    public void LeaveRoomMiniPoker()
    {
        Managers.Instance.ClientSendNoEvent("mini_poker_leave_room");
    }

    /// <summary>
    /// Sends gameType 12 with the room pair. eventToServerMiniPoker calls this with the poker room
    /// fields when an auto reveal ends.
    /// </summary>
    public void StartMiniPoker(int roomId, int roomType)
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("gameType", 12);
        extraParameters.Add("roomId", roomId);
        extraParameters.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("mini_poker_start", extraParameters);
    }

    public void JoinMiniPoker(int roomId, int roomType)
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("gameType", 12);
        extraParameters.Add("roomId", roomId);
        extraParameters.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("mini_poker_join_room", extraParameters);
    }

    /// <summary>
    /// Writes miniPokerMoney into txtQuyThuong, formatted with _toPrettyString, when that text
    /// exists.
    /// </summary>
    private void MINI_POKER_UPDATE_SECTION(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        if (txtQuyThuong != null)
        {

            txtQuyThuong.text = _toPrettyString(data[1]["miniPokerMoney"].AsLong);
        }
        Debug.Log(data);
    }

    /// <summary>
    /// A status of 1 means the spin was refused. The server message is shown for 1.5 seconds and
    /// auto mode is turned off, as closing the game does. Any other status starts the lever and card
    /// animations.
    /// </summary>
    private void MINI_POKER_START(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        if (data[1]["status"].AsInt == 1)
        {
            Debug.Log(data[1]["message"]);
            if (txtCongratulationMiniPoker != null)
            {
                checkAutoRotateMiniPoker = false;
                indexAutoRatateMiniPoker = 0;
                btnAutoRotate.GetComponent<Image>().sprite = sprAutoRoatate[0];
                txtCongratulationMiniPoker.gameObject.SetActive(true);
                txtCongratulationMiniPoker.text = data[1]["message"];
                Invoke("hideTxtCongratulationMiniPoker", 1.5f);
            }
            return;
        }
        else
        {
            // Plays the lever clip, then for each card the clip named cardMiniPoker plus its
            // index. Each card face becomes fully transparent until the reveal sets its sprite.
            btnLeverMiniPoker.GetComponent<Animator>().Play("CanGat");
            for (int i = 0; i < allCardInGameMiniPoker.Length; i++)
            {
                allCardChildMiniPoker[i].GetComponent<Image>().color = new Color32(0, 0, 0, 0);
                allCardInGameMiniPoker[i].GetComponent<Animator>().Play("cardMiniPoker" + i);
            }

            var number = data[1]["cards"].Count;
            // The reveal starts only when cards arrived. The result and winnings are stored either
            // way.
            if (number != 0)
            {
                checkCardAnimMiniPoker = true;
                lstResultIndexCard.Clear();
                for (int j = 0; j < number; j++)
                {
                    lstResultIndexCard.Add(data[1]["cards"][j].AsInt);
                }
            }

            indexResultMiniPoker = data[1]["result"].AsInt;
            addMoneyMiniPoker = data[1]["moneyWin"].AsInt;
        }

        Debug.Log(data);
    }

    /// <summary>
    /// The four hide helpers here are called by name through Invoke, 2.5 seconds after a winning
    /// reveal. The two congratulation ones are also called 1.5 seconds after a start reply with
    /// status 1.
    /// </summary>
    public void hideTxtCongratulationMiniPoker()
    {
        txtCongratulationMiniPoker.gameObject.SetActive(false);
    }

    public void hideTxtCongratulationMini3Cay()
    {
        txtCongratulationMini3Cay.gameObject.SetActive(false);
    }

    public void hideTxtAddMoneyMinipoker()
    {
        txtAddMoneyMiniPoker.gameObject.SetActive(false);
    }

    public void hideTxtAddMoneyMini3Cay()
    {
        txtAddMoneyMini3Cay.gameObject.SetActive(false);
    }

    private void MINI_POKER_LEAVE_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        Debug.Log(data);
    }

    private void MINI_POKER_JOIN_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        Debug.Log(data);
    }

    private void APP_CONFIG(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }
        Debug.Log(data);
    }

    /// <summary>
    /// Clears the amount field for any reply. The balance texts are written by UPDATE_MONEY, not
    /// here.
    /// </summary>
    private void CONVERT_MONEY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        txtGoldToConvert.text = string.Empty;

        Debug.Log(data);
    }

    /// <summary>
    /// Destroys the rows collected in lstHistoryAll, then asks for money-change history with
    /// service 1 and the given type.
    /// </summary>
    public void changeMoneyType(int type)
    {
        if (lstHistoryAll.Count != 0)
        {
            for (int i = 0; i < lstHistoryAll.Count; i++)
            {
                Destroy(lstHistoryAll[i]);
            }
        }

        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("service", 1);
        extraParameters.Add("moneyType", type);

        Managers.Instance.ClientSendEventToServer("get_money_change_history", extraParameters);
    }

    /// <summary>
    /// Fills rows under child path 0/0/0 of ScrollHistoryTranfer, but only when the reply's
    /// moneyType matches the moneyType field. Cells are one column behind the entry: cells 0 and 1
    /// show entry columns 1 and 2 as strings, cells 2 and 3 show columns 3 and 4 as amounts, and
    /// column 0 is not shown.
    /// </summary>
    private void GET_MONEY_CHANGE_HISTORY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        Debug.Log(data);

        if (ScrollHistoryTranfer == null)
        {
            return;
        }

        var scroll = ScrollHistoryTranfer.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
        if (scroll == null)
        {
            return;
        }

        if (data[1]["moneyChangeHistories"].Count == 0)
        {
            return;
        }

        if (data[1]["moneyType"].AsInt == moneyType)
        {
            if (scroll.transform.childCount != data[1]["moneyChangeHistories"].Count)
            {
                var missing = data[1]["moneyChangeHistories"].Count - scroll.transform.childCount;
                for (int i = 0; i < missing; i++)
                {
                    GameObject go = Instantiate(detailHistoryTranfer);
                    go.transform.SetParent(scroll.transform);
                    go.transform.localScale = Vector3.one;
                }
            }

            if (scroll != null)
            {
                for (int i = 0; i < data[1]["moneyChangeHistories"].Count; i++)
                {
                    for (int j = 0; j < scroll.transform.GetChild(i).childCount; j++)
                    {
                        if (j == 0 || j == 1)
                        {
                            scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = data[1]["moneyChangeHistories"][i][j + 1];
                        }
                        else if (j == 2 || j == 3)
                        {
                            scroll.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = _toPrettyString(data[1]["moneyChangeHistories"][i][j + 1].AsLong);
                        }

                    }
                }

                for (int i = 0; i < scroll.transform.childCount; i++)
                {
                    lstHistoryAll.Add(scroll.transform.GetChild(i).gameObject);
                    if (i % 2 == 0)
                    {
                        scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                    }
                    else
                    {
                        scroll.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds prefab rows until there is one per entry in taiXiuTops and writes each cell. Rows
    /// beyond the entry count keep their previous text.
    /// </summary>
    private void TAI_XIU_TOP(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        var scrollHistory = scrollSortPlayer.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;

        if (scrollHistory != null)
        {
            // Rows are added until there is one per entry; column 2 is the amount won.
            var missing = data[1]["taiXiuTops"].Count - scrollHistory.transform.childCount;
            for (int i = 0; i < missing; i++)
            {
                GameObject go = Instantiate(prefabSortPlayer);
                go.transform.SetParent(scrollHistory.transform);
                go.transform.localScale = Vector3.one;
            }

            for (int i = 0; i < data[1]["taiXiuTops"].Count; i++)
            {
                for (int j = 0; j < scrollHistory.transform.GetChild(i).childCount; j++)
                {
                    if (j == 2)
                    {
                        scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = _toPrettyString(data[1]["taiXiuTops"][i][j].AsLong);
                    }
                    else
                    {
                        scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = data[1]["taiXiuTops"][i][j];
                    }
                }
            }
        }

        Debug.Log(data);
    }

    /// <summary>
    /// Fills the round history only when the reply's roomType equals convertMoney. Cell 2 maps 1
    /// and 2 to the side labels and leaves other values unchanged. Cell 3 maps 1 to 3 to labels and
    /// any other value to "-". Cells 4 onward are amounts, and cells 0 and 1 are raw strings.
    /// </summary>
    private void TAI_XIU_PLAY_HISTORY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        if (scrollResultHistory == null)
        {
            return;
        }

        var scrollHistory = scrollResultHistory.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;

        Debug.Log(data);

        Debug.Log(data[1]["taiXiuPlayHistories"].Count);

        if (scrollHistory == null)
        {
            return;
        }


        if (data[1]["roomType"].AsInt == convertMoney)
        {
            if (data[1]["taiXiuPlayHistories"].Count == 0)
            {
                return;
            }

            if (scrollHistory.transform.childCount != data[1]["taiXiuPlayHistories"].Count)
            {
                var missing = data[1]["taiXiuPlayHistories"].Count - scrollHistory.transform.childCount;
                for (int i = 0; i < missing; i++)
                {
                    GameObject go = Instantiate(prefabPanelHistory);
                    go.transform.SetParent(scrollHistory.transform);
                    go.transform.localScale = Vector3.one;
                }
            }

            if (scrollHistory != null)
            {
                for (int i = 0; i < data[1]["taiXiuPlayHistories"].Count; i++)
                {
                    for (int j = 0; j < scrollHistory.transform.GetChild(i).childCount; j++)
                    {
                        if (j == 2)
                        {
                            if (data[1]["taiXiuPlayHistories"][i][j].AsInt == 1)
                            {
                                scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Tài";
                            }
                            else if (data[1]["taiXiuPlayHistories"][i][j].AsInt == 2)
                            {
                                scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Xỉu";
                            }
                        }

                        else if (j == 3)
                        {
                            if (data[1]["taiXiuPlayHistories"][i][j].AsInt == 1)
                            {
                                scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Tài";
                            }
                            else if (data[1]["taiXiuPlayHistories"][i][j].AsInt == 2)
                            {
                                scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "Xỉu";
                            }
                            else if (data[1]["taiXiuPlayHistories"][i][j].AsInt == 3)
                            {
                                scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "BACK";
                            }
                            else
                            {
                                scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = "-";
                            }
                        }

                        else if (j >= 4)
                        {
                            scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = _toPrettyString(data[1]["taiXiuPlayHistories"][i][j].AsLong);
                        }

                        else
                        {
                            scrollHistory.transform.GetChild(i).GetChild(j).GetComponent<Text>().text = data[1]["taiXiuPlayHistories"][i][j];
                        }

                    }
                }
            }
        }
    }

    private void TAI_XIU_MESSAGE(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        Debug.Log(data);


    }

    /// <summary>
    /// Writes both balances to PlayerPrefs as decimal strings, which the long.Parse calls in Start
    /// read on the next start. Then it refreshes the two texts: diamond into txtGold and gold into
    /// txtSilver.
    /// </summary>
    private void UPDATE_MONEY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        var current = data[1]["diamond"].AsLong;
        PlayerPrefs.SetString("diamond", current.ToString());
        PlayerPrefs.SetString("gold", data[1]["gold"].AsLong.ToString());
        if (txtGold != null)
        {
            txtGold.text = _toPrettyString(data[1]["diamond"].AsLong);
        }

        if (txtSilver != null)
        {
            txtSilver.text = _toPrettyString(data[1]["gold"].AsLong);
        }
    }

    /// <summary>
    /// Returns txtGold's animator to its defaultSumMoney state.
    /// </summary>
    public void delayAnim()
    {
        txtGold.GetComponent<Animator>().Play("defaultSumMoney");
    }

    public void hideTxtMessTaiXiu()
    {
        txtMessTaiXiu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Status 1 shows the server message for six seconds, and the amounts are still refreshed after
    /// that. For each side, the player's own amount is shown with _toPrettyString and the total
    /// with convertNumber. A changed value plays a short clip.
    /// </summary>
    private void TAI_XIU_PUT(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }



        var taiXiuPuttedMy = data[1]["taiXiuMyPutted"];

        if(data[1]["status"].AsInt == 1)
        {
            txtMessTaiXiu.gameObject.SetActive(true);
            txtMessTaiXiu.text = data[1]["message"];
            Invoke("hideTxtMessTaiXiu", 6);
        }
       

        if (txtDepositsTai == null)
        {
            return;
        }

        txtDepositsTai.text = _toPrettyString(taiXiuPuttedMy["tai"].AsLong);
        // When the player's own amount changes, the deposit clip plays and changeAnimDepositsTai
        // returns it to default 0.3 seconds later. firstDepositsTai is updated so the clip plays
        // once per change.
        if (firstDepositsTai != taiXiuPuttedMy["tai"].AsLong)
        {
            txtDepositsTai.GetComponent<Animator>().Play("depositsTai");
            firstDepositsTai = data[1]["taiXiuMyPutted"]["tai"].AsLong;
            Invoke("changeAnimDepositsTai", 0.3f);
        }


        // A total of 12000 arriving after 9000 plays changeTai once and stores 12000. A later
        // reply with 12000 again plays nothing.
        if (put_DepositsTai2 != data[1]["taiXiuAllPutted"]["tai"].AsLong)
        {
            txtSumTai.GetComponent<Animator>().Play("changeTai");
            Debug.Log(put_DepositsTai2 + " " + data[1]["taiXiuAllPutted"]["tai"].AsLong);
            put_DepositsTai2 = data[1]["taiXiuAllPutted"]["tai"].AsLong;
        }
            // convertNumber shortens the total, so 12000 shows as 12K and 4250 as 4,250.
            txtSumTai.text = convertNumber(data[1]["taiXiuAllPutted"]["tai"].AsLong);

            //xiu

            txtDepositsXiu.text = _toPrettyString(taiXiuPuttedMy["xiu"].AsLong);
        if (firstDepositsXiu != taiXiuPuttedMy["xiu"].AsLong)
        {
            txtDepositsXiu.GetComponent<Animator>().Play("depositsXiu");
            firstDepositsXiu = data[1]["taiXiuMyPutted"]["xiu"].AsLong;
            Invoke("changeAnimDepositsXiu", 0.3f);
        }


        if (put_DepositsXiu2 != data[1]["taiXiuAllPutted"]["xiu"].AsLong)
        {
            txtSumXiu.GetComponent<Animator>().Play("changeXiu");
            put_DepositsXiu2 = data[1]["taiXiuAllPutted"]["xiu"].AsLong;

        }


        txtSumXiu.text = convertNumber(data[1]["taiXiuAllPutted"]["xiu"].AsLong);
        Debug.Log(data);

    }

    /// <summary>
    /// Invoked 0.3 seconds after the deposit clip starts, which sets how long that clip shows
    /// before the default state returns.
    /// </summary>
    public void changeAnimDepositsTai()
    {
        txtDepositsTai.GetComponent<Animator>().Play("defaultDepositsTai");

    }

    public void changeAnimDepositsXiu()
    {
        txtDepositsXiu.GetComponent<Animator>().Play("defaultDepositsXiu");

    }

    private void TAI_XIU_HISTORY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }


        Debug.Log(data);


    }
    #region SocketIO event handlers

    void OnConnected(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Conected !!!");
    }

    /// <summary>
    /// Asks to join or create the dice round room with roomType 0. The reply goes to
    /// TAI_XIU_JOIN_OR_CREATE_ROOM, which sets up the whole round display.
    /// </summary>
    public void checkInRoom()
    {
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();

        extraParameters.Add("roomType", 0);
        Managers.Instance.ClientSendEventToServer("tai_xiu_join_or_create_room", extraParameters);
    }


    void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Disconnected !!!");
    }

    void OnError(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Error !!!");
    }

    #endregion
    /// <summary>
    /// Restores a round already in progress. The player's own amounts, the time left and the state
    /// are read first, checkState applies that state's visibility, and in state 2 the dice total is
    /// shown at once. The history strip and the time and amount texts come after, and both are
    /// skipped when resultHistorys is empty because of the early return.
    /// </summary>
    public void TAI_XIU_JOIN_OR_CREATE_ROOM(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        Debug.Log(data);

        firstDepositsTai = data[1]["taiXiuPuttedMy"]["tai"].AsLong;

        firstDepositsXiu = data[1]["taiXiuPuttedMy"]["xiu"].AsLong;
        timeLeft = data[1]["timeLeft"].AsLong / 1000;
        int stat = data[1]["state"].AsInt;

        // The state is also saved in PlayerPrefs under "state", which keeps its value beyond this
        // scene.
        PlayerPrefs.SetInt("state", stat);
        checkState(stat);

        if (stat == 2)
        {
            a = data[1]["dice1"].AsInt;
            b = data[1]["dice2"].AsInt;
            c = data[1]["dice3"].AsInt;
            result = a + b + c;
            if (txtResult != null)
            {
                txtResult.text = result.ToString();
                sumResult.SetActive(true);
                resultOfDice.SetActive(true);
            }
        }


        if (sectionId != null)
        {
            sectionId.text = "#" + data[1]["sectionId"];
        }

        if (data[1]["resultHistorys"].Count == 0)
        {
            return;
        }
        diceHistory.Clear();
        // When there are fewer than 19 entries, all are taken, last first. Otherwise only entries
        // 17 down to 0 are taken. So 5 entries give 5 dots, and 25 entries give 18 dots built from
        // the first 18 in reverse.
        if (data[1]["resultHistorys"].Count < 19)
        {
            for (int i = data[1]["resultHistorys"].Count - 1; i >= 0; i--)
            {
                diceHistory.Add(data[1]["resultHistorys"][i].AsInt);
            }
        }
        else
        {
            for (int i = 17; i >= 0; i--)
            {
                diceHistory.Add(data[1]["resultHistorys"][i].AsInt);
            }
        }

        if (panelScroll == null)
        {
            return;
        }

        if (panelScroll != null)
        {
            // When the dot count already matches, only the sprites are swapped; otherwise the
            // missing dots are added first. A strip with more dots than entries keeps its extra
            // dots as they were.
            if (panelScroll.transform.GetChild(0).GetChild(0).childCount == diceHistory.Count)
            {
                for (int i = 0; i < diceHistory.Count; i++)
                {
                    if (diceHistory[i] == 1)
                    {
                        panelScroll.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().sprite = imgDayKq[1];
                    }
                    else
                    {
                        panelScroll.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().sprite = imgDayKq[0];
                    }
                }
            }
            else if (panelScroll.transform.GetChild(0).GetChild(0).childCount != diceHistory.Count)
            {
                var missing = diceHistory.Count - panelScroll.transform.GetChild(0).GetChild(0).childCount;
                for (int i = 0; i < missing; i++)
                {
                    // New dots are parented without a scale reset. ToBig below sets every dot's
                    // local scale to one afterwards.
                    GameObject go = Instantiate(imgKqPrefab);
                    go.transform.SetParent(panelScroll.transform.GetChild(0).GetChild(0));
                }

                for (int i = 0; i < diceHistory.Count; i++)
                {
                    if (diceHistory[i] == 1)
                    {
                        panelScroll.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().sprite = imgDayKq[1];
                    }
                    else
                    {
                        panelScroll.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().sprite = imgDayKq[0];
                    }
                }
            }
            ToBig(panelScroll.transform.GetChild(0).GetChild(0).gameObject);
        }

        if (txtTime != null)
        {
            bowl.SetActive(true);
            // "{00:00.}" formats argument 0 with at least two digits, so 7 seconds shows as 00:07
            // and 45 as 00:45.
            txtTime.text = "00:" + string.Format("{00:00.}", timeLeft);
            txtTimeNextTurn.text = "00:" + string.Format("{00:00.}", timeLeft);

            txtSumTai.text = convertNumber(data[1]["taiXiuPuttedAll"]["tai"].AsLong);
            txtSumXiu.text = convertNumber(data[1]["taiXiuPuttedAll"]["xiu"].AsLong);

            txtDepositsTai.text = convertNumber(data[1]["taiXiuPuttedMy"]["tai"].AsLong);
            txtDepositsXiu.text = convertNumber(data[1]["taiXiuPuttedMy"]["xiu"].AsLong);
        }
    }

    /// <summary>
    /// Refreshes the side totals, stores the state and time left, and runs checkState. Then it
    /// writes the time, the player counts and the round id. The firstTai and firstXiu clips restart
    /// on every update that reaches the time block.
    /// </summary>
    public void TAI_XIU_UPDATE_NOTIFY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        put_DepositsTai1 = data[1]["taiXiuPuttedAll"]["tai"].AsLong;
        put_DepositsXiu1 = data[1]["taiXiuPuttedAll"]["xiu"].AsLong;

        if (txtSumTai != null && txtSumXiu != null)
        {

            txtSumTai.text = convertNumber(data[1]["taiXiuPuttedAll"]["tai"].AsLong);
            txtSumXiu.text = convertNumber(data[1]["taiXiuPuttedAll"]["xiu"].AsLong);


        }

        int state = data[1]["state"].AsInt;

        PlayerPrefs.SetInt("state", state);
        // Seconds are truncated, so 999 milliseconds gives 0.
        timeLeft = data[1]["timeLeft"].AsLong / 1000;
        indexState = state;
        checkState(state);
        if (txtTime != null)
        {
            txtTime.text = "00:" + string.Format("{00:00.}", timeLeft);
            indexState = data[1]["state"].AsInt;


            countTai.text = data[1]["countTai"].AsInt.ToString();
            countXiu.text = data[1]["countXiu"].AsInt.ToString();

            sectionId.text = "#" + data[1]["sectionId"];

            txtSumTai.GetComponent<Animator>().Play("firstTai");
            txtSumXiu.GetComponent<Animator>().Play("firstXiu");
        }
    }

    /// <summary>
    /// Hides the bowl and the message, starts the dice animation, and stores the three dice and
    /// their total. The total is not written to txtResult here. The history strip is then rebuilt
    /// from resultHistorys with the same steps as the join handler.
    /// </summary>
    public void TAI_XIU_RESULT_NOTIFY(Socket socket, Packet packet, params object[] args)
    {
        var data = SimpleJSON.JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }

        if (bowl != null)
        {
            bowl.SetActive(false);
            imgMess.SetActive(false);
        }

        Debug.Log(data);

        // diceHistory is cleared here and again before refilling. An empty resultHistorys
        // therefore leaves it empty, while the strip's dots keep their old sprites.
        diceHistory.Clear();
        if (animationDice != null)
        {
            animationDice.SetActive(true);
            animationDice.GetComponent<Animator>().Play("taixiuClub");
        }

        a = data[1]["dice1"].AsInt;
        b = data[1]["dice2"].AsInt;
        c = data[1]["dice3"].AsInt;
        result = a + b + c;

        if (data[1]["resultHistorys"].Count == 0)
        {
            return;
        }
        diceHistory.Clear();
        if (data[1]["resultHistorys"].Count < 19)
        {
            for (int i = data[1]["resultHistorys"].Count - 1; i >= 0; i--)
            {
                diceHistory.Add(data[1]["resultHistorys"][i].AsInt);
            }
        }
        else
        {
            for (int i = 17; i >= 0; i--)
            {
                diceHistory.Add(data[1]["resultHistorys"][i].AsInt);
            }
        }

        if (panelScroll == null)
        {
            return;
        }

        if (panelScroll != null)
        {
            if (panelScroll.transform.GetChild(0).GetChild(0).childCount == diceHistory.Count)
            {
                for (int i = 0; i < diceHistory.Count; i++)
                {
                    if (diceHistory[i] == 1)
                    {
                        panelScroll.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().sprite = imgDayKq[1];
                    }
                    else
                    {
                        panelScroll.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().sprite = imgDayKq[0];
                    }
                }
            }
            else if (panelScroll.transform.GetChild(0).GetChild(0).childCount != diceHistory.Count)
            {
                var missing = diceHistory.Count - panelScroll.transform.GetChild(0).GetChild(0).childCount;
                for (int i = 0; i < missing; i++)
                {
                    GameObject go = Instantiate(imgKqPrefab);
                    go.transform.SetParent(panelScroll.transform.GetChild(0).GetChild(0));
                }

                for (int i = 0; i < diceHistory.Count; i++)
                {
                    if (diceHistory[i] == 1)
                    {
                        panelScroll.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().sprite = imgDayKq[1];
                    }
                    else
                    {
                        panelScroll.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().sprite = imgDayKq[0];
                    }
                }
            }
            ToBig(panelScroll.transform.GetChild(0).GetChild(0).gameObject);
        }
    }

    public void hideTxtNoHu()
    {
        txtNoHu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each frame, mirrors isTai and isXiu into the animators and advances the choice game's flip
    /// and countdown. Then it runs one reveal method per card game, chosen by that game's auto
    /// flag.
    /// </summary>
    void Update()
    {
        if (TAI != null)
        {
            TAI.GetComponent<Animator>().SetBool("tai", isTai);
        }
        if (XIU != null)
        {
            XIU.GetComponent<Animator>().SetBool("xiu", isXiu);
        }

        //mini cao thap
        if (checkCardAnimMiniCaoThap)
        {
            timeCheckCardAnimMiniCaoThap += Time.deltaTime;
            // From 1 second until the settle step, this runs every frame and sets the face-up card
            // to lstCard[indexCardMiniCaoThap].
            if (timeCheckCardAnimMiniCaoThap >= 1)
            {
                imgCardDown.GetComponent<Animator>().Play("default");
                imgCardDown.SetActive(false);
                imgCardUp.SetActive(true);
                imgCardUp.GetComponent<Image>().sprite = lstCard[indexCardMiniCaoThap];
            }
            if (timeCheckCardAnimMiniCaoThap >= 1.6f)
            {
                Debug.Log("ct " + indexResultMiniCaoThap);

                // A result of 0 or 1 ends the game: 1 also shows txtNoHu for one second, delayTemp
                // restores the play button three seconds later, and the result goes back to -1.
                // Any other value keeps the game going with a fresh 60-second countdown and every
                // choice button enabled with sprite 0.
                if (indexResultMiniCaoThap == 0 || indexResultMiniCaoThap == 1)
                {
                    if (indexResultMiniCaoThap == 1)
                    {
                        txtNoHu.gameObject.SetActive(true);
                        Invoke("hideTxtNoHu", 1);
                        Debug.Log("no hu");
                    }

                    Invoke("delayTemp", 3);
                    imgCardDown.GetComponent<Animator>().Play("default");
                    indexResultMiniCaoThap = -1;
                    checkTimeCountDownCaoThap = false;
                }
                else
                {
                    checkTimeCountDownCaoThap = true;
                    timeCountDownCaoThap = 60;
                    for (int i = 0; i < btnChoiceCaoThap.Length; i++)
                    {
                        btnChoiceCaoThap[i].GetComponent<Image>().sprite = instance.sprBtnChoiceCaoThap[0];
                        btnChoiceCaoThap[i].GetComponent<Button>().enabled = true;
                    }
                }

                timeCheckCardAnimMiniCaoThap = 0;
                checkCardAnimMiniCaoThap = false;
                // The known-card strip and the markers are redrawn only at this point, so they
                // change after the flip and not when the reply arrives.
                displayScrollViewCardKnow(scrollViewCardKnow, countCardKnow);
                displayAt();

            }
        }

        if (checkTimeCountDownCaoThap)
        {
            if (txtTimeCountDownCaoThap != null)
            {
                txtTimeCountDownCaoThap.gameObject.SetActive(true);
                // At 59.4 seconds the text shows 00:59. Once the count drops below zero, ts stays
                // at the zero TimeSpan, so the text stops at 00:00.
                var ts = new System.TimeSpan();
                if (timeCountDownCaoThap >= 0)
                {
                    timeCountDownCaoThap -= Time.deltaTime;
                    ts = System.TimeSpan.FromSeconds(timeCountDownCaoThap);
                }

                txtTimeCountDownCaoThap.text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
            }
        }
        else
        {
            // While the countdown is off it is held at 60, and the text object is hidden.
            timeCountDownCaoThap = 60;
            txtTimeCountDownCaoThap.gameObject.SetActive(false);
        }

        //mini3Cay
        if (checkAutoRotateMini3Cay)
        {
            setResultMini3CayAuto();
        }
        else
        {
            setResultMini3Cay();
        }

        // mini poker
        if (checkAutoRotateMiniPoker)
        {
            setResultMiniPokerAuto();
        }
        else
        {
            setResultMiniPoker();
        }
    }

    /// <summary>
    /// Invoked three seconds after a finished game. It shows the play button and the face-down
    /// card, and enables every choice button again with sprite 0.
    /// </summary>
    public void delayTemp()
    {
        btnPlayCaoThap.SetActive(true);
        imgCardUp.SetActive(false);
        imgCardDown.SetActive(true);
        for (int i = 0; i < btnChoiceCaoThap.Length; i++)
        {
            btnChoiceCaoThap[i].GetComponent<Image>().sprite = instance.sprBtnChoiceCaoThap[0];
            btnChoiceCaoThap[i].GetComponent<Button>().enabled = true;
        }
    }


    /// <summary>
    /// Same card and button reset as the non-message branch of MINI_CAO_THAP_NEW_TURN, but it
    /// leaves the countdown flag unchanged.
    /// </summary>
    public void displayNewTurnMiniCaoThap()
    {
        imgCardUp.SetActive(false);
        imgCardDown.SetActive(true);
        imgCardDown.GetComponent<Animator>().Play("default");
        btnPlayCaoThap.SetActive(true);
    }

    void CountDownTimeNextTurn()
    {

    }

    /// <summary>
    /// Hides the bowl. checkState calls this when state 2 begins.
    /// </summary>
    void GetResult()
    {
        bowl.SetActive(false);
    }

    /// <summary>
    /// Groups digits using the current culture's separator, so 1234567 gives "1,234,567" where the
    /// separator is a comma, and 5 gives "5". Zero gets its own branch and shows "0".
    /// </summary>
    public string _toPrettyString(long number)
    {
        string s = string.Empty;
        if (number != 0)
        {
            s = string.Format("{0:#,0}", number);
        }

        else
        {
            s = "0";
        }

        return s.Trim();
    }

    /// <summary>
    /// Shortens amounts for the side totals. Values from 0 to 999 print as they are. Values from
    /// 1000 to 9999 print as the thousands digit, a comma and the last three digits. Everything
    /// else prints as whole thousands followed by K. For example, 750 gives 750, 4250 gives 4,250,
    /// and 1234567 gives 1,234K where the culture separator is a comma.
    /// </summary>
    public string convertNumber(long number)
    {
        string bigNumber = string.Empty;
        long thousands = 0;
        if (number < 1000 && number >= 0)
        {
            bigNumber += number;
        }
        else if (number < 10000 && number >= 1000)
        {
            string digits = number.ToString();

            // This comma is a literal, unlike the culture separator used by _toPrettyString.
            // number / 1000.0f cast to long gives the leading digit, so 4250 gives 4.
            bigNumber = (long)(number / 1000.0f) + "," + digits.Substring(1, digits.Length - 1);
            Debug.Log("convert" + bigNumber);
        }
        else
        {

            // Integer division drops the remainder, so 15999 becomes 15 and shows as 15K. Negative
            // amounts also land here, so -5000 gives -5K.
            thousands = number / 1000;
            bigNumber = _toPrettyString(thousands) + "K";
        }

        return bigNumber.Trim();
    }

    /// <summary>
    /// Applies the round state. State 0 shows the bowl, resets the result displays and, after a
    /// finished round, zeroes the player's deposits. State 1 hides the bet panel, shows the
    /// message, re-enables the bet buttons and turns the timer red. State 2 shows the next-turn
    /// panel and hides the bowl. Any other value changes nothing.
    /// </summary>
    public void checkState(int _state)
    {
        if (_state == 0)
        {
            // oldState is 1 only after a state 2, so a round's deposits are cleared once, on the
            // first state 0 after its result. Joining straight into state 0 keeps the amounts on
            // screen.
            if (oldState == 1)
            {
                txtDepositsTai.text = "0";
                txtDepositsXiu.text = "0";
                currentDepositsTai = 0;
                currentDepositsXiu = 0;
                oldState = 0;
            }

            if (bowl != null)
            {
                bowl.SetActive(true);
                resultOfDice.SetActive(false);
                isTai = false;
                isXiu = false;
                sumResult.SetActive(false);
                imgMess.SetActive(false);
                nextTurn.SetActive(false);
                txtTime.color = Color.white;

            }


        }
        else if (_state == 1)
        {
            idSet = -1;

            // Without panelSetMoney the rest of state 1 is skipped, including the timer color.
            if (panelSetMoney == null)
            {
                return;
            }

            panelSetMoney.SetActive(false);
            imgMess.SetActive(true);
            for (int i = 0; i < btnButton.Length; i++)
            {
                btnButton[i].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
                btnButton[i].GetComponent<Button>().enabled = true;

            }
            txtTime.color = Color.red;
        }
        else if (_state == 2)
        {
            idSet = -1;
            if (imgMess == null)
            {
                return;
            }

            imgMess.SetActive(false);
            nextTurn.SetActive(true);
            txtTimeNextTurn.text = "00:" + string.Format("{00:00.}", timeLeft);
            GetResult();
            // Marks the round as finished so the next state 0 clears the deposits.
            oldState = 1;
        }
    }

    /// <summary>
    /// Culture-sensitive equality through string.Compare. Two nulls count as equal, and null
    /// against a non-null string does not.
    /// </summary>
    public bool Compare(string s1, string s2)
    {
        return string.Compare(s1, s2) == 0;
    }

    /// <summary>
    /// Sets every child's local scale to one. It is used after dots were parented with SetParent,
    /// which keeps the world scale by default.
    /// </summary>
    public void ToBig(GameObject parent)
    {
        if (parent.transform.childCount == 0)
        {
            return;
        }
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            parent.transform.GetChild(i).localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Destroys every child. The objects leave the hierarchy at the end of the frame, so childCount
    /// does not change during the loop.
    /// </summary>
    public void ToDestroy(GameObject parent)
    {
        if (parent.transform.childCount == 0)
        {
            return;
        }

        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Destroy(parent.transform.GetChild(i).gameObject);
        }
    }


    /// <summary>
    /// Manual-mode reveal, called from Update each frame. Face i is set at 1 + 0.5 × i seconds, so
    /// the fifth card shows at 3 seconds together with any win text, and the reveal ends at 3.5
    /// seconds. Each step stays true on later frames, so its sprite is set again every frame until
    /// the end.
    /// </summary>
    public void setResultMiniPoker()
    {
        if (checkCardAnimMiniPoker)
        {
            timeCheckCardAnim += Time.deltaTime;
            if (timeCheckCardAnim >= 1)
            {
                allCardInGameMiniPoker[0].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[0].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[0]];
                allCardChildMiniPoker[0].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnim >= 1.5f)
            {
                allCardInGameMiniPoker[1].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[1].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[1]];
                allCardChildMiniPoker[1].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnim >= 2)
            {
                allCardInGameMiniPoker[2].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[2].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[2]];
                allCardChildMiniPoker[2].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnim >= 2.5f)
            {
                allCardInGameMiniPoker[3].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[3].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[3]];
                allCardChildMiniPoker[3].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnim >= 3f)
            {

                allCardInGameMiniPoker[4].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[4].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[4]];
                allCardChildMiniPoker[4].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                // A result of 0 shows no text. Other codes take their line from
                // displayTextCongratulationMiniPoker and show the winnings through convertNumber.
                if (indexResultMiniPoker != 0)
                {
                    txtCongratulationMiniPoker.gameObject.SetActive(true);
                    displayTextCongratulationMiniPoker(indexResultMiniPoker);
                    txtAddMoneyMiniPoker.gameObject.SetActive(true);
                    txtAddMoneyMiniPoker.text = "+ " + convertNumber(addMoneyMiniPoker);
                    Invoke("hideTxtCongratulationMiniPoker", 2.5f);
                    Invoke("hideTxtAddMoneyMinipoker", 2.5f);
                }
            }

            if (timeCheckCardAnim >= 3.5f)
            {
                checkCardAnimMiniPoker = false;
                timeCheckCardAnim = 0;
            }
        }
    }

    /// <summary>
    /// Same schedule as setResultMiniPoker, except the reveal ends at 5 seconds instead of 3.5 and
    /// then sends the next start request. That leaves a two-second pause after the fifth card
    /// before the next draw.
    /// </summary>
    public void setResultMiniPokerAuto()
    {
        if (checkCardAnimMiniPoker)
        {
            timeCheckCardAnim += Time.deltaTime;
            if (timeCheckCardAnim >= 1)
            {
                allCardInGameMiniPoker[0].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[0].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[0]];
                allCardChildMiniPoker[0].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnim >= 1.5f)
            {
                allCardInGameMiniPoker[1].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[1].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[1]];
                allCardChildMiniPoker[1].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnim >= 2)
            {
                allCardInGameMiniPoker[2].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[2].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[2]];
                allCardChildMiniPoker[2].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnim >= 2.5f)
            {
                allCardInGameMiniPoker[3].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[3].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[3]];
                allCardChildMiniPoker[3].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnim >= 3f)
            {

                allCardInGameMiniPoker[4].GetComponent<Animator>().Play("default");
                allCardChildMiniPoker[4].GetComponent<Image>().sprite = lstCard[lstResultIndexCard[4]];
                allCardChildMiniPoker[4].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                if (indexResultMiniPoker != 0)
                {
                    txtCongratulationMiniPoker.gameObject.SetActive(true);
                    displayTextCongratulationMiniPoker(indexResultMiniPoker);
                    txtAddMoneyMiniPoker.gameObject.SetActive(true);
                    txtAddMoneyMiniPoker.text = "+ " + convertNumber(addMoneyMiniPoker);
                    Invoke("hideTxtCongratulationMiniPoker", 2.5f);
                    Invoke("hideTxtAddMoneyMinipoker", 2.5f);
                }
            }

            if (timeCheckCardAnim >= 5f)
            {
                checkCardAnimMiniPoker = false;
                timeCheckCardAnim = 0;
                // timeCheckCardAnim is back at 0 when the request goes out, so the next reveal is
                // timed from zero once its start reply sets the flag.
                eventToServerMiniPoker();
            }
        }
    }

    public void eventToServerMiniPoker()
    {
        StartMiniPoker(roomIDMiniPoker, roomTypeMiniPoker);
    }

    public void eventToServerMini3Cay()
    {
        StartMini3Cay(roomIDMini3Cay, roomTypeMini3Cay);
    }

    /// <summary>
    /// Codes 1 to 9 each set a label. Any other code, 0 included, leaves the previous text.
    /// </summary>
    public void displayTextCongratulationMiniPoker(int id)
    {
        switch (id)
        {
            case 1:
                txtCongratulationMiniPoker.text = "Nổ hũ!!!";
                break;
            case 2:
                txtCongratulationMiniPoker.text = "Thùng phá sảnh!";
                break;

            case 3:
                txtCongratulationMiniPoker.text = "Tứ quý!";
                break;

            case 4:
                txtCongratulationMiniPoker.text = "Cù lũ!";
                break;

            case 5:
                txtCongratulationMiniPoker.text = "Thùng!";
                break;

            case 6:
                txtCongratulationMiniPoker.text = "Sảnh!";
                break;

            case 7:
                txtCongratulationMiniPoker.text = "Sâm!";
                break;

            case 8:
                txtCongratulationMiniPoker.text = "Hai đôi!";
                break;

            case 9:
                txtCongratulationMiniPoker.text = "Đôi J+";
                break;

            default: break;
        }
    }

    /// <summary>
    /// Codes 1 to 8 each set a label. Any other code leaves the previous text.
    /// </summary>
    public void displayTextCongratulationMini3Cay(int id)
    {
        switch (id)
        {
            case 1:
                txtCongratulationMini3Cay.text = "3 quân át";
                break;
            case 2:
                txtCongratulationMini3Cay.text = "3 lá cùng chất liên tiếp";
                break;

            case 3:
                txtCongratulationMini3Cay.text = "Sáp";
                break;

            case 4:
                txtCongratulationMini3Cay.text = "10 át cụ";
                break;

            case 5:
                txtCongratulationMini3Cay.text = "10 điểm";
                break;

            case 6:
                txtCongratulationMini3Cay.text = "8-9 điểm";
                break;

            case 7:
                txtCongratulationMini3Cay.text = "6-7 điểm";
                break;

            case 8:
                txtCongratulationMini3Cay.text = "Xịt rồi bạn ơi";
                break;

        }
    }

    /// <summary>
    /// Three-card reveal: the faces appear at 1, 1.5 and 2 seconds, the win text comes with the
    /// third card, and the reveal ends at 2.5 seconds.
    /// </summary>
    public void setResultMini3Cay()
    {
        if (checkCardAnimMini3Cay)
        {
            timeCheckCardAnimMini3Cay += Time.deltaTime;
            if (timeCheckCardAnimMini3Cay >= 1)
            {
                allCardInGameMini3Cay[0].GetComponent<Animator>().Play("default");
                allCardChildMini3Cay[0].GetComponent<Image>().sprite = lstCard[lstResultIndexCardMini3Cay[0]];
                allCardChildMini3Cay[0].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnimMini3Cay >= 1.5f)
            {
                allCardInGameMini3Cay[1].GetComponent<Animator>().Play("default");
                allCardChildMini3Cay[1].GetComponent<Image>().sprite = lstCard[lstResultIndexCardMini3Cay[1]];
                allCardChildMini3Cay[1].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnimMini3Cay >= 2)
            {
                allCardInGameMini3Cay[2].GetComponent<Animator>().Play("default");
                allCardChildMini3Cay[2].GetComponent<Image>().sprite = lstCard[lstResultIndexCardMini3Cay[2]];
                allCardChildMini3Cay[2].GetComponent<Image>().color = new Color32(255, 255, 255, 255);


                if (indexResultMini3Cay != 0)
                {
                    txtCongratulationMini3Cay.gameObject.SetActive(true);
                    displayTextCongratulationMini3Cay(indexResultMini3Cay);
                    txtAddMoneyMini3Cay.gameObject.SetActive(true);
                    txtAddMoneyMini3Cay.text = "+ " + convertNumber(addMoneyMini3Cay);
                    Invoke("hideTxtCongratulationMini3Cay", 2.5f);
                    Invoke("hideTxtAddMoneyMini3Cay", 2.5f);
                }
            }

            if (timeCheckCardAnimMini3Cay >= 2.5f)
            {
                checkCardAnimMini3Cay = false;
                timeCheckCardAnimMini3Cay = 0;
            }
        }
    }

    /// <summary>
    /// Same schedule as setResultMini3Cay, then at 2.5 seconds it requests the next draw through
    /// eventToServerMini3Cay, half a second after the last card.
    /// </summary>
    public void setResultMini3CayAuto()
    {
        if (checkCardAnimMini3Cay)
        {
            timeCheckCardAnimMini3Cay += Time.deltaTime;
            if (timeCheckCardAnimMini3Cay >= 1)
            {
                allCardInGameMini3Cay[0].GetComponent<Animator>().Play("default");
                allCardChildMini3Cay[0].GetComponent<Image>().sprite = lstCard[lstResultIndexCardMini3Cay[0]];
                allCardChildMini3Cay[0].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnimMini3Cay >= 1.5f)
            {
                allCardInGameMini3Cay[1].GetComponent<Animator>().Play("default");
                allCardChildMini3Cay[1].GetComponent<Image>().sprite = lstCard[lstResultIndexCardMini3Cay[1]];
                allCardChildMini3Cay[1].GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
            if (timeCheckCardAnimMini3Cay >= 2)
            {
                allCardInGameMini3Cay[2].GetComponent<Animator>().Play("default");
                allCardChildMini3Cay[2].GetComponent<Image>().sprite = lstCard[lstResultIndexCardMini3Cay[2]];
                allCardChildMini3Cay[2].GetComponent<Image>().color = new Color32(255, 255, 255, 255);


                if (indexResultMini3Cay != 0)
                {
                    txtCongratulationMini3Cay.gameObject.SetActive(true);
                    displayTextCongratulationMini3Cay(indexResultMini3Cay);
                    txtAddMoneyMini3Cay.gameObject.SetActive(true);
                    txtAddMoneyMini3Cay.text = "+ " + convertNumber(addMoneyMini3Cay);
                    Invoke("hideTxtCongratulationMini3Cay", 2.5f);
                    Invoke("hideTxtAddMoneyMini3Cay", 2.5f);
                }
            }

            if (timeCheckCardAnimMini3Cay >= 2.5f)
            {
                checkCardAnimMini3Cay = false;
                timeCheckCardAnimMini3Cay = 0;
                eventToServerMini3Cay();
            }
        }

    }

    /// <summary>
    /// Shows one image per known card, taking sprites from lstCard by the indices in
    /// lstResultCardKnow. Images left over from a longer strip are destroyed.
    /// </summary>
    public void displayScrollViewCardKnow(GameObject scroll, int count)
    {
        if (scroll == null)
        {
            return;
        }

        if (count == 0)
        {
            if (scroll.transform.childCount != 0)
            {
                for (int i = 0; i < scroll.transform.childCount; i++)
                {
                    Destroy(scroll.transform.GetChild(i).gameObject);
                }
            }
        }
        else
        {
            if (scroll.transform.childCount != count)
            {
                // With 2 cards and 5 images, missing is -3 and nothing is added. The next loop
                // then destroys images 2 to 4.
                var missing = count - scroll.transform.childCount;
                for (int i = 0; i < missing; i++)
                {
                    GameObject go = Instantiate(prefabCardKnow);
                    go.transform.SetParent(scroll.transform);
                    go.transform.localScale = Vector3.one;
                }
                for (int i = count; i < scroll.transform.childCount; i++)
                {
                    Destroy(scroll.transform.GetChild(i).gameObject);
                }
            }

            if (scroll != null)
            {
                for (int i = 0; i < count; i++)
                {
                    scroll.transform.GetChild(i).GetComponent<Image>().sprite = lstCard[lstResultCardKnow[i]];
                }
            }

            // The scrollbar is child 1 of the scroll object's grandparent. Setting it to 1 moves
            // it to the far end of its 0 to 1 range after each redraw.
            scroll.transform.parent.parent.transform.GetChild(1).GetComponent<Scrollbar>().value = 1;
        }
    }

    /// <summary>
    /// Shows the first countAt markers and hides the rest. Values outside 0 to 3 leave all three
    /// markers as they were.
    /// </summary>
    public void displayAt()
    {
        switch (countAt)
        {
            case 0:
                BaAt[0].transform.GetChild(0).gameObject.SetActive(false);
                BaAt[1].transform.GetChild(0).gameObject.SetActive(false);
                BaAt[2].transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 1:
                BaAt[0].transform.GetChild(0).gameObject.SetActive(true);
                BaAt[1].transform.GetChild(0).gameObject.SetActive(false);
                BaAt[2].transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 2:
                BaAt[0].transform.GetChild(0).gameObject.SetActive(true);
                BaAt[1].transform.GetChild(0).gameObject.SetActive(true);
                BaAt[2].transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 3:
                BaAt[0].transform.GetChild(0).gameObject.SetActive(true);
                BaAt[1].transform.GetChild(0).gameObject.SetActive(true);
                BaAt[2].transform.GetChild(0).gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

}
