// The engine's scenes are not in the repository: this builds scene 0 (login) and scene 1 (game) in
// code, the way a loaded scene would, with every object and field that the scripts read. Objects are
// named after the field that holds them; art is blank placeholder sprites.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Register must run before SceneManager.LoadScene can accept index 0 or 1. The build methods
    /// run inside FrameLoop.LoadNow, while Awaken is held off, so no Awake or OnEnable runs until
    /// every field below is assigned.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Public so code outside this class can compare against the spot where object a was
        /// placed.
        /// </summary>
        public static readonly Vector3 CircleTarget = new Vector3(1100, 600, 0);

        /// <summary>
        /// Guards against a second Register, which would append duplicate entries at build indexes
        /// 2 and 3.
        /// </summary>
        static bool registered;

        /// <summary>Adds scene 0 "LogIn" and scene 1 "Game" to the engine's build, once.</summary>
        public static void Register()
        {
            if (registered) return;
            registered = true;
            // The order of these two calls fixes the build indexes: LogIn is 0 and Game is 1.
            SceneManager.AddToBuild("LogIn", BuildLogIn);
            SceneManager.AddToBuild("Game", BuildGame);
        }

        /// <summary>
        /// An object made with no parent is a root. Roots are printed by show in the order they are
        /// made. Passing active false keeps the object and its whole subtree out of show, press and
        /// the frame loop's calls.
        /// </summary>
        static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent);
            g.SetActive(active);
            return g;
        }

        /// <summary>
        /// Creates the object and returns only the new component; reach the object through its
        /// gameObject.
        /// </summary>
        static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
        {
            return Go(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// With animated set, the text object also gets an Animator, which show prints as anim:
        /// with its state.
        /// </summary>
        static Text Label(string name, Transform parent, string text = "", bool animated = false, bool active = true)
        {
            var t = Add<Text>(name, parent, active);
            t.text = text;
            if (animated) t.gameObject.AddComponent<Animator>();
            return t;
        }

        /// <summary>
        /// A null sprite shows as &lt;blank&gt; in show.
        /// </summary>
        static Image Picture(string name, Transform parent, Sprite sprite = null, bool active = true)
        {
            var i = Add<Image>(name, parent, active);
            i.sprite = sprite;
            return i;
        }

        /// <summary>
        /// One Sprite per name, in argument order, so index 0 always holds the first name.
        /// </summary>
        static Sprite[] Sprites(params string[] names)
        {
            return names.Select(n => new Sprite(n)).ToArray();
        }

        /// <summary>
        /// Numbered("dice", 1, 6) gives dice1 through dice6 at indexes 0 to 5.
        /// </summary>
        static Sprite[] Numbered(string prefix, int from, int count)
        {
            return Enumerable.Range(from, count).Select(i => new Sprite(prefix + i)).ToArray();
        }

        /// <summary>A list panel whose rows sit three levels down (panel, view, viewport, content).</summary>
        static GameObject List(string name, Transform parent, out Transform content, bool active = false)
        {
            var panel = Go(name, parent, active);
            content = Go("Content", Go("Viewport", Go("ScrollView", panel.transform).transform).transform).transform;
            return panel;
        }

        /// <summary>A row prefab: an Image with one Text per column, under the inactive prefab holder.</summary>
        static GameObject Row(string name, Transform prefabs, params string[] columns)
        {
            var row = Go(name, prefabs);
            row.AddComponent<Image>();
            foreach (var c in columns) Label(c, row.transform);
            return row;
        }

        /// <summary>
        /// With highlight set, each button gets a child named light, and only button 0's light
        /// starts active. For example, three order buttons leave the light lit on the ...0 button
        /// only.
        /// </summary>
        static GameObject[] Buttons(string prefix, Transform parent, int count, bool highlight)
        {
            return Enumerable.Range(0, count).Select(i =>
            {
                var b = Go(prefix + i, parent);
                b.AddComponent<Image>();
                b.AddComponent<Button>();
                if (highlight) Picture("light", b.transform, null, i == 0);
                return b;
            }).ToArray();
        }

        /// <summary>
        /// Managers is made as a root, outside the Canvas, and is created before the Canvas, so
        /// show lists it first.
        /// </summary>
        static void BuildLogIn()
        {
            var managers = Add<Managers>("Managers", null);
            // The reconnect panel starts hidden, with its label already in place.
            managers.panelReconnecting = Go("Reconnecting", managers.transform, false);
            Label("txtReconnecting", managers.panelReconnecting.transform, "Đang kết nối lại...");
            var canvas = Go("Canvas").transform;

            var logIn = Add<LogIn>("LogIn", canvas);
            // Managers holds the LogIn object itself, not the component.
            managers.LogIn = logIn.gameObject;
            logIn.panelMain = Go("panelMain", canvas);
            logIn.panelLogIn = Go("panelLogIn", canvas);
            logIn.txtTenDN = Add<InputField>("txtTenDN", logIn.panelLogIn.transform);
            logIn.txtMatKhau = Add<InputField>("txtMatKhau", logIn.panelLogIn.transform);
            logIn.panelRegister = Go("panelRegister", canvas);
            logIn.txtTenDN_DK = Add<InputField>("txtTenDN_DK", logIn.panelRegister.transform);
            logIn.txtMatKhau_DK = Add<InputField>("txtMatKhau_DK", logIn.panelRegister.transform);
            logIn.txtNhapLaiMK_DK = Add<InputField>("txtNhapLaiMK_DK", logIn.panelRegister.transform);
            // panelNhapTen, buttonBack and panelLoadAutoLogin start inactive, so no script below
            // them runs until they are shown.
            logIn.panelNhapTen = Go("panelNhapTen", canvas, false);
            logIn.tenNV = Add<InputField>("tenNV", logIn.panelNhapTen.transform);
            logIn.txtLogNhapTen = Label("txtLogNhapTen", logIn.panelNhapTen.transform);
            logIn.buttonBack = Go("buttonBack", canvas, false);
            logIn.buttonBack.AddComponent<Button>();
            logIn.panelLoadingWhenLogIn = Go("panelLoadingWhenLogIn", canvas);
            logIn.panelLoadAutoLogin = Go("panelLoadAutoLogin", canvas, false);
            logIn.txtLog = Label("txtLog", canvas);

            // The link editor panel also starts hidden; only its field for the server name is
            // built.
            var link = Add<LogoChangeLink>("LogoChangeLink", canvas);
            link.panelChangeLink = Go("panelChangeLink", canvas, false);
            link.txtTenServer = Add<InputField>("txtTenServer", link.panelChangeLink.transform);
        }

        /// <summary>
        /// Fields are assigned after GameManager is added. This works only because LoadNow defers
        /// Awake until the whole scene has been built.
        /// </summary>
        static void BuildGame()
        {
            var canvas = Go("Canvas").transform;
            // An inactive root that holds every template row and image; nothing under it runs or
            // shows.
            var prefabs = Go("Prefabs", null, false).transform;
            var gm = Add<GameManager>("GameManager", null);
            // DoProgress and FormatString each get their own root object, and no field here points
            // to them.
            Go("DoProgress").AddComponent<DoProgress>();
            Go("FormatString").AddComponent<FormatString>();
            // 52 sprites, card0 through card51, in index order.
            var cards = Numbered("card", 0, 52);
            gm.lstCard.AddRange(cards);
            // Index 0, diamond and autoOff, is the starting sprite that the money and auto buttons
            // below are given.
            gm.sprConvertMoney = Sprites("diamond", "gold");
            gm.sprAutoRoatate = Sprites("autoOff", "autoOn");
            gm.txtGold = Label("txtGold", canvas, "", true);
            gm.txtSilver = Label("txtSilver", canvas);
            // phoneNumber starts hidden.
            gm.phoneNumber = Label("phoneNumber", canvas, "", false, false);

            // Tai Xiu
            var tx = Go("allGamePlayTaiXiu", canvas);
            // The object is tagged as well as named, and it is the only one of its tag in this
            // scene.
            tx.tag = "GamePlayTaiXiu";
            tx.AddComponent<DragUI>();
            gm.allGamePlayTaiXiu = tx;
            var t = tx.transform;
            gm.TAI = Go("TAI", t);
            gm.TAI.AddComponent<Animator>();
            gm.XIU = Go("XIU", t);
            gm.XIU.AddComponent<Animator>();
            gm.sectionId = Label("sectionId", t);
            gm.bowl = Go("bowl", t);
            // txtTime is nested under bowl rather than placed directly under the Tai Xiu root.
            gm.txtTime = Label("txtTime", gm.bowl.transform);
            gm.txtSumTai = Label("txtSumTai", t, "", true);
            gm.txtSumXiu = Label("txtSumXiu", t, "", true);
            gm.txtDepositsTai = Label("txtDepositsTai", t, "", true);
            gm.txtDepositsXiu = Label("txtDepositsXiu", t, "", true);
            gm.countTai = Label("countTai", t);
            gm.countXiu = Label("countXiu", t);
            // The message text, the message image and the next-turn panel all start hidden.
            gm.txtMessTaiXiu = Label("txtMessTaiXiu", t, "", false, false);
            gm.imgMess = Go("imgMess", t, false);
            gm.message = Label("message", gm.imgMess.transform);
            gm.nextTurn = Go("nextTurn", t, false);
            gm.txtTimeNextTurn = Label("txtTimeNextTurn", gm.nextTurn.transform);
            // The dice animation starts inactive, with AnimationDice and the Animator on the same
            // object.
            gm.animationDice = Go("animationDice", t, false);
            gm.animationDice.AddComponent<AnimationDice>();
            gm.animationDice.AddComponent<Animator>().AddEvent("taixiuClub", 2f, "eventDice");
            gm.resultOfDice = Go("resultOfDice", t, false);
            // The three result images are dice0, dice1 and dice2; they start with no sprite.
            for (int i = 0; i < 3; i++) Picture("dice" + i, gm.resultOfDice.transform);
            // faceOfDice[0] is sprite dice1 and faceOfDice[5] is dice6.
            gm.resultOfDice.AddComponent<Dice>().faceOfDice = Numbered("dice", 1, 6);
            gm.sumResult = Go("sumResult", t, false);
            gm.txtResult = Label("txtResult", gm.sumResult.transform);
            // Two buttons, btnButton0 and btnButton1. The field keeps their Button components, and
            // each button gets a child Text that reads Đặt.
            gm.btnButton = Buttons("btnButton", t, 2, false).Select(b => b.GetComponent<Button>()).ToArray();
            foreach (var b in gm.btnButton) Label("Text", b.transform, "Đặt");
            gm.panelSetMoney = Go("panelSetMoney", t, false);
            gm.objSetMoney = Go("objSetMoney", gm.panelSetMoney.transform);
            gm.otherNumber = Go("otherNumber", gm.panelSetMoney.transform, false);
            gm.panelScroll = Go("panelScroll", t);
            // No field points to this Content. It is reached only through
            // panelScroll/Viewport/Content, with no ScrollView level as in List.
            Go("Content", Go("Viewport", gm.panelScroll.transform).transform);
            // Index 0 is xiu and index 1 is tai.
            gm.imgDayKq = Sprites("xiu", "tai");
            gm.imgKqPrefab = Picture("imgKq", prefabs).gameObject;
            gm.btnConvert = Picture("btnConvert", t, gm.sprConvertMoney[0]).gameObject;
            gm.scrollResultHistory = List("scrollResultHistory", canvas, out _);
            // The column names give the order of the Text children in each history row.
            gm.prefabPanelHistory = Row("rowHistory", prefabs, "section", "time", "side", "result", "bet", "won");
            gm.scrollSortPlayer = List("scrollSortPlayer", canvas, out _);
            gm.prefabSortPlayer = Row("rowSortPlayer", prefabs, "rank", "nickname", "won");
            gm.objectHelp = Go("objectHelp", canvas, false);
            gm.panelGiftCode = Go("panelGiftCode", canvas, false);

            // Menu and dragging
            var btnMinigame = Go("btnMinigame", canvas);
            btnMinigame.tag = "btnMiniGame";
            btnMinigame.AddComponent<Button>();
            btnMinigame.AddComponent<DragUI>();
            gm.allMiniGame = Go("allMiniGame", canvas, false);
            var circle = Go("circlemini", canvas);
            // The circle carries the tag circlemini, a DragUI and a MoveObj.
            circle.tag = "circlemini";
            var drag = circle.AddComponent<DragUI>();
            circle.AddComponent<MoveObj>();
            // drag.a is the transform of a Canvas child named a, placed at CircleTarget. drag.last
            // starts at (300, 0, 0).
            drag.a = Go("a", canvas).transform;
            drag.a.position = CircleTarget;
            drag.last = new Vector3(300, 0, 0);

            // Profile, money, agency
            gm.panelInfomation = Go("panelInfomation", canvas, false);
            var info = gm.panelInfomation.transform;
            gm.sprBtnPanelSeeInfo = Sprites("tab", "tabSelected");
            // Four tab buttons and four inactive panels, numbered 0 to 3 in both arrays. The tab
            // sprites are tab at index 0 and tabSelected at index 1.
            gm.btnPanelSeeInfo = Buttons("btnPanelSeeInfo", info, 4, false);
            gm.panelSeeInfo = Enumerable.Range(0, 4).Select(i => Go("panelSeeInfo" + i, info, false)).ToArray();
            var see = gm.panelSeeInfo[0].transform;
            gm.nickname1 = Label("nickname1", see);
            gm.idAcc = Label("idAcc", see);
            gm.currentDiamond = Label("currentDiamond", see);
            // typeCharacter starts hidden, with a fixed label child and an empty type child.
            gm.typeCharacter = Go("typeCharacter", see, false);
            Label("label", gm.typeCharacter.transform, "Loại");
            Label("type", gm.typeCharacter.transform);
            gm.btnManager = Go("btnManager", see, false);
            gm.nickname2 = Label("nickname2", gm.panelSeeInfo[1].transform);
            // This is the one list made active at creation, but it still stays hidden while
            // panelSeeInfo3 is inactive.
            gm.ScrollHistoryTranfer = List("ScrollHistoryTranfer", gm.panelSeeInfo[3].transform, out _, true);
            gm.detailHistoryTranfer = Row("rowMoneyHistory", prefabs, "time", "reason", "change", "balance");
            gm.btnChangeMoneyType = Picture("btnChangeMoneyType", gm.panelSeeInfo[3].transform, gm.sprConvertMoney[0]).gameObject;
            gm.popupInfoWhenTrnferMoney = Go("popupInfoWhenTrnferMoney", canvas, false);
            gm.panelConvertMoney = Go("panelConvertMoney", canvas, false);
            gm.txtGoldToConvert = Add<InputField>("txtGoldToConvert", gm.panelConvertMoney.transform);
            gm.panelAgency = Go("panelAgency", canvas, false);
            Label("title", gm.panelAgency.transform, "Đại lý");
            // btnAddAgency and the ScrollAgency content have no fields and are found only through
            // the hierarchy.
            Go("btnAddAgency", gm.panelAgency.transform);
            Go("Content", Go("Viewport", Go("ScrollAgency", gm.panelAgency.transform).transform).transform);
            gm.prefabDetailAgency = Row("rowAgency", prefabs, "nickname", "money");
            // The delete button lives in the row prefab, so every copied row carries its own
            // button.
            Go("btnDelete", gm.prefabDetailAgency.transform).AddComponent<Button>();
            gm.panelAddAgency = Go("panelAddAgency", canvas, false);
            gm.inputAddAgency = Add<InputField>("inputAddAgency", gm.panelAddAgency.transform);
            gm.panelDeleteAgency = Go("panelDeleteAgency", canvas, false);
            gm.inputDeleteAgency = Add<InputField>("inputDeleteAgency", gm.panelDeleteAgency.transform);
            gm.panelResultMessAgency = Go("panelResultMessAgency", canvas, false);
            gm.txtResultMessAgency = Label("txtResultMessAgency", gm.panelResultMessAgency.transform);

            // Mini games
            gm.allGamePlay = new[] { Go("allGamePlayMiniPoker", canvas, false), Go("allGamePlayMini3Cay", canvas, false), Go("allGamePlayMiniCaoThap", canvas, false) };
            // Three order-light sprites per currency, one for each of the three order buttons.
            gm.lightButtonOrderGold = Numbered("orderGold", 0, 3);
            gm.lightButtonOrderSilver = Numbered("orderSilver", 0, 3);

            var poker = gm.allGamePlay[0].transform;
            // The same object is held both here and in allGamePlay[0].
            gm.allGamePlayMiniPoker = gm.allGamePlay[0];
            gm.txtQuyThuong = Label("txtQuyThuong", poker);
            gm.btnConvertMoneyMiniPoker = Picture("btnConvertMoneyMiniPoker", poker, gm.sprConvertMoney[0]).gameObject;
            gm.btnAutoRotate = Picture("btnAutoRotate", poker, gm.sprAutoRoatate[0]).gameObject;
            gm.btnLeverMiniPoker = Go("btnLeverMiniPoker", poker);
            gm.btnLeverMiniPoker.AddComponent<ButtonEvent>();
            gm.btnLeverMiniPoker.AddComponent<Animator>().AddEvent("CanGat", 1f, "endEventLever");
            // Five card slots, cardMiniPoker0 to cardMiniPoker4; allCardChildMiniPoker[i] is the
            // face under slot i.
            gm.allCardInGameMiniPoker = Cards("cardMiniPoker", poker, 5, out gm.allCardChildMiniPoker);
            gm.btnOrderMiniPoker = Buttons("btnOrderMiniPoker", poker, 3, true);
            gm.txtCongratulationMiniPoker = Label("txtCongratulationMiniPoker", poker, "", false, false);
            gm.txtAddMoneyMiniPoker = Label("txtAddMoneyMiniPoker", poker, "", false, false);
            gm.txtMoneyMinipoker = Label("txtMoneyMinipoker", poker);
            gm.panelGuideMiniPoker = Go("panelGuideMiniPoker", poker, false);
            gm.panelRewardTable = Go("panelRewardTable", poker, false);
            gm.panelHistoryMiniPoker = List("panelHistoryMiniPoker", poker, out _);
            gm.prefabHistoryMinipoker = Row("rowMiniPoker", prefabs, "id", "time", "stake", "result", "won");

            var baCay = gm.allGamePlay[1].transform;
            gm.allMiniGame3Cay = gm.allGamePlay[1];
            gm.txtMoneyMini3Cay = Label("txtMoneyMini3Cay", baCay);
            gm.btnConvertMoneyMini3Cay = Picture("btnConvertMoneyMini3Cay", baCay, gm.sprConvertMoney[0]).gameObject;
            gm.btnAutoRotateMini3Cay = Picture("btnAutoRotateMini3Cay", baCay, gm.sprAutoRoatate[0]).gameObject;
            gm.btnLever3Cay = Go("btnLever3Cay", baCay);
            gm.btnLever3Cay.AddComponent<ButtonEvent>();
            gm.btnLever3Cay.AddComponent<Animator>().AddEvent("LeverMini3Cay", 1f, "endEventLeverMini3Cay");
            // 3 Cay has three card slots, where Mini Poker has five.
            gm.allCardInGameMini3Cay = Cards("cardMini3Cay", baCay, 3, out gm.allCardChildMini3Cay);
            gm.btnOrderMini3Cay = Buttons("btnOrderMini3Cay", baCay, 3, true);
            gm.txtCongratulationMini3Cay = Label("txtCongratulationMini3Cay", baCay, "", false, false);
            gm.txtAddMoneyMini3Cay = Label("txtAddMoneyMini3Cay", baCay, "", false, false);
            gm.panelGuideMini3Cay = Go("panelGuideMini3Cay", baCay, false);
            gm.panelHitoryMini3Cay = List("panelHitoryMini3Cay", baCay, out _);
            gm.prefabHistoryMini3Cay = Row("rowMini3Cay", prefabs, "id", "time", "stake", "result", "won");

            var caoThap = gm.allGamePlay[2].transform;
            gm.txtQuyThuongCaoThap = Label("txtQuyThuongCaoThap", caoThap);
            gm.btnConvertMoneyMiniCaoThap = Picture("btnConvertMoneyMiniCaoThap", caoThap, gm.sprConvertMoney[0]).gameObject;
            // Cao Thap has five order buttons, so it has five light sprites per currency instead
            // of three.
            gm.lightButtonOrderGoldMiniCaoThap = Numbered("orderGoldCaoThap", 0, 5);
            gm.lightButtonOrderSilverMiniCaoThap = Numbered("orderSilverCaoThap", 0, 5);
            gm.btnOrderMiniCaoThap = Buttons("btnOrderMiniCaoThap", caoThap, 5, true);
            gm.imgCardDown = Go("imgCardDown", caoThap);
            gm.imgCardDown.AddComponent<Animator>();
            // The face-up card starts hidden, while the face-down card is active and animated.
            gm.imgCardUp = Picture("imgCardUp", caoThap, null, false).gameObject;
            gm.btnPlayCaoThap = Go("btnPlayCaoThap", caoThap);
            gm.txtMoneyBank = Label("txtMoneyBank", caoThap);
            gm.txtMoneyCao = Label("txtMoneyCao", caoThap);
            gm.txtMoneyThap = Label("txtMoneyThap", caoThap);
            gm.txtTimeCountDownCaoThap = Label("txtTimeCountDownCaoThap", caoThap, "", false, false);
            gm.sprBtnChoiceCaoThap = Sprites("choice", "choiceChosen");
            // Two choice buttons share the sprites choice (index 0) and choiceChosen (index 1).
            gm.btnChoiceCaoThap = Buttons("btnChoiceCaoThap", caoThap, 2, false);
            var known = Go("ScrollCardKnow", caoThap).transform;
            // The field holds the Content object itself, and the Scrollbar sits beside the
            // Viewport under ScrollCardKnow.
            gm.scrollViewCardKnow = Go("Content", Go("Viewport", known).transform);
            Add<Scrollbar>("Scrollbar", known);
            gm.prefabCardKnow = Picture("imgCardKnow", prefabs).gameObject;
            gm.BaAt = Enumerable.Range(0, 3).Select(i => Go("At" + i, caoThap)).ToArray();
            // At0, At1 and At2 each get a light child that starts off.
            foreach (var at in gm.BaAt) Go("light", at.transform, false);
            // The text is preset but hidden until shown.
            gm.txtNoHu = Label("txtNoHu", caoThap, "Nổ hũ", false, false);
            gm.txtMessCaoThap = Label("txtMessCaoThap", caoThap, "", false, false);
            gm.panelHisroryMiniCaoThap = List("panelHisroryMiniCaoThap", caoThap, out _);
            gm.prefabHisroryMiniCaoThap = Row("rowMiniCaoThap", prefabs, "id", "time", "turns", "hit", "cards", "stake", "won");
        }

        /// <summary>Card slots: each an Animator with the card face Image as its child.</summary>
        static GameObject[] Cards(string prefix, Transform parent, int count, out GameObject[] faces)
        {
            // Cards("cardMini3Cay", baCay, 3) makes cardMini3Cay0 to cardMini3Cay2, each with a
            // child named face. faces[i] always belongs to slots[i], and each Animator is added
            // after its face exists.
            var slots = Enumerable.Range(0, count).Select(i => Go(prefix + i, parent)).ToArray();
            faces = slots.Select(s => Picture("face", s.transform).gameObject).ToArray();
            foreach (var s in slots) s.AddComponent<Animator>();
            return slots;
        }
    }
}
