/*
 * Plays the Tai Xiu minigame against a running server and checks what the screen shows against the
 * socket traffic the client logged. Each test either enters the game or loads scene 1 on its own.
 * It then sends text commands through Run, waits with Until and Frames, and compares UI objects
 * found by name with payloads read from Log. Packets and Packet treat each Log line as a JSON
 * array of event name and payload, so expected dice, histories and tops come from the same data
 * the client received. The updates counter is shared by the tests that register a
 * tai_xiu_update_notify listener, and they reset it before each window they measure. Round tests
 * rely on indexState moving through 0, 1 and 2, so NewRound waits for a fresh state 0 before
 * betting.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using BestHTTP.SocketIO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in the game collection do not run in parallel with each other, because they all use
    /// the same static scene lookups and the same ServerFixture.
    /// </summary>
    [Collection("game")]
    public class TaiXiuTests : GameTest
    {
        public TaiXiuTests(ServerFixture server) : base(server)
        {
        }

        /// <summary>
        /// Counts tai_xiu_update_notify events seen by the listeners registered in the tests; it is
        /// zeroed just before each measured interval.
        /// </summary>
        int updates;

        /// <summary>
        /// The prefix includes the closing quote and comma, so only the exact event name matches,
        /// and an event whose name merely starts with ev is not counted.
        /// </summary>
        int Packets(string ev) => Log.Split('\n').Count(l => l.StartsWith("[\"" + ev + "\","));

        /// <summary>
        /// Returns element [1], the payload of the newest matching line; Last throws if no such
        /// line has been logged yet.
        /// </summary>
        JsonElement Packet(string ev) => JsonDocument.Parse(Log.Split('\n').Last(l => l.StartsWith("[\"" + ev + "\","))).RootElement[1];

        static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

        /// <summary>
        /// Lists the sprite names of the result cells in panelScroll's nested content, from left to
        /// right.
        /// </summary>
        static string[] Strip() => Children(Find<Transform>("panelScroll").GetChild(0).GetChild(0)).Select(t => t.GetComponent<Image>().sprite.name).ToArray();

        /// <summary>
        /// History arrives newest first; the strip keeps the newest 18 and shows the oldest on the
        /// left. With 19 entries the last one is dropped, and entry 0 becomes the rightmost cell; a
        /// value of 1 maps to tai and any other value to xiu.
        /// </summary>
        static string[] StripOf(JsonElement history) => history.EnumerateArray().Take(18).Reverse().Select(r => r.GetInt32() == 1 ? "tai" : "xiu").ToArray();

        /// <summary>
        /// Only active rows count, so pooled rows that are hidden do not appear; each row becomes
        /// the texts of its children in order.
        /// </summary>
        static string[][] Rows(string list) => Children(Find<Transform>(list).GetChild(0).GetChild(0).GetChild(0)).Where(r => r.gameObject.activeSelf)
            .Select(r => Children(r).Select(c => c.GetComponent<Text>().text).ToArray()).ToArray();

        static int[] Dice(JsonElement r) => new[] { "dice1", "dice2", "dice3" }.Select(k => r.GetProperty(k).GetInt32()).ToArray();

        /// <summary>
        /// Reads the label on the bet button of the given side (0 tai, 1 xiu), which shows either
        /// the pending stake or the idle caption.
        /// </summary>
        static string Stake(int side) => Game.btnButton[side].transform.GetChild(0).GetComponent<Text>().text;

        static void NewRound()
        {
            // Waiting for state 2 first means the next state 0 is the start of a whole betting
            // window, not the tail of one already running.
            Until(() => Game.indexState == 2);
            Until(() => Game.indexState == 0);
        }

        // Scene 1 without a login: the server ignores the join, so no round updates move the state.
        static void LoadGame()
        {
            PlayerPrefs.SetString("diamond", "0");
            PlayerPrefs.SetString("gold", "0");
            SceneManager.LoadScene(1);
            // Both conditions are needed: the singleton must be set and its object active before
            // commands can reach it.
            Until(() => GameManager.instance != null && Active("GameManager"));
            Frames(2);
        }

        [Fact]
        public void Room_JoinAndUpdatesThroughTheStates()
        {
            EnterGame();
            // The listener only counts events; its effect is read later, through updates.
            Managers.instance.ClientListenEventFromServer("tai_xiu_update_notify", (s, p, a) => updates++);
            Assert.Equal("#" + Packet("tai_xiu_join_or_create_room").GetProperty("sectionId"), Text("sectionId"));

            Until(() => Game.indexState == 1);
            Assert.Equal(Color.red, Find<Text>("txtTime").color);
            Until(() => Game.indexState == 2);
            Assert.True(Active("nextTurn"));
            Until(() => Game.indexState == 0);
            Assert.False(Active("nextTurn"));
            var timer = Text("txtTime");
            // Just after state 0 begins, the timer reads 00:00 to 00:03.
            Assert.Matches("^00:0[0-3]$", timer);
            updates = 0;
            // Once the counter is cleared, a change in the timer text shows that update events
            // arrived in that time.
            Until(() => Text("txtTime") != timer);
            Assert.True(updates > 0);

            Run("GameManager checkInRoom");
            // checkInRoom sends a second join, and the strip is then rebuilt from that join's
            // resultHistorys.
            Until(() => Packets("tai_xiu_join_or_create_room") == 2);
            var join = Packet("tai_xiu_join_or_create_room");
            Assert.NotEmpty(Strip());
            Assert.Equal(StripOf(join.GetProperty("resultHistorys")), Strip());
            Assert.Equal("0", Text("txtDepositsTai"));
        }

        [Fact]
        public void Result_DiceFacesTotalSideAndStrip()
        {
            EnterGame();
            Until(() => Active("animationDice"));
            Assert.Equal("taixiuClub", Find<Animator>("animationDice").state);
            // When the dice animation shows, the result payload has already been logged, so its
            // dice are the ones this round will display.
            var result = Packet("tai_xiu_result_notify");
            var dice = Dice(result);

            Until(() => Active("resultOfDice"));
            Frames(2);
            Assert.False(Active("animationDice"));
            // Image dice0..dice2 must carry sprites named after the faces in payload order; for
            // example, dice 3, 5, 1 give dice3, dice5, dice1.
            Assert.Equal(dice.Select(d => "dice" + d), Enumerable.Range(0, 3).Select(i => Find<Image>("dice" + i).sprite.name));
            Assert.Equal(dice.Sum().ToString(), Text("txtResult"));
            // The split is at 10: a total of 11 (3+4+4) sets the tai flag, and 10 (3+3+4) sets the
            // xiu flag.
            Assert.Equal(dice.Sum() > 10, Find<Animator>("TAI").GetBool("tai"));
            Assert.Equal(dice.Sum() <= 10, Find<Animator>("XIU").GetBool("xiu"));
            Assert.True(Active("nextTurn"));
            Assert.Equal(StripOf(result.GetProperty("resultHistorys")), Strip());

            Until(() => Game.indexState == 0);
            Frames(1);
            Assert.False(Active("resultOfDice") || Active("sumResult"));
            Assert.False(Find<Animator>("TAI").GetBool("tai") || Find<Animator>("XIU").GetBool("xiu"));
        }

        [Fact]
        public void Bet_ChipsDigitsRefusalCancelAndClosedState()
        {
            EnterGame();
            NewRound();
            // Chip clicks add up: two 1000 chips give 2,000, shown with a leading space while the
            // stake is pending.
            Run("DoProgress clickOrderButton 0", "DoProgress ClickNumber 1000", "DoProgress ClickNumber 1000");
            Assert.True(Active("panelSetMoney"));
            Assert.False(Game.btnButton[0].enabled);
            Assert.Equal(" 2,000", Stake(0));
            // Sending the bet logs one tai_xiu_put, closes the panel and puts the idle caption
            // back on the button.
            Run("DoProgress SetDoor");
            Until(() => Packets("tai_xiu_put") == 1);
            Assert.False(Active("panelSetMoney"));
            Assert.Equal("Đặt", Stake(0));
            Assert.Equal("2,000", Text("txtDepositsTai"));
            Assert.Equal("2,000", Text("txtSumTai"));

            Run("DoProgress clickOrderButton 1", "DoProgress otherNumber");
            Assert.True(Active("otherNumber"));
            Assert.False(Active("objSetMoney"));
            // Typed digits 5, 0, 7, then one backspace and 0, give 500.
            Run("DoProgress ProgressOneNumber 5", "DoProgress ProgressOneNumber 0", "DoProgress ProgressOneNumber 7",
                "DoProgress ReturnLastNumber", "DoProgress ProgressOneNumber 0");
            Assert.Equal(" 500", Stake(1));
            Run("DoProgress SetDoor");
            Until(() => Packets("tai_xiu_put") == 2);
            Assert.Equal("500", Text("txtDepositsXiu"));
            // 997,500 is 2,500 below 1,000,000, matching the 2,000 and 500 stakes.
            Until(() => Text("txtGold") == "997,500");

            // A stake of 5,000,000 is still sent as a third put, and the server answers with the
            // refusal text shown in txtMessTaiXiu.
            Run("DoProgress clickOrderButton 0", "DoProgress doProgress 5000000", "DoProgress SetDoor");
            Until(() => Packets("tai_xiu_put") == 3);
            Assert.Equal("Bạn không đủ tiền để đặt cược", Text("txtMessTaiXiu"));

            // OrderQuickly switches back from typed digits to chips, and _destroy drops the
            // pending stake and re-enables both buttons.
            Run("DoProgress OrderQuickly", "DoProgress clickOrderButton 1");
            Assert.True(Active("objSetMoney"));
            Assert.False(Active("otherNumber"));
            Run("DoProgress ClickNumber 100", "DoProgress _destroy");
            Assert.False(Active("panelSetMoney"));
            Assert.Equal(new[] { "Đặt", "Đặt" }, new[] { Stake(0), Stake(1) });
            Assert.True(Game.btnButton[0].enabled && Game.btnButton[1].enabled);

            // In state 1 a bet closes the panel but sends nothing, so the put count stays at 3 and
            // the tai deposit stays at 2,000.
            Until(() => Game.indexState == 1);
            Run("DoProgress clickOrderButton 0", "DoProgress ClickNumber 1000", "DoProgress SetDoor");
            Assert.False(Active("panelSetMoney"));
            Until(() => Game.indexState == 2);
            Assert.Equal(3, Packets("tai_xiu_put"));
            Assert.Equal("2,000", Text("txtDepositsTai"));
        }

        [Fact]
        public void ConvertMoney_SwitchesRoomType()
        {
            EnterGame();
            Run("DoProgress convertMoney");
            // Each convertMoney call switches room type: the first goes to 1, with the gold sprite
            // and section ids starting #5; the second goes back to 0, with diamond and #1.
            Until(() => Log.Contains("[\"tai_xiu_switch_room\",{\"status\":0,\"roomType\":1}]"));
            Assert.Equal("gold", Find<Image>("btnConvert").sprite.name);
            Until(() => Text("sectionId").StartsWith("#5"));

            Run("DoProgress convertMoney");
            Until(() => Log.Contains("[\"tai_xiu_switch_room\",{\"status\":0,\"roomType\":0}]"));
            Assert.Equal("diamond", Find<Image>("btnConvert").sprite.name);
            Until(() => Text("sectionId").StartsWith("#1"));
        }

        [Fact]
        public void Panels_HideCloseMenuDragAndCircle()
        {
            EnterGame();
            Managers.instance.ClientListenEventFromServer("tai_xiu_update_notify", (s, p, a) => updates++);
            var panel = Find<RectTransform>("allGamePlayTaiXiu");

            // Hiding moves the panel up to y 800 and leaves the room, after which no update events
            // arrive for 1.5 s; showing it again moves it to -39 and updates resume.
            Run("DoProgress hideGamePlayTaiXiu");
            Assert.Equal(800, panel.anchoredPosition.y);
            Until(() => Packets("tai_xiu_leave_room") == 1);
            updates = 0;
            var clock = Stopwatch.StartNew();
            Until(() => clock.ElapsedMilliseconds > 1500);
            Assert.Equal(0, updates);
            Run("DoProgress hideGamePlayTaiXiu");
            Assert.Equal(-39, panel.anchoredPosition.y);
            Until(() => updates > 0);

            // closeButton behaves like hiding: it moves the panel to 800 and sends a second leave.
            Run("DoProgress closeButton");
            Assert.Equal(800, panel.anchoredPosition.y);
            Until(() => Packets("tai_xiu_leave_room") == 2);
            Run("DoProgress hideGamePlayTaiXiu");
            Assert.Equal(-39, panel.anchoredPosition.y);

            Run("DoProgress displayAllMiniGame");
            Assert.True(Active("allMiniGame"));
            // A pointer-down on circlemini keeps the menu open, while a pointer-down on the game
            // panel closes it.
            Run("circlemini OnPointerDown");
            Assert.True(Active("allMiniGame"));
            Run("allGamePlayTaiXiu OnPointerDown");
            Assert.False(Active("allMiniGame"));

            // The button is disabled while dragging, and on release it snaps to x 59 and keeps y
            // 300.
            Run("mouse 10 10", "btnMinigame BeginDrag", "mouse 210 310", "btnMinigame OnDrag");
            Assert.False(Find<Button>("btnMinigame").enabled);
            Run("btnMinigame EndDrag");
            Assert.Equal(new Vector3(59, 300), Find<Transform>("btnMinigame").position);
            Assert.True(Find<Button>("btnMinigame").enabled);
            var start = panel.position;
            // The panel follows the mouse delta, (600-500, 350-400) = (100, -50), and the minigame
            // button is disabled until the drag ends.
            Run("mouse 500 400", "allGamePlayTaiXiu BeginDrag", "mouse 600 350", "allGamePlayTaiXiu OnDrag");
            Assert.False(Find<Button>("btnMinigame").enabled);
            Run("allGamePlayTaiXiu EndDrag");
            Assert.Equal(start + new Vector3(100, -50), panel.position);
            Assert.True(Find<Button>("btnMinigame").enabled);

            var circle = Find<Transform>("circlemini");
            Run("circlemini BeginDrag", "circlemini EndDrag");
            Frames(60);
            var stopped = circle.position;
            // A distance of 1000 from the origin, together with a distance to the target of
            // exactly |target| - 1000, places the circle on the segment from the origin to
            // CircleTarget, 1000 units along it.
            Assert.Equal(1000, Vector3.Distance(new Vector3(), stopped), 0);
            Assert.Equal(Scenes.CircleTarget.magnitude - 1000, Vector3.Distance(stopped, Scenes.CircleTarget), 0);
            Frames(20);
            // Twenty more frames leave it in the same place, so the motion has stopped rather than
            // slowed.
            Assert.Equal(stopped, circle.position);
        }

        [Fact]
        public void Histories_PlayHistoryAndTop()
        {
            var name = EnterGame();
            NewRound();
            var results = Packets("tai_xiu_result_notify");
            Run("DoProgress clickOrderButton 0", "DoProgress ClickNumber 1000", "DoProgress SetDoor",
                "DoProgress clickOrderButton 1", "DoProgress ClickNumber 1000", "DoProgress SetDoor");
            Until(() => Packets("tai_xiu_put") == 2);
            Until(() => Packets("tai_xiu_result_notify") > results);
            var round = Packet("tai_xiu_result_notify");
            // This matches the tai cut used in the result test: a total of 11 or more is Tài.
            var won = Dice(round).Sum() >= 11 ? "Tài" : "Xỉu";

            Run("DoProgress displayResultHistory");
            Until(() => Packets("tai_xiu_play_history") == 1);
            var section = round.GetProperty("sectionId").ToString();
            // Column 1 is left out of the comparison. Rows are expected Xỉu then Tài, each with a
            // 1,000 stake; the winning side pays 2,000 and the other pays 0.
            Assert.Equal(new[] { "Xỉu", "Tài" }.Select(side => new[] { section, side, won, "1,000", side == won ? "2,000" : "0" }).ToArray(),
                Rows("scrollResultHistory").Select(r => r.Where((c, j) => j != 1).ToArray()).ToArray());
            Run("DoProgress closeResultHistory");
            Assert.False(Active("scrollResultHistory"));

            Run("DoProgress displayScrollSortPlayer");
            Until(() => Packets("tai_xiu_top") == 1);
            var tops = Packet("tai_xiu_top").GetProperty("taiXiuTops").EnumerateArray()
                .Select(t => new[] { t[0].ToString(), t[1].GetString(), t[2].ToString() }).ToArray();
            // Commas are removed from the third column so it compares with the raw number in the
            // payload.
            var shown = Rows("scrollSortPlayer")
                .Select(r => new[] { r[0], r[1], r[2].Replace(",", "") }).ToArray();
            Assert.Equal(tops, shown);
            Assert.Contains(shown, r => r[1] == name && r[2] == "2000");
            Run("DoProgress closeSortPlayer");
            Assert.False(Active("scrollSortPlayer"));
        }

        [Fact]
        public void CheckState_ClosesShowsResultAndClearsOwnBetsOnce()
        {
            // The scene is loaded without a login, so only the checkState calls made here change
            // the state.
            LoadGame();
            // Entering state 1 with a stake open closes the panel, re-enables the button, restores
            // the caption and turns the timer red.
            Run("DoProgress clickOrderButton 0", "GameManager checkState 1");
            Assert.True(Game.btnButton[0].enabled);
            Assert.False(Active("panelSetMoney"));
            Assert.True(Active("imgMess"));
            Assert.Equal("Đặt", Stake(0));
            Assert.Equal(Color.red, Find<Text>("txtTime").color);

            Run("GameManager checkState 2");
            Assert.True(Active("nextTurn"));
            Assert.False(Active("bowl") || Active("imgMess"));
            Assert.Equal("00:00", Text("txtTimeNextTurn"));

            Find<Text>("txtDepositsTai").text = "5,000";
            // The first switch into state 0 clears the planted 5,000 deposit; a second checkState
            // 0 leaves it alone, so the clear happens only on the transition.
            Run("GameManager checkState 0");
            Assert.True(Active("bowl"));
            Assert.False(Active("nextTurn") || Active("imgMess") || Active("resultOfDice") || Active("sumResult"));
            Assert.Equal(Color.white, Find<Text>("txtTime").color);
            Assert.Equal("0", Text("txtDepositsTai"));
            Find<Text>("txtDepositsTai").text = "5,000";
            Run("GameManager checkState 0");
            Assert.Equal("5,000", Text("txtDepositsTai"));
        }

        [Theory]
        [InlineData("TAI_XIU_JOIN_OR_CREATE_ROOM", 19)]
        [InlineData("TAI_XIU_RESULT_NOTIFY", 18)]
        [InlineData("TAI_XIU_RESULT_NOTIFY", 19)]
        public void Strip_KeepsTheNewest18OldestFirst(string handler, int count)
        {
            LoadGame();
            // Values alternate with i % 3 (1, 2, 2, 1, ...), so a strip that is reversed or
            // shifted by one does not match.
            var history = "[" + string.Join(",", Enumerable.Range(0, count).Select(i => i % 3 == 0 ? 1 : 2)) + "]";
            var json = "[\"e\",{\"state\":0,\"dice1\":1,\"dice2\":2,\"dice3\":3,\"resultHistorys\":" + history + "}]";
            // Packet has no public constructor taking an event name and raw JSON, so reflection
            // builds one for the handler.
            var packet = (Packet)System.Activator.CreateInstance(typeof(Packet), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { "e", json }, null);
            typeof(GameManager).GetMethod(handler).Invoke(Game, new object[] { null, packet, new object[0] });
            Assert.Equal(StripOf(JsonDocument.Parse(history).RootElement), Strip());
        }

        [Theory]
        [InlineData("convertNumber", 999, "999")]
        [InlineData("convertNumber", 1000, "1,000")]
        [InlineData("convertNumber", 9999, "9,999")]
        [InlineData("convertNumber", 10000, "10K")]
        [InlineData("convertNumber", 1500999, "1,500K")]
        [InlineData("_toPrettyString", 0, "0")]
        [InlineData("_toPrettyString", 1234567, "1,234,567")]
        public void NumberFormats(string method, long number, string shown)
        {
            LoadGame();
            // convertNumber groups with commas up to 9,999 and switches to K at 10,000,
            // truncating: 1,500,999 shows as 1,500K.
            Assert.Equal(shown, typeof(GameManager).GetMethod(method).Invoke(Game, new object[] { number }));
        }

        [Theory]
        [InlineData(0, "ProgressOneNumber 1*11", " 1,111,111,111")]
        [InlineData(1, "ClickNumber 100000000*11", " 1,000,000,000")]
        [InlineData(0, "ProgressOneNumber 1;ProgressOneNumber 2;ProgressOneNumber 5;ReturnLastNumber", "12")]
        [InlineData(1, "ProgressOneNumber 4;ReturnLastNumber*2", "0")]
        [InlineData(1, "GameManager checkState 2;ProgressOneNumber 5", "0")]
        public void StakeEntry_KeepsItsLimits(int side, string steps, string shown)
        {
            LoadGame();
            Run("DoProgress clickOrderButton " + side);
            // Steps are split on ';', and '*n' repeats a step n times; steps starting with Game
            // are sent as they are, and the rest go to DoProgress.
            foreach (var step in steps.Split(';').Select(x => x.Split('*')))
                Run(Enumerable.Repeat(step[0].StartsWith("Game") ? step[0] : "DoProgress " + step[0], step.Length > 1 ? int.Parse(step[1]) : 1).ToArray());
            // The typed and chip stakes top out at 1,111,111,111 and 1,000,000,000. A backspace
            // removes the last digit, and once state 2 has been entered, typed digits leave the
            // stake at 0.
            Assert.Equal(shown, Stake(side));
        }

        [Theory]
        [InlineData(634, 200, 59, 200)]
        [InlineData(635, 200, 1211, 200)]
        [InlineData(3, 3, 59, 0)]
        public void EndDrag_SnapsToTheNearerSide(int x, int y, int snapX, int snapY)
        {
            LoadGame();
            Run("mouse 0 0", "btnMinigame BeginDrag", "mouse " + x + " " + y, "btnMinigame OnDrag", "btnMinigame EndDrag");
            // Between x 634 and 635 the side changes from 59 to 1211. y is kept as it is, except
            // the (3, 3) case, which ends at y 0.
            Assert.Equal(new Vector3(snapX, snapY), Find<Transform>("btnMinigame").position);
        }
    }
}
