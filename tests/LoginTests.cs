/*
 * End-to-end tests of the client's connection, registration, login, nickname and server-switch
 * screens, run against a Node server process that ServerFixture shares. All tests sit in the xUnit
 * collection "game", so none of them runs in parallel with another test in it. Each test drives
 * the client with the GameTest helpers: Run takes command strings that press named buttons or type
 * into fields, and Frames and Until advance the frame loop. It then checks panels, field text, log
 * lines and the PlayerPrefs the client saved. Restart and ServerOn9999 let a test cover a second
 * start of the client or a second server.
 */
using System;
using System.Diagnostics;
using System.IO;
using BestHTTP.SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class LoginTests : GameTest
    {
        /// <summary>
        /// The exact frame the server logs after a successful registration; counting it checks that
        /// a test caused exactly one registration.
        /// </summary>
        const string Registered = "[\"register\",{\"status\":0,\"message\":\"Đăng ký thành công\"}]";
        /// <summary>
        /// The message expected in txtLogNhapTen for a refused nickname; the theory cases of 3 and
        /// 21 letters lie just outside a 4 to 20 range, and "ab#cd" holds a special character.
        /// </summary>
        const string NicknameRule = "Tên có độ dài 4-20 ký tự và không có ký tự đặc biệt";

        public LoginTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void Connect_ShowsReconnectingWhileTheServerIsDown()
        {
            // The client must have connected at startup before the outage is simulated, or the
            // reconnect overlay would prove nothing.
            Assert.Contains("Conected !!!", Log);
            server.Stop();
            // The overlay is a prefab copy, so its name carries the "(Clone)" suffix that
            // Instantiate adds.
            Until(() => Active("Reconnecting(Clone)"));
            server.Start();
            Until(() => !Active("Reconnecting(Clone)"));
            // The restarted server has forgotten every account: its first one is the admin again.
            Register(ServerFixture.Admin);
        }

        [Fact]
        public void SwitchServer_HoldingTheLogoSwitchesAndLogInWorksOnTheNewServer()
        {
            // The using declaration kills the second server when the test ends, even after a
            // failed assert, so port 9999 is free for later runs.
            using var other = new ServerOn9999();
            PlayerPrefs.SetInt("soserver", 2); // chosen on an earlier run
            // 50 frames opens the panel and 20 frames does not (see the short-hold test), so the
            // hold threshold lies between the two.
            HoldLogo(50);
            Assert.True(Active("panelChangeLink"));
            // With soserver 2 saved, the panel opens already showing that server's address.
            Assert.Equal("192.168.1.44", Field("txtTenServer").text);
            Run("LogoChangeLink btnBack");
            Assert.False(Active("panelChangeLink"));

            HoldLogo(50);
            Run("LogoChangeLink btnServer3");
            Assert.Equal("192.168.1.6", Field("txtTenServer").text);
            Run("LogoChangeLink btnServerWeltemex");
            Assert.Equal("game.example", Field("txtTenServer").text);
            Run("LogoChangeLink btnServerOther");
            Assert.Equal("", Field("txtTenServer").text);
            // After the Other button empties the field, the typed address is combined with the
            // fixed port and path into the saved URL, and soserver becomes 4.
            Run("type txtTenServer 127.0.0.1", "LogoChangeLink btnChuyenServer");
            Assert.False(Active("panelChangeLink"));
            Assert.Equal("http://127.0.0.1:9999/api-gateway/", PlayerPrefs.GetString("server"));
            Assert.Equal(4, PlayerPrefs.GetInt("soserver"));

            // Registration waits for the socket to report Open on the new URL, so the request
            // cannot go out before the client has reconnected.
            Until(() => Managers.instance.manager.State == SocketManager.States.Open);
            LogInNewAccount();
            Assert.Equal(1, Count(Registered));
            // The new server's first account is its admin: the answer came from there.
            Assert.Equal("1", PlayerPrefs.GetString("usertype"));
        }

        [Fact]
        public void SwitchServer_ShortHoldDoesNotOpenThePanel()
        {
            HoldLogo(20);
            Assert.False(Active("panelChangeLink"));
        }

        [Fact]
        public void Register_MatchingPasswordsReturnToTheFilledLogInForm()
        {
            Run("LogIn btnRegister");
            Assert.True(Shown("panelRegister"));
            Assert.False(Shown("panelMain"));
            var name = NewName();
            Run("type txtTenDN_DK " + name, "type txtMatKhau_DK secret", "type txtNhapLaiMK_DK secret", "LogIn btnSuccess");
            Until(() => Shown("panelLogIn"));
            Assert.False(Shown("panelRegister"));
            Assert.Equal(name, Field("txtTenDN").text);
            Assert.Equal("secret", Field("txtMatKhau").text);
            // The password typed at registration fills the login field, but nothing is stored
            // under "password".
            Assert.Equal("", PlayerPrefs.GetString("password"));
            Assert.Equal("Đăng ký thành công", Text("txtLog"));
            Assert.Equal(1, Count(Registered));

            // Going back from the login form returns to the main panel, hides buttonBack and
            // clears the log text.
            Run("LogIn btnBack");
            Assert.True(Shown("panelMain"));
            Assert.False(Shown("panelLogIn"));
            Assert.False(Active("buttonBack"));
            Assert.Equal("", Text("txtLog"));
        }

        [Fact]
        public void Register_MismatchedPasswordsAreRefusedWithoutSending()
        {
            // "secreT" differs from "secret" only in case, so the comparison of the two fields is
            // case-sensitive.
            Run("LogIn btnRegister", "type txtTenDN_DK " + NewName(), "type txtMatKhau_DK secret", "type txtNhapLaiMK_DK secreT", "LogIn btnSuccess");
            Assert.Equal("Xác nhận mật khẩu không khớp", Text("txtLog"));
            Assert.Equal("", Field("txtMatKhau_DK").text);
            Assert.Equal("", Field("txtNhapLaiMK_DK").text);
            Assert.Equal("", PlayerPrefs.GetString("username"));
            // After 130 frames the refusal message has cleared, so it shows for less than that.
            Frames(130);
            Assert.Equal("", Text("txtLog"));
            Assert.True(Shown("panelRegister"));
        }

        [Fact]
        public void Register_EmptyNameShowsTheServersMessage()
        {
            // Typing nothing leaves the name empty; the refusal comes from the server, so Until
            // waits for its answer.
            Run("LogIn btnRegister", "type txtTenDN_DK", "type txtMatKhau_DK secret", "type txtNhapLaiMK_DK secret", "LogIn btnSuccess");
            Until(() => Text("txtLog") == "Tên đăng nhập và mật khẩu không được để trống");
            Assert.True(Shown("panelRegister"));
            Assert.True(Active("buttonBack"));
        }

        [Fact]
        public void LogIn_GoodLoginStoresTheProfileAndLoadsTheGame()
        {
            var name = EnterGame();
            // Next start on a device that kept only the login form's saved name.
            Restart(() =>
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.SetString("server", server.Url);
                PlayerPrefs.SetString("username", name);
            });
            Run("LogIn btnLogIn");
            Assert.True(Shown("panelLogIn"));
            Assert.Equal(name, Field("txtTenDN").text);
            Run("type txtMatKhau secret", "LogIn btnLogInNormal");
            WaitForGame();
            Assert.Equal(name, PlayerPrefs.GetString("name"));
            Assert.Equal(name, ProfileUser.Instance.nickname);
            // A fresh session token of 32 characters.
            Assert.Equal(32, PlayerPrefs.GetString("token").Length);
            Assert.Equal("1000000", PlayerPrefs.GetString("gold"));
            Assert.Equal("1000000", PlayerPrefs.GetString("diamond"));
            Assert.Equal("0", PlayerPrefs.GetString("usertype"));
            Assert.Equal("https://fanpage.example/game", PlayerPrefs.GetString("fanPageLink"));
            Assert.Equal(1, PlayerPrefs.GetInt("LogInStatus"));
            Assert.Equal("0900000000", Text("phoneNumber"));
        }

        [Theory]
        [InlineData("", "secret")]
        [InlineData("someone", "")]
        public void LogIn_EmptyFieldIsRefusedWithoutSending(string name, string password)
        {
            // Either field empty is refused without a request.
            Run("LogIn btnLogIn", "type txtTenDN " + name, "type txtMatKhau " + password, "LogIn btnLogInNormal");
            Assert.Equal("Lỗi đăng nhập, mời bạn đăng nhập lại", Text("txtLog"));
            Assert.Equal("", Field("txtMatKhau").text);
            // The loading panel stays at y 2000, where every refusal in this file leaves it.
            Assert.Equal(2000, Find<RectTransform>("panelLoadingWhenLogIn").localPosition.y);
            Frames(130);
            Assert.Equal("", Text("txtLog"));
        }

        [Fact]
        public void LogIn_WrongPasswordShowsTheServersMessage()
        {
            Register();
            // Only the password is typed, so this relies on Register leaving the login form filled
            // with the new name.
            Run("type txtMatKhau wrong", "LogIn btnLogInNormal");
            Until(() => Text("txtLog") == "Sai tên đăng nhập hoặc mật khẩu");
            Assert.Equal("", Field("txtMatKhau").text);
            Assert.Equal(2000, Find<RectTransform>("panelLoadingWhenLogIn").localPosition.y);
            Assert.False(Active("panelNhapTen"));
        }

        [Fact]
        public void LogOut_EndsTheSessionOnTheServer()
        {
            var name = LogInNewAccount();
            // After logging out, submitting a nickname is answered with the server's not-logged-in
            // message, so the session really ended there and the client stayed in scene 0.
            Run("LogIn btnLogOut", "type tenNV " + name, "LogIn btnNhapTen");
            Until(() => Text("txtLogNhapTen") == "Chưa đăng nhập");
            Assert.Equal("", Field("tenNV").text);
            Assert.Equal(2000, Find<RectTransform>("panelLoadingWhenLogIn").localPosition.y);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void Nickname_AccountWithoutOneChoosesItAndEntersTheGame()
        {
            var name = EnterGame();
            Assert.Equal(name, PlayerPrefs.GetString("name"));
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("abcdefghijklmnopqrstu")]
        [InlineData("ab#cd")]
        public void Nickname_OutsideTheRulesIsRefusedWithoutSending(string nickname)
        {
            // Every case needs a logged-in account that has no nickname yet.
            LogInNewAccount();
            Run("type tenNV " + nickname, "LogIn btnNhapTen");
            Assert.Equal(NicknameRule, Text("txtLogNhapTen"));
            Assert.Equal("", Field("tenNV").text);
            Assert.Equal(2000, Find<RectTransform>("panelLoadingWhenLogIn").localPosition.y);
        }

        [Fact]
        public void Facebook_SignsInAndLogsInAsAFacebookAccount()
        {
            Run("LogIn btnLogInFacebook");
            Until(() => Active("panelNhapTen"));
            Assert.Contains("Login Facebook !!!", Log);
            // In this test setup, Facebook sign-in yields the operating system's user name as the
            // account name.
            Assert.Equal(Environment.UserName, PlayerPrefs.GetString("fbName"));
            Assert.Equal(32, PlayerPrefs.GetString("token").Length);
        }

        [Fact]
        public void AutoLogin_SavedTokenEntersTheGameOnTheNextStart()
        {
            var name = EnterGame();
            // Restart without changes keeps the saved token, so the game loads with no button
            // pressed.
            Restart();
            WaitForGame();
            Assert.Equal(name, ProfileUser.Instance.nickname);
        }

        static InputField Field(string name)
        {
            return Find<InputField>(name);
        }

        static bool Shown(string panel)
        {
            // Panels slide into place instead of being toggled, and x 510 is the position of the
            // panel on screen; Active says only that the object is active.
            return Find<RectTransform>(panel).localPosition.x == 510;
        }

        static void HoldLogo(int frames)
        {
            // The logo's own press handlers and a mouse press at (300, 300) both take part; the
            // frames between press and release are the hold time.
            Run("LogoChangeLink Down", "mouse 300 300 down");
            Frames(frames);
            Run("mouse 300 300 up", "LogoChangeLink Up");
        }

        /// <summary>Registers and logs in an account that has no nickname yet.</summary>
        static string LogInNewAccount()
        {
            var name = Register();
            Run("LogIn btnLogInNormal");
            // panelNhapTen opens because the new account has no nickname, which is why callers can
            // type one next.
            Until(() => Active("panelNhapTen"));
            return name;
        }

        /// <summary>Quits the client and starts it again with the same settings (changed first, if asked).</summary>
        static void Restart(Action changeSettings = null)
        {
            // Quit, one Step, then Reset, so the old client is shut down before the settings
            // change and the new client reads them at startup.
            FrameLoop.Quit();
            FrameLoop.Step();
            FrameLoop.Reset();
            changeSettings?.Invoke();
            StartClient();
        }

        /// <summary>A second server stand-in on the fixed port that btnChuyenServer connects to.</summary>
        sealed class ServerOn9999 : IDisposable
        {
            readonly Process process;

            public ServerOn9999()
            {
                // Walks up from the test output directory to the folder holding Game.slnx, where
                // the server script lives.
                var root = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "Game.slnx"))) root = Path.GetDirectoryName(root);
                var info = new ProcessStartInfo("node", Path.Combine(root, "stubs", "server", "server.js")) { RedirectStandardOutput = true, RedirectStandardError = true };
                info.Environment["PORT"] = "9999";
                process = Process.Start(info);
                var line = process.StandardOutput.ReadLine();
                // Any first line other than the listening message means the server is unusable;
                // Dispose runs before the assert because a constructor that throws never hands the
                // using a value to dispose.
                if (line != "listening on 9999") Dispose();
                Assert.True(line == "listening on 9999", "port 9999, where btnChuyenServer connects, is taken");
            }

            public void Dispose()
            {
                if (!process.HasExited) process.Kill();
                // Waits for the process to end so port 9999 is released before the test returns.
                process.WaitForExit();
            }
        }
    }
}
