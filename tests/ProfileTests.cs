/*
 * Covers profile, money conversion, help links and agency management against the test server.
 * Several tests need a second account or an admin, so NewClient quits the running client and
 * starts a fresh one on the same server; LogInAs builds on it. Agency and money-history lists are
 * read through fixed child paths in their panels, where row 0 is the first entry shown.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class ProfileTests : GameTest
    {
        public ProfileTests(ServerFixture server) : base(server)
        {
        }

        /// <summary>Quits this client and starts a fresh one in scene 0, as a second run of the program.</summary>
        void NewClient()
        {
            // Quit takes effect on the following step, so the old client is shut down before the
            // loop is reset.
            FrameLoop.Quit();
            FrameLoop.Step();
            FrameLoop.Reset();
            // Clearing every pref drops the stored login, and the server URL is put back so the
            // new client reaches the same fixture.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("server", server.Url);
            StartClient();
        }

        /// <summary>Logs an existing account in on a fresh client, choosing its nickname if it has none yet.</summary>
        void LogInAs(string name)
        {
            NewClient();
            Run("LogIn btnLogIn", "type txtTenDN " + name, "type txtMatKhau secret", "LogIn btnLogInNormal");
            Until(() => Active("panelNhapTen") || SceneManager.GetActiveScene().buildIndex == 1);
            if (Active("panelNhapTen")) Run("type tenNV " + name, "LogIn btnNhapTen");
            WaitForGame();
        }

        void MakeAgency(string nickname)
        {
            Run("DoProgress addUserAgency", "type inputAddAgency " + nickname, "DoProgress change_user_type");
            // Waits for both the result message and the new row, since the list arrives after the
            // result.
            Until(() => Active("panelResultMessAgency") && Agency(nickname) != null);
        }

        static void Wait(int milliseconds)
        {
            // Counts real milliseconds rather than game time, giving a late answer time to show up
            // before asserting that none came.
            var clock = Stopwatch.StartNew();
            Until(() => clock.ElapsedMilliseconds > milliseconds);
        }

        int Answers(string e)
        {
            // Counts log lines starting with the quoted event name, with no following comma
            // required.
            return Log.Split('\n').Count(l => l.StartsWith("[\"" + e + "\""));
        }

        static List<Transform> Rows(Transform content)
        {
            return Enumerable.Range(0, content.childCount).Select(content.GetChild).ToList();
        }

        static string Cell(Transform row, int column)
        {
            return row.GetChild(column).GetComponent<Text>().text;
        }

        static List<Transform> Agencies()
        {
            // Agency rows sit under the content object of the panel's third child; column 0 is the
            // nickname, 1 the money, 2 the delete button.
            return Rows(Game.panelAgency.transform.GetChild(2).GetChild(0).GetChild(0));
        }

        static Transform Agency(string nickname)
        {
            return Agencies().FirstOrDefault(r => Cell(r, 0) == nickname);
        }

        static List<Transform> MoneyRows()
        {
            // Money-history rows, newest first; columns 1 to 3 are description, change and balance
            // after.
            return Rows(Game.ScrollHistoryTranfer.transform.GetChild(0).GetChild(0).GetChild(0));
        }

        static string Sprite(string name)
        {
            return Find<Image>(name).sprite.name;
        }

        [Fact]
        public void HelpGiftCodeAndLinks()
        {
            EnterGame();
            Run("DoProgress displayHelp", "DoProgress disPlayGiftCode");
            Assert.True(Active("objectHelp") && Active("panelGiftCode"));
            Run("DoProgress closeHelp", "DoProgress closeGiftCode", "DoProgress linkToFanPage", "DoProgress linkToMessage");
            Assert.False(Active("objectHelp") || Active("panelGiftCode"));
            // Each link must open exactly once from its stored address.
            Assert.Equal(1, Count("OpenURL https://fanpage.example/game"));
            Assert.Equal(1, Count("OpenURL https://message.example/game"));
        }

        [Theory]
        [InlineData("linkToFanPage", "fanPageLink")]
        [InlineData("linkToMessage", "messageLink")]
        public void Links_OpenNothingWithoutAStoredAddress(string method, string key)
        {
            EnterGame();
            // With the stored address cleared, the link call must open nothing at all.
            PlayerPrefs.SetString(key, null);
            Run("DoProgress " + method);
            Assert.DoesNotContain("OpenURL", Log);
        }

        [Fact]
        public void ProfileTabsAndMoneyHistory()
        {
            var name = EnterGame();
            // Converting 1,000 moves it from the gold field to silver, so silver shows 1,001,000
            // and the diamond balance 999,000.
            Run("DoProgress displayPanelAddSilver", "type txtGoldToConvert 1000", "DoProgress addSilver");
            Until(() => Text("txtSilver") == "1,001,000");
            Run("DoProgress displayPanelInfomation");
            Assert.Equal(name, Text("nickname1"));
            Assert.Equal("999,000", Text("currentDiamond"));
            // The selected tab takes the tabSelected sprite and the others plain tab.
            Assert.Equal("tabSelected", Sprite("btnPanelSeeInfo0"));
            Run("DoProgress displayPanelSeeInfo 1");
            Assert.Equal(name, Text("nickname2"));
            Assert.False(Active("panelSeeInfo0"));
            Assert.Equal("tab", Sprite("btnPanelSeeInfo0"));
            Assert.Equal("tabSelected", Sprite("btnPanelSeeInfo1"));

            Run("DoProgress displayPanelSeeInfo 3");
            Until(() => MoneyRows().Count == 1);
            // The diamond history shows a single row: the conversion, -1,000, and the balance
            // 999,000 after it.
            Assert.Equal(new[] { "Đổi kim cương sang vàng", "-1,000", "999,000" }, Enumerable.Range(1, 3).Select(c => Cell(MoneyRows()[0], c)));
            Run("DoProgress changeMoneyType");
            // changeMoneyType switches the list to the other currency, whose row shows +1,000 and
            // 1,001,000.
            Until(() => MoneyRows().Count == 1 && Cell(MoneyRows()[0], 1) == "Nhận vàng từ kim cương");
            Assert.Equal(new[] { "1,000", "1,001,000" }, new[] { Cell(MoneyRows()[0], 2), Cell(MoneyRows()[0], 3) });
            Assert.Equal("gold", Sprite("btnChangeMoneyType"));
        }

        [Fact]
        public void MoneyType_TogglesBackToDiamond()
        {
            EnterGame();
            Run("DoProgress displayPanelAddSilver", "type txtGoldToConvert 1000", "DoProgress addSilver");
            Until(() => Text("txtSilver") == "1,001,000");
            Run("type txtGoldToConvert 2000", "DoProgress addSilver");
            Until(() => Text("txtSilver") == "1,003,000");
            Run("DoProgress displayPanelInfomation", "DoProgress displayPanelSeeInfo 3");
            Until(() => MoneyRows().Count == 2);
            Run("DoProgress changeMoneyType");
            Until(() => MoneyRows().Count == 2 && Cell(MoneyRows()[0], 1) == "Nhận vàng từ kim cương");
            Run("DoProgress changeMoneyType");
            Until(() => MoneyRows().Count == 2 && Cell(MoneyRows()[0], 1) == "Đổi kim cương sang vàng");
            // Toggling twice returns to the diamond list with newest first: 997,000 after the
            // 2,000 conversion, then 999,000.
            Assert.Equal(new[] { "997,000", "999,000" }, MoneyRows().Select(r => Cell(r, 3)));
            Assert.Equal("diamond", Sprite("btnChangeMoneyType"));
            Assert.Equal(0, Game.moneyType);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void Profile_ShowsTheUserType(int type)
        {
            // Type 0 is a new player, 1 the admin (no new account needed), 2 a new player made an
            // agency by the admin.
            var name = type == 1 ? null : EnterGame();
            if (type != 0) LogInAs(ServerFixture.Admin);
            if (type == 2)
            {
                Run("DoProgress displayPanelAgency");
                MakeAgency(name);
                LogInAs(name);
            }
            Run("DoProgress displayPanelInfomation");
            Assert.Equal("1,000,000", Text("currentDiamond"));
            // The type label shows only for types 1 and 2, and the manager button only for the
            // admin.
            Assert.Equal(type != 0, Active("typeCharacter"));
            if (type != 0) Assert.Equal("Nhân vật loại " + type, Text("type"));
            Assert.Equal(type == 1, Active("btnManager"));
        }

        [Fact]
        public void ConvertMoney()
        {
            EnterGame();
            Run("DoProgress displayPanelAddSilver");
            Assert.True(Active("panelConvertMoney"));
            Run("type txtGoldToConvert 250000", "DoProgress addSilver");
            Until(() => Text("txtGold") == "750,000" && Text("txtSilver") == "1,250,000");
            // The input is cleared once the conversion is answered.
            Until(() => Find<InputField>("txtGoldToConvert").text == "");
            Run("DoProgress closePanelAddSilver");
            Assert.False(Active("panelConvertMoney"));
        }

        [Theory]
        [InlineData("", null)]
        [InlineData("1000001", "Không đủ kim cương")]
        public void Convert_EmptyOrRefused_LeavesTheBalances(string amount, string refusal)
        {
            EnterGame();
            Run("DoProgress displayPanelAddSilver", "type txtGoldToConvert " + amount, "DoProgress addSilver");
            // A refusal still clears the input.
            if (refusal != null) Until(() => Log.Contains(refusal) && Find<InputField>("txtGoldToConvert").text == "");
            Wait(300);
            // An empty amount sends nothing; an amount over the balance gets one answer, and the
            // balances stay as they were.
            Assert.Equal(refusal != null, Answers("convert_money") == 1);
            Assert.Equal("1,000,000", Text("txtGold"));
            Assert.Equal("1,000,000", Text("txtSilver"));
        }

        [Fact]
        public void Agency_AddAndDelete()
        {
            var name = EnterGame();
            LogInAs(ServerFixture.Admin);
            Run("DoProgress displayPanelAgency");
            Assert.True(Active("panelAgency"));
            Run("DoProgress addUserAgency");
            Assert.True(Active("panelAddAgency"));
            MakeAgency(name);
            Assert.False(Active("panelAddAgency"));
            Assert.Equal("Thao tác thành công", Text("txtResultMessAgency"));
            Assert.Equal("1,000,000", Cell(Agency(name), 1));
            Run("DoProgress closePanelResultMessAgency");

            // Clicks the delete button in column 2 of the new agency's row.
            Agency(name).GetChild(2).GetComponent<Button>().onClick.Invoke();
            Until(() => Active("panelResultMessAgency"));
            // The row leaves only after the list is fetched again, which comes after the result
            // panel.
            Wait(300);
            Assert.Null(Agency(name));
        }

        [Fact]
        public void Agency_DeletingTheFirstOfTwoRemovesOnlyIt()
        {
            var first = EnterGame();
            NewClient();
            var second = EnterGame();
            LogInAs(ServerFixture.Admin);
            Run("DoProgress displayPanelAgency");
            MakeAgency(first);
            MakeAgency(second);
            // Rows keep the order in which agencies were added.
            Assert.True(Agencies().IndexOf(Agency(first)) < Agencies().IndexOf(Agency(second)));

            var lists = Answers("get_list_agency");
            Agency(first).GetChild(2).GetComponent<Button>().onClick.Invoke();
            // The next get_list_agency answer brings the list with only the deleted agency gone.
            Until(() => Answers("get_list_agency") > lists);
            Assert.Null(Agency(first));
            Assert.NotNull(Agency(second));
        }

        [Fact]
        public void Agency_RefusedForANonAdmin()
        {
            var name = EnterGame();
            Run("DoProgress displayPanelAgency", "DoProgress addUserAgency", "type inputAddAgency " + name, "DoProgress change_user_type");
            Until(() => Active("panelResultMessAgency"));
            // A non-admin gets the permission refusal, and no row is added.
            Assert.Equal("Bạn không có quyền thực hiện thao tác này", Text("txtResultMessAgency"));
            Assert.Null(Agency(name));
        }
    }
}
