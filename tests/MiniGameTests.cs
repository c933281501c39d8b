// The three mini games against the server stand-in, then their rules. Cards are random: screens are held to the logged answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BestHTTP.SocketIO;
using Host;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests;

[Collection("game")]
public class MiniGameTests : GameTest
{
    public MiniGameTests(ServerFixture server) : base(server)
    {
    }

    /// <summary>
    /// Indexed by the server's result code; slot 0 is null because code 0 shows neither win text
    /// nor amount (ResultCode_ShowsItsWinTextAndAmount checks codes 0 to 9 against it).
    /// </summary>
    static readonly string[] PokerWin = { null, "Nổ hũ!!!", "Thùng phá sảnh!", "Tứ quý!", "Cù lũ!", "Thùng!", "Sảnh!", "Sâm!", "Hai đôi!", "Đôi J+" };
    /// <summary>
    /// Same scheme for the nine 3 Cay codes 0 to 8, where code 0 also hides the win text and
    /// amount.
    /// </summary>
    static readonly string[] BaCayWin = { null, "3 quân át", "3 lá cùng chất liên tiếp", "Sáp", "10 át cụ", "10 điểm", "8-9 điểm", "6-7 điểm", "Xịt rồi bạn ơi" };

    // GameManager.Start joins all three mini games; Cao Thap's fund comes last.
    void Enter()
    {
        EnterGame();
        Until(() => Packets("mini_cao_thap_update_section") > 0);
    }

    /// <summary>
    /// Multiline makes ^ match at every line start, and the comma after the closing quote stops a
    /// prefix from matching: a line starting ["mini_poker_start", counts for "mini_poker_start" but
    /// not for "mini_poker". The event name goes into the pattern unescaped, so it must contain no
    /// regex metacharacters.
    /// </summary>
    int Packets(string ev) => Regex.Matches(Log, "^\\[\"" + ev + "\",", RegexOptions.Multiline).Count;

    /// <summary>
    /// Parses the whole newest matching line as a JSON array and returns element 1, the payload;
    /// with no matching line, Last throws.
    /// </summary>
    JSONNode Last(string ev) => JSON.Parse(Log.Split('\n').Last(l => l.StartsWith("[\"" + ev + "\",")))[1];

    /// <summary>
    /// Sends requests and returns the payload of the first new ev packet. The count is taken before
    /// the requests go out; taken after, an answer that had already arrived would be missed, and
    /// the wait would hang.
    /// </summary>
    JSONNode Answer(string ev, params string[] methods)
    {
        var before = Packets(ev);
        Do(methods);
        Until(() => Packets(ev) > before);
        return Last(ev);
    }

    // Its answer comes after those to every earlier request.
    void Barrier() => Answer("tai_xiu_play_history", "displayResultHistory");

    /// <summary>
    /// Prefixes each method name with "DoProgress " so Run calls it on that component, e.g.
    /// "JoinRoomMiniPoker 2".
    /// </summary>
    static void Do(params string[] methods) => Run(methods.Select(m => "DoProgress " + m).ToArray());

    static void Wait(float seconds)
    {
        // Ends a millisecond early so float rounding in the sum cannot push completion one frame
        // past the intended time, e.g. Wait(1.02f) at Time.time 3.0 ends once Time.time reaches
        // 4.019.
        var end = Time.time + seconds - 0.001f;
        Until(() => Time.time >= end);
    }

    // Hands the client's listeners a packet as its socket does.
    static void Receive(string ev, string payload)
    {
        const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        // Builds a Packet through its non-public instance constructor from the event name and the
        // full array text; payload is spliced in raw, so it must already be valid JSON. Dispatch
        // then runs the registered listeners as if the packet came from the socket, with no
        // request sent.
        var packet = Activator.CreateInstance(typeof(Packet), hidden, null, new object[] { ev, "[\"" + ev + "\"," + payload + "]" }, null);
        typeof(Socket).GetMethod("Dispatch", hidden).Invoke(Managers.instance.manager.Socket, new[] { packet });
    }

    /// <summary>
    /// Formats with grouping, e.g. 10000 becomes "10,000" under a culture that uses commas, as the
    /// screen does.
    /// </summary>
    static string Pretty(JSONNode n) => n.AsLong.ToString("#,0");
    static string State(GameObject g) => g.GetComponent<Animator>().state;
    static string Sprite(GameObject g) => g.GetComponent<Image>().sprite?.name;
    /// <summary>
    /// Turns a JSON list of card numbers into sprite names in order, e.g. [0,13,26] gives card0,
    /// card13, card26.
    /// </summary>
    static IEnumerable<string> Cards(JSONNode list) => Enumerable.Range(0, list.Count).Select(i => "card" + list[i].AsInt);
    /// <summary>
    /// A button counts as lit when its first child is active.
    /// </summary>
    static bool Lit(GameObject g) => g.transform.GetChild(0).gameObject.activeSelf;
    static bool Enabled(GameObject g) => g.GetComponent<Button>().enabled;
    static IEnumerable<string> Known()
    {
        var strip = Game.scrollViewCardKnow.transform;
        // Reads the sprite names of the known-card strip's children in sibling order, so order
        // matters when compared with baiDaBiet.
        return Enumerable.Range(0, strip.childCount).Select(i => Sprite(strip.GetChild(i).gameObject)).ToList();
    }
    /// <summary>
    /// Goes four first-child levels down to the first history row, then reads column col; row 0 is
    /// the newest entry.
    /// </summary>
    static string Cell(GameObject panel, int col) => panel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(col).GetComponent<Text>().text;

    [Fact]
    public void MiniPoker_OpenStakeSpinAutoHistoryGuideClose()
    {
        Enter();
        // Opening Mini Poker after 3 Cay must hide 3 Cay, so only one of these games is shown at a
        // time.
        Answer("mini_poker_update_section", "dislayGamePlayMini3Cay", "displayGamePlayMiniPoker");
        Assert.False(Active("allGamePlayMini3Cay"));
        Answer("mini_poker_update_section", "JoinRoomMiniPoker 2");
        // convertMoneyMiniPoker switches the room's currency, and the fund label must then show
        // the new fund from the answer.
        Assert.Equal(Pretty(Answer("mini_poker_update_section", "convertMoneyMiniPoker")["miniPokerMoney"]), Text("txtQuyThuong"));

        var spin = Answer("mini_poker_start", "startMiniPoker");
        // The lever plays its pull clip right after the start answer and is back to default about
        // a second later.
        Assert.Equal("CanGat", State(Game.btnLeverMiniPoker));
        Wait(1.02f);
        Assert.Equal("default", State(Game.btnLeverMiniPoker));
        Wait(2.02f);
        // Cards are shown about three seconds after the answer; the balance is 1,000,000 less the
        // 10,000 stake plus moneyWin.
        Assert.Equal(Cards(spin["cards"]), Game.allCardChildMiniPoker.Select(Sprite));
        Until(() => Text("txtSilver") == (990000 + spin["moneyWin"].AsLong).ToString("#,0"));

        Do("autoRotate");
        // Auto play keeps spinning until a win shows its amount; 90 bounds the wait, since wins
        // are random.
        Until(() => Active("txtAddMoneyMiniPoker"), 90);
        var win = Last("mini_poker_start");
        Assert.Equal(PokerWin[win["result"].AsInt], Text("txtCongratulationMiniPoker"));
        Assert.Equal("+ " + Game.convertNumber(win["moneyWin"].AsLong), Text("txtAddMoneyMiniPoker"));
        // Auto mode is toggled off, and the wait lets the spin in progress finish before history
        // is opened.
        Do("autoRotate");
        Wait(5);

        Answer("mini_poker_play_history", "displayResultHistoryMinipoker");
        // Column 2 of the newest row holds the stake of the gold room's spins.
        Assert.Equal("10,000", Cell(Game.panelHistoryMiniPoker, 2));
        // The diamond room, where nothing was played, keeps no rows from the gold one.
        Answer("mini_poker_update_section", "convertMoneyMiniPoker");
        Answer("mini_poker_play_history", "displayResultHistoryMinipoker");
        // One frame lets the destroyed rows leave the hierarchy, since Unity's Destroy takes
        // effect only after the current frame.
        Frames(1);
        Assert.Equal(0, Game.panelHistoryMiniPoker.transform.GetChild(0).GetChild(0).GetChild(0).childCount);
        Do("closeResultHistoryMinipoker", "displayPanelGuideMiniPoker", "displayPanelRewardTable");
        // Closing history and opening the guide and reward table leaves both of those open
        // together.
        Assert.True(Active("panelGuideMiniPoker") && Active("panelRewardTable") && !Active("panelHistoryMiniPoker"));
        Do("closePanelGuideMiniPoker", "closePanelRewardTable");
        Assert.False(Active("panelGuideMiniPoker") || Active("panelRewardTable"));
        Answer("mini_poker_leave_room", "closeGamePlayMiniPoker");
        Assert.False(Active("allGamePlayMiniPoker"));
    }

    [Fact]
    public void Mini3Cay_OpenStakeSpinHistoryGuideLeave()
    {
        Enter();
        Answer("mini_ba_cay_update_section", "displayGamePlayMiniPoker", "dislayGamePlayMini3Cay");
        Assert.False(Active("allGamePlayMiniPoker"));
        // Room 1 costs 1,000 a spin, hence the 999,000 base below.
        Answer("mini_ba_cay_update_section", "JoinRoomMini3Cay 1");
        Assert.Equal(Pretty(Answer("mini_ba_cay_update_section", "convertMoneyMini3Cay")["miniBaCayMoney"]), Text("txtMoneyMini3Cay"));

        var spin = Answer("mini_ba_cay_start", "startMini3Cay");
        Assert.Equal("LeverMini3Cay", State(Game.btnLever3Cay));
        Wait(1.02f);
        Assert.Equal("default", State(Game.btnLever3Cay));
        // 3 Cay shows its cards, win text and amount together after about two seconds, sooner than
        // Mini Poker.
        Wait(1.02f);
        Assert.Equal(Cards(spin["cards"]), Game.allCardChildMini3Cay.Select(Sprite));
        Assert.Equal(BaCayWin[spin["result"].AsInt], Text("txtCongratulationMini3Cay"));
        Assert.Equal("+ " + Game.convertNumber(spin["moneyWin"].AsLong), Text("txtAddMoneyMini3Cay"));
        Until(() => Text("txtSilver") == (999000 + spin["moneyWin"].AsLong).ToString("#,0"));

        Answer("mini_ba_cay_play_history", "displayHistoryMini3Cay");
        // Column 4 of the newest 3 Cay history row holds the spin's winnings.
        Assert.Equal(Pretty(spin["moneyWin"]), Cell(Game.panelHitoryMini3Cay, 4));
        Do("closePanelHistoryMini3Cay", "displayPanelGuideMini3Cay");
        Assert.True(Active("panelGuideMini3Cay") && !Active("panelHitoryMini3Cay"));
        Do("closePanelGuideMini3Cay");
        Answer("mini_ba_cay_leave_room", "LeaveRoomMini3Cay");
        Assert.False(Active("allGamePlayMini3Cay") || Active("panelGuideMini3Cay"));
    }

    [Fact]
    public void MiniCaoThap_OpenStakePlayTakeTheBankHistoryLeave()
    {
        Enter();
        Answer("mini_cao_thap_update_section", "displayGamePlayMiniPoker", "dislayGamePlayMiniCaoThap");
        Assert.False(Active("allGamePlayMiniPoker"));
        Answer("mini_cao_thap_update_section", "JoinRoomMiniCaoThap 1");
        Assert.Equal(Pretty(Answer("mini_cao_thap_update_section", "convertMoneyMiniCaoThap")["miniCaoThapMoney"]), Text("txtQuyThuongCaoThap"));

        long gold = 1000000;
        JSONNode turn = null;
        // Repeats until a choice comes back with no result, i.e. the turn goes on and a bank can
        // be taken. Every start costs 10,000, and 20 tries bounds a streak of losing turns.
        for (int tries = 0; turn == null || turn["result"] != null; tries++)
        {
            Assert.True(tries < 20);
            turn = Answer("mini_cao_thap_turn_result", "StartMiniCaoThap");
            gold -= 10000;
            Assert.Equal("cardAnimMiniCaoThap", State(Game.imgCardDown));
            Until(() => Active("txtTimeCountDownCaoThap"));
            Assert.Equal(Pretty(turn["bankMoney"]), Text("txtMoneyBank"));
            // Picks by the shown card's rank within 13: card 19 gives 19 % 13 = 6, so choice 1;
            // card 4 gives choice 0.
            turn = Answer("mini_cao_thap_turn_result", "choiceMiniCaoThap " + (turn["baiDangHienThi"].AsInt % 13 < 6 ? 0 : 1));
            // The answer's card is shown about 1.6 seconds later, and the countdown stays only
            // while the turn goes on.
            Wait(1.62f);
            Assert.Equal("card" + turn["baiDangHienThi"].AsInt, Sprite(Game.imgCardUp));
            Assert.Equal(Cards(turn["baiDaBiet"]), Known());
            Assert.Equal(turn["result"] == null, Active("txtTimeCountDownCaoThap"));
            // An ended turn needs about three more seconds before the play button takes a new
            // start.
            if (turn["result"] != null) Wait(3);
        }

        var bank = turn["bankMoney"];
        // Taking the bank with status 0 resets the table and pays bankMoney into the balance, net
        // of every 10,000 stake paid.
        Assert.Equal(0, Answer("mini_cao_thap_new_turn", "newTurnMiniCaoThap")["status"].AsInt);
        Assert.True(Active("imgCardDown") && Active("btnPlayCaoThap") && !Active("imgCardUp"));
        Until(() => Text("txtSilver") == (gold + bank.AsLong).ToString("#,0"));

        Answer("mini_cao_thap_play_history", "displayHistoryMiniCaoThap");
        // History columns 3, 5 and 6 of the newest row hold the result text, the stake and the
        // bank.
        Assert.Equal(new[] { "Không trúng", "10,000", Pretty(bank) }, new[] { 3, 5, 6 }.Select(c => Cell(Game.panelHisroryMiniCaoThap, c)));
        Do("closePanelHistoryMiniCaoThap");
        Answer("mini_cao_thap_leave_room", "leaveRoomMiniCaoThap");
        Assert.False(Active("allGamePlayMiniCaoThap"));
    }

    /// <summary>
    /// Poker codes 0 to 9 and 3 Cay codes 0 to 8, matching the lengths of PokerWin and BaCayWin.
    /// </summary>
    public static IEnumerable<object[]> ResultCodes() =>
        Enumerable.Range(0, 10).Select(c => new object[] { "mini_poker", c }).Concat(Enumerable.Range(0, 9).Select(c => new object[] { "mini_ba_cay", c }));

    [Theory]
    [MemberData(nameof(ResultCodes))]
    public void ResultCode_ShowsItsWinTextAndAmount(string game, int code)
    {
        Enter();
        var poker = game == "mini_poker";
        // A start packet is delivered straight to the listeners with fixed cards and a 2,500 win,
        // so each code can be shown without the server.
        Receive(game + "_start", "{\"status\":0,\"cards\":" + (poker ? "[0,13,26,39,1]" : "[0,13,26]") + ",\"result\":" + code + ",\"moneyWin\":2500}");
        // 3.1 seconds covers the slower Mini Poker reveal of about three seconds.
        Wait(3.1f);
        var text = poker ? Game.txtCongratulationMiniPoker : Game.txtCongratulationMini3Cay;
        var amount = poker ? Game.txtAddMoneyMiniPoker : Game.txtAddMoneyMini3Cay;
        var win = (poker ? PokerWin : BaCayWin)[code];
        // A null entry means the win text and amount stay hidden; otherwise both show.
        Assert.Equal(win != null, text.gameObject.activeSelf && amount.gameObject.activeSelf);
        if (win != null) Assert.Equal(new[] { win, "+ 2,500" }, new[] { text.text, amount.text });
    }

    [Theory]
    [InlineData("startMiniPoker", "mini_poker", "cardMiniPoker")]
    [InlineData("startMini3Cay", "mini_ba_cay", "cardMini3Cay")]
    public void Reveal_TurnsCardsInOrder_NoSecondStartMeanwhile(string start, string game, string clip)
    {
        Enter();
        var poker = game == "mini_poker";
        var slots = poker ? Game.allCardInGameMiniPoker : Game.allCardInGameMini3Cay;
        var faces = poker ? Game.allCardChildMiniPoker : Game.allCardChildMini3Cay;
        var text = poker ? Game.txtCongratulationMiniPoker : Game.txtCongratulationMini3Cay;
        var cards = Answer(game + "_start", start)["cards"];
        var turned = new int[slots.Length];
        // Steps single frames and records the first frame each slot is back to default. Until then
        // the slot must play clip+i with its face fully transparent, and afterwards stay default
        // and opaque.
        for (int frame = 1; frame <= 200; frame++)
        {
            // A second start is sent in the middle of the reveal; the final count of one start
            // packet shows it was dropped.
            if (frame == 40) Commands.Run("DoProgress " + start);
            FrameLoop.Step();
            for (int i = 0; i < slots.Length; i++)
            {
                if (turned[i] == 0 && State(slots[i]) == "default") turned[i] = frame;
                Assert.Equal(turned[i] == 0 ? clip + i : "default", State(slots[i]));
                Assert.Equal(turned[i] == 0 ? 0f : 1f, faces[i].GetComponent<Image>().color.a);
            }
            // The win text stays hidden until the last slot has turned.
            if (turned.Last() == 0) Assert.False(text.gameObject.activeSelf);
        }
        // Slots turn 25 frames apart, so slot 2 must turn between frames 98 and 100.
        for (int i = 0; i < slots.Length; i++) Assert.InRange(turned[i], 48 + 25 * i, 50 + 25 * i);
        Assert.Equal(Cards(cards), faces.Select(Sprite));
        // The history answer comes after any answer to the second start, so the count below has
        // settled.
        Barrier();
        Assert.Equal(1, Packets(game + "_start"));
    }

    [Theory]
    [InlineData("autoRotate", "autoRotate", "mini_poker")]
    [InlineData("autoRotate", "closeGamePlayMiniPoker", "mini_poker")]
    [InlineData("autoRotateMini3Cay", "autoRotateMini3Cay", "mini_ba_cay")]
    [InlineData("autoRotateMini3Cay", "LeaveRoomMini3Cay", "mini_ba_cay")]
    public void AutoMode_SpinsUntilTurnedOffOrClosed(string auto, string stop, string game)
    {
        Enter();
        var button = game == "mini_poker" ? Game.btnAutoRotate : Game.btnAutoRotateMini3Cay;
        Do(auto);
        Assert.Equal("autoOn", Sprite(button));
        // Three start packets show auto mode really repeats spins.
        Until(() => Packets(game + "_start") >= 3);
        Do(stop);
        Assert.Equal("autoOff", Sprite(button));
        // Six seconds plus the barrier let a spin already in flight finish before counting; the
        // next six seconds must add no start packet.
        Wait(6);
        Barrier();
        var stopped = Packets(game + "_start");
        Wait(6);
        Barrier();
        Assert.Equal(stopped, Packets(game + "_start"));
    }

    [Theory]
    [InlineData("displayGamePlayMiniPoker", "autoRotate", "txtCongratulationMiniPoker")]
    [InlineData("dislayGamePlayMini3Cay", "autoRotateMini3Cay", "txtCongratulationMini3Cay")]
    [InlineData("dislayGamePlayMiniCaoThap", "StartMiniCaoThap", "txtMessCaoThap")]
    public void RefusedStart_ShowsTheMessageBrieflyAndEndsAuto(string display, string start, string label)
    {
        Enter();
        // Converting the whole 1,000,000 of gold leaves gold at 0, so the next start is refused.
        Run("DoProgress displayPanelAddSilver", "type txtGoldToConvert 1000000", "DoProgress addSilver");
        Until(() => Text("txtGold") == "0");
        Do(display, start);
        Until(() => Active(label));
        Assert.Equal("Bạn không đủ tiền để chơi", Text(label));
        // A refusal must clear both auto flags and both auto counters, whichever game asked.
        Assert.Equal((false, 0), (Game.checkAutoRotateMiniPoker || Game.checkAutoRotateMini3Cay, Game.indexAutoRatateMiniPoker + Game.indexAutoRatateMini3Cay));
        // The message is still shown at 0.95 seconds and gone by 1.55.
        Wait(0.95f);
        Assert.True(Active(label));
        Wait(0.6f);
        Assert.False(Active(label));
    }

    [Fact]
    public void CaoThap_CountdownChoiceButtonsKnownCards()
    {
        Enter();
        var choice = Game.btnChoiceCaoThap;
        Answer("mini_cao_thap_turn_result", "dislayGamePlayMiniCaoThap", "StartMiniCaoThap");
        // The choice buttons stay disabled until a start's countdown appears.
        Assert.DoesNotContain(choice, Enabled);
        Until(() => Active("txtTimeCountDownCaoThap"));
        Assert.Equal("00:59", Text("txtTimeCountDownCaoThap"));
        Assert.True(choice.All(Enabled));
        // Waiting past the full minute leaves the timer at 00:00 rather than below it, and a
        // choice is still answered.
        Wait(61);
        Assert.Equal("00:00", Text("txtTimeCountDownCaoThap"));

        var turn = Answer("mini_cao_thap_turn_result", "choiceMiniCaoThap 1");
        Assert.False(Active("txtTimeCountDownCaoThap"));
        // The chosen button, index 1, takes the chosen sprite, and both buttons lock until the
        // card is shown.
        Assert.Equal(new[] { "choice", "choiceChosen" }, choice.Select(Sprite));
        Assert.DoesNotContain(choice, Enabled);
        Wait(1.62f);
        var ended = turn["result"] != null;
        Assert.Equal(!ended, Active("txtTimeCountDownCaoThap"));
        // After the reveal the buttons are enabled only if the turn goes on.
        Assert.True(choice.All(b => Enabled(b) != ended));
        if (ended) Wait(3);
        else Answer("mini_cao_thap_new_turn", "newTurnMiniCaoThap");
        Assert.True(Active("btnPlayCaoThap"));
        Assert.True(choice.All(Enabled));

        var next = Answer("mini_cao_thap_turn_result", "StartMiniCaoThap");
        Until(() => Active("txtTimeCountDownCaoThap"));
        Assert.Equal(Cards(next["baiDaBiet"]), Known());
        // The next start shows every card already known, and lights as many ace markers as
        // soQuanAtDaHienThi.
        Assert.Equal(next["soQuanAtDaHienThi"].AsInt, Game.BaAt.Count(Lit));
    }

    [Fact]
    public void CaoThap_TheThirdAceShowsTheJackpotText()
    {
        Enter();
        var turn = Answer("mini_cao_thap_turn_result", "dislayGamePlayMiniCaoThap", "StartMiniCaoThap").ToString();
        Until(() => Active("txtTimeCountDownCaoThap"));
        // Copies the real start answer, sets its ace count to 3 and adds result 1, then delivers
        // it as a turn answer to force the third-ace case.
        Receive("mini_cao_thap_turn_result", Regex.Replace(turn, "\"soQuanAtDaHienThi\":\\d+", "\"soQuanAtDaHienThi\":3").TrimEnd('}') + ",\"result\":1}");
        Wait(1.62f);
        Assert.True(Active("txtNoHu"));
        Assert.True(Game.BaAt.All(Lit));
        Assert.False(Active("txtTimeCountDownCaoThap"));
        Wait(1);
        // The jackpot text lasts about a second; the table returns with the play button and
        // face-down card about two seconds later.
        Assert.False(Active("txtNoHu") || Active("btnPlayCaoThap"));
        Wait(2);
        Assert.True(Active("btnPlayCaoThap") && Active("imgCardDown"));
    }

    [Theory]
    [InlineData("displayGamePlayMiniPoker", "MiniPoker", 2)]
    [InlineData("dislayGamePlayMini3Cay", "Mini3Cay", 1)]
    [InlineData("dislayGamePlayMiniCaoThap", "MiniCaoThap", 4)]
    public void OrderLights_TakeTheCurrencysSpriteSet(string display, string game, int id)
    {
        Enter();
        Do(display);
        var set = game == "MiniCaoThap" ? "CaoThap" : "";
        // Mini Poker and 3 Cay have three room buttons, Cao Thap five, and only Cao Thap's sprites
        // take the "CaoThap" suffix.
        var buttons = Enumerable.Range(0, set == "" ? 3 : 5).Select(i => GameObject.Find("btnOrder" + game + i)).ToList();
        void Shows(int on, string money)
        {
            // Only the joined room is lit, with sprite "order" + currency + suffix + index, e.g.
            // orderGoldCaoThap4 for Cao Thap room 4 in gold.
            Assert.Equal(buttons.Select((b, i) => i == on ? "order" + money + set + i : "off"), buttons.Select(b => Lit(b) ? Sprite(b.transform.GetChild(0).gameObject) : "off"));
            // The convert button shows the currency a click would switch to: diamond while in
            // gold, gold otherwise.
            Assert.Equal(money == "Gold" ? "diamond" : "gold", Sprite(GameObject.Find("btnConvertMoney" + game)));
        }
        Do("JoinRoom" + game + " " + id);
        Shows(id, "Gold");
        Do("convertMoney" + game);
        Shows(id, "Silver");
        // Joining another room keeps the current currency, and converting keeps the joined room.
        Do("JoinRoom" + game + " 0");
        Shows(0, "Silver");
        Do("convertMoney" + game);
        Shows(0, "Gold");
    }
}
