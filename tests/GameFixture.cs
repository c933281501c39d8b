// The one fixture every test shares: the server stand-in on a free port with short rounds, and
// the client started as the host starts it (scene 0 through the host's scenes), stepped frame by
// frame until a condition holds.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BestHTTP.SocketIO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<ServerFixture>
    {
    }

    public sealed class ServerFixture : IDisposable
    {
        /// <summary>The first account registered, so the server's admin (userType 1).</summary>
        public const string Admin = "admin" + "boss";
        public readonly int Port;
        readonly StringWriter log = new StringWriter();
        Process server;

        public ServerFixture()
        {
            System.Console.SetOut(log);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Start();
            FrameLoop.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("server", Url);
            GameTest.StartClient();
            GameTest.Register(Admin);
            FrameLoop.Quit();
            FrameLoop.Reset();
        }

        public string Url { get { return "http://127.0.0.1:" + Port + "/api-gateway/"; } }

        public string Log { get { return log.ToString(); } }

        public void Start()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Game.slnx"))) root = Path.GetDirectoryName(root);
            var info = new ProcessStartInfo("node", Path.Combine(root, "stubs", "server", "server.js")) { RedirectStandardOutput = true };
            info.Environment["PORT"] = Port.ToString();
            info.Environment["TAIXIU_BET_SECONDS"] = "3";
            info.Environment["TAIXIU_WAIT_SECONDS"] = "1";
            info.Environment["TAIXIU_RESULT_SECONDS"] = "3";
            server = Process.Start(info);
            server.StandardOutput.ReadLine();
        }

        public void Stop()
        {
            server.Kill();
            server.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }
    }

    /// <summary>Base of every test: a fresh client per test, driven through the console commands.</summary>
    public abstract class GameTest : IDisposable
    {
        static int accounts;
        protected readonly ServerFixture server;
        int logStart;

        protected GameTest(ServerFixture server)
        {
            this.server = server;
            FrameLoop.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("server", server.Url);
            logStart = server.Log.Length;
            StartClient();
        }

        /// <summary>Loads scene 0 as the host does and waits for the connection.</summary>
        internal static void StartClient()
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
            Until(() => Managers.instance != null && Managers.instance.manager != null && Managers.instance.manager.State == SocketManager.States.Open);
            Frames(2);
        }

        /// <summary>What the client logged since this test began.</summary>
        protected string Log { get { return server.Log.Substring(logStart); } }

        protected int Count(string text)
        {
            return Log.Split('\n').Count(l => l.Trim() == text);
        }

        protected static void Run(params string[] commands)
        {
            foreach (var c in commands)
            {
                Commands.Run(c);
                FrameLoop.Step();
            }
        }

        /// <summary>Steps frames, a millisecond of real time apiece, until the condition holds.</summary>
        protected static void Until(Func<bool> condition, double seconds = 15)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
                FrameLoop.Step();
                Thread.Sleep(1);
            }
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++) FrameLoop.Step();
        }

        protected static T Find<T>(string name)
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        protected static string Text(string name)
        {
            return Find<Text>(name).text;
        }

        protected static bool Active(string name)
        {
            return GameObject.Find(name) != null;
        }

        protected static GameManager Game { get { return GameManager.instance; } }

        protected static string NewName()
        {
            return "user" + Environment.ProcessId % 10000 + "x" + Interlocked.Increment(ref accounts);
        }

        /// <summary>Registers an account through the register form and returns its name.</summary>
        internal static string Register(string name = null)
        {
            name = name ?? NewName();
            Run("LogIn btnRegister", "type txtTenDN_DK " + name, "type txtMatKhau_DK secret", "type txtNhapLaiMK_DK secret", "LogIn btnSuccess");
            Until(() => Find<RectTransform>("panelLogIn").localPosition.x == 510);
            return name;
        }

        /// <summary>Registers, logs in and chooses a nickname, then waits for the game screen to start.</summary>
        protected string EnterGame()
        {
            var name = Register();
            Run("LogIn btnLogInNormal");
            Until(() => Active("panelNhapTen"));
            Run("type tenNV " + name, "LogIn btnNhapTen");
            WaitForGame();
            return name;
        }

        protected static void WaitForGame()
        {
            Until(() => SceneManager.GetActiveScene().buildIndex == 1 && GameManager.instance != null && Active("GameManager"));
            Until(() => Text("sectionId").StartsWith("#"));
        }

        public void Dispose()
        {
            FrameLoop.Quit();
            FrameLoop.Step();
            FrameLoop.Reset();
            Assert.DoesNotContain("Exception", Log);
        }
    }
}
