/*
 * Drives the start screen: account sign-in, registration, Facebook sign-in and choosing a
 * nickname, all over the Socket.IO connection that Managers owns. Buttons build a dictionary and
 * emit it through Managers. The server's replies to login, login_token, register and
 * register_nickname come back to OnLogIn, OnRegister and OnRegisterNickname. Each handler reads a
 * status from the object at index 1 of the parsed reply, and 0 means success. Panels are shown and
 * hidden by moving their RectTransform between posEnable and the off-screen posDisable.
 * PlayerPrefs holds the shared state: LogInStatus set to 1 after a complete login makes Managers
 * send the saved token as login_token on the next connect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;

public class LogIn : MonoBehaviour
{
    struct profileUser
    {
        public string type;
        public string userName;
        public string pass;
    }

    enum typeLogIn
    {
        ACCOUNT,
        FACEBOOK
    }

    public struct echo
    {
        public string content;
    }

    #region Variables

    /// <summary>
    /// LogInStatus as read when LoginListener ran; CheckLogIn uses it to decide whether panelMain
    /// is shown.
    /// </summary>
    private int LoginStatus;
    public GameObject panelMain ;

    /// <summary>
    /// Status of the last login or login_token reply, 0 for success.
    /// </summary>
    private int _statusLogin;

    private int countReLogin = 0;

    public GameObject panelLoadAutoLogin;

    [Header ("LogIn")]
    public InputField txtTenDN;
    public InputField txtMatKhau;

    [Header ("Register")]
    public InputField txtTenDN_DK;
    public InputField txtMatKhau_DK;
    public InputField txtNhapLaiMK_DK;

    [Header ("Other")]
    public GameObject panelLogIn;
    public GameObject panelRegister;
    public GameObject panelNhapTen;
    public GameObject buttonBack;
    public GameObject panelLoadingWhenLogIn;
    public Text txtLog;

    public InputField tenNV;
    public Text txtLogNhapTen;

    /// <summary>
    /// Characters a nickname may not contain; btnNhapTen rejects any name in which IndexOfAny finds
    /// one of them.
    /// </summary>
    private readonly char[] badChars = { '[', ']', '{', '}', '!', '@', '#', '$', '%', '.', '&', '*', '(', ')' };

    /// <summary>
    /// Panels are not deactivated here: they are shown by moving them to posEnable and hidden by
    /// moving them to posDisable, far outside the visible area.
    /// </summary>
    private Vector3 posEnable = new Vector3(510f, 189f, 0);
    private Vector3 posDisable = new Vector3(1000f, 2000, 0);

    #endregion

    #region Mono

    void Awake()
    {
        // The guard skips Init when the SDK is already initialised, for example when another
        // instance of this script ran before.
        if (!FB.IsInitialized) {
            FB.Init( FBInitCallback , OnHideUnity);
        }
    }

    /// <summary>
    /// Pauses game time while the Facebook UI hides the game (isGameShown false) and resumes normal
    /// speed when the game is shown again.
    /// </summary>
    private void OnHideUnity( bool isGameShown ) {
        if ( isGameShown ) {
            Time.timeScale = 1f;
        } else {
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// Called when FB.Init finishes; ActivateApp is only called when initialisation succeeded.
    /// </summary>
    private void FBInitCallback () {
        if ( FB.IsInitialized ) {
            FB.ActivateApp();
            Debug.Log("In it Facebook");
        } else {
            Debug.LogError ("Failed to Initialize the Facebook SDK");
        }
    }

    // Use this for initialization
	void Start ()
    {
        // Off(e) removes every handler of these events from the current socket, so handlers added
        // by an earlier instance of this script are dropped before the fresh ones below are added.
        Managers.Instance.ClientListenEventFromServer_Off("register");
        Managers.Instance.ClientListenEventFromServer_Off("login");
        Managers.Instance.ClientListenEventFromServer_Off("login_token");
        Managers.Instance.ClientListenEventFromServer_Off("register_nickname");
        if (txtLog == null) {
            txtLog = GameObject.Find ("txtLog").gameObject.GetComponent<Text>();
        }
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run counts as logged out: the
        // main panel is shown and both fields are filled from the saved values, which are empty
        // when none exist.
        if ( PlayerPrefs.GetInt("LogInStatus") == 0 )
        {
            panelMain.GetComponent<RectTransform>().localPosition = posEnable;
            txtTenDN.text = PlayerPrefs.GetString("username");
            txtMatKhau.text = PlayerPrefs.GetString("password");
        }
        // The loading panel is hidden by moving it to y 2000 and shown by moving it to the origin;
        // every reply handler hides it first.
        if ( panelLoadingWhenLogIn != null ) {
            panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
        }
        panelRegister.GetComponent<RectTransform>().localPosition = posDisable;
        panelLogIn.GetComponent<RectTransform>().localPosition = posDisable;

        // login_token is not listened to here; LoginListener adds it, together with these three,
        // each time the socket connects.
        Managers.Instance.ClientListenEventFromServer("login", OnLogIn);
        Managers.Instance.ClientListenEventFromServer("register", OnRegister);
        Managers.Instance.ClientListenEventFromServer("register_nickname", OnRegisterNickname);

    }

    #endregion

    public void LoginListener ()
    {
        // The auto-login panel stays visible until CheckLogIn hides it at the end of the frame.
        if ( panelLoadAutoLogin != null )
        {
            panelLoadAutoLogin.SetActive(true);
        }
        // Runs on every connect, also on the new socket after a server switch: each listener is
        // taken off before it is added, so none is added twice on one socket.
        Managers.Instance.ClientListenEventFromServer_OffCallback("login_token", OnLogIn);
        Managers.Instance.ClientListenEventFromServer_OffCallback("login", OnLogIn);
        Managers.Instance.ClientListenEventFromServer_OffCallback("register", OnRegister);
        Managers.Instance.ClientListenEventFromServer_OffCallback("register_nickname", OnRegisterNickname);
        Managers.Instance.ClientListenEventFromServer("login_token", OnLogIn);
        Managers.Instance.ClientListenEventFromServer("login", OnLogIn);
        Managers.Instance.ClientListenEventFromServer("register", OnRegister);
        Managers.Instance.ClientListenEventFromServer("register_nickname", OnRegisterNickname);
        // CheckLogIn places panelMain by this value: with status 1 it stays hidden while Managers
        // logs in by token right after this call.
        LoginStatus = PlayerPrefs.GetInt("LogInStatus");
        StartCoroutine( CheckLogIn () );
    }

    /// <summary>
    /// Clears the message in txtLog 2.5 seconds after it was shown; started after each error
    /// message.
    /// </summary>
    public IEnumerator DisablePanelDialog ()
    {
        yield return new WaitForSeconds(2.5f);
        if ( txtLog != null ) {
            txtLog.text = string.Empty;
        }
    }

    #region Socket Events

    private void OnConnected(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Conected !!!");
    }

    private void OnServerDisconnect (Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Disconnected !!!");
    }

    private void OnRegisterNickname(Socket socket, Packet packet, params object[] args)
    {
        // The reply object sits at index 1 of the parsed array; status 0 means the nickname was
        // accepted.
        var N = JSON.Parse(packet.ToString());
        Debug.Log(N);
        var status = N[1]["status"].AsInt;
        if ( panelLoadingWhenLogIn != null )
        {
            panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
        }
        if (status == 0)
        {
            // The account is now complete, so LogInStatus 1 lets Managers log in by token on later
            // connects; scene 1 is loaded at once.
            PlayerPrefs.SetInt("LogInStatus", 1);
            SceneManager.LoadScene( 1 );
        }
        else
        {
            // On rejection the server's message is shown and the name field is emptied for a new
            // try.
            txtLogNhapTen.text = N[1]["message"];
            tenNV.text = string.Empty;
        }
    }

    private void OnEcho(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Echo !!!");
    }

    private void OnError(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Error !!!");
    }

    /// <summary>
    /// Handles replies to both login and login_token, because LoginListener binds both events to
    /// this method.
    /// </summary>
    private void OnLogIn(Socket socket, Packet packet, params object[] args)
    {
        var N = JSON.Parse(packet.ToString());

        _statusLogin = N[1]["status"].AsInt;

        if ( panelLoadingWhenLogIn != null ) {
            panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
        }

        if (_statusLogin == 0)
        {
            var user    = N[1]["userInfo"];
            var config  = N[1]["appConfig"];

            // This overwrites the token key: after a Facebook login it held the Facebook access
            // token stored by AuthCallback, and from here on it holds the token the server
            // returned, which Managers sends as login_token.
            PlayerPrefs.SetString("token", user["token"]);
            string name = user["nickname"];
            PlayerPrefs.SetInt("userId", user["userId"].AsInt);
            ProfileUser.Instance.setInfo(user["nickname"],user["userId"],user["token"],user["gold"].AsLong,user["diamond"].AsLong,user["userType"].AsInt);

            // Gold and diamond are stored as the reply's text, while setInfo above receives them
            // as long values.
            PlayerPrefs.SetString("gold", user["gold"]);
            PlayerPrefs.SetString("diamond", user["diamond"]);
            PlayerPrefs.SetString("name", user["nickname"]);

            PlayerPrefs.SetString("fanPageLink", config["fanPageLink"]);
            PlayerPrefs.SetString("messageLink", config["messageLink"]);
            PlayerPrefs.SetString("phoneNumber", config["phoneNumber"]);

            // A blank or whitespace-only nickname opens the nickname panel, and LogInStatus is not
            // set to 1 here, so token login on connect waits until OnRegisterNickname succeeds.
            if (string.IsNullOrWhiteSpace(name))
            {
                if ( panelNhapTen != null )
                {
                    panelNhapTen.SetActive(true);
                }
            }
            else
            {
                // Only a login whose account has a nickname marks the device as logged in before
                // scene 1 loads.
                PlayerPrefs.SetInt("LogInStatus", 1);
                if ( panelLoadingWhenLogIn != null ) {
                    panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                }
                SceneManager.LoadScene( 1 );
            }
        }
        else
        {
            // The failure handling runs only when txtLog is set: the message is shown, the
            // password field is emptied and the message is cleared after 2.5 seconds.
            if ( txtLog != null ) {
                txtLog.text = N[1]["message"];
                if ( !buttonBack.activeSelf ) {
                    buttonBack.SetActive(true);
                }
                txtMatKhau.text = string.Empty;
                StartCoroutine( DisablePanelDialog () );
            }
        }
    }

    /// <summary>
    /// On a successful register reply the user is moved straight to the login panel with its fields
    /// filled.
    /// </summary>
    private void OnRegister(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log(packet);
        var N = JSON.Parse(packet.ToString());

        var status = N[1]["status"].AsInt;

        if ( panelLoadingWhenLogIn != null ) {
            panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
        }

        if (status == 0)
        {
            // Each reference that is missing is looked up again before use, by object name for the
            // panels and by tag for the input fields.
            if ( panelRegister != null ) {
                panelRegister.GetComponent<RectTransform>().localPosition = posDisable;
            } else {
                panelRegister = GameObject.Find("PanelRegister").gameObject;
                panelRegister.GetComponent<RectTransform>().localPosition = posDisable;
            }
            if ( panelLogIn != null ) {
                panelLogIn.GetComponent<RectTransform>().localPosition = posEnable;
            } else {
                panelLogIn = GameObject.Find("PanelLogIn").gameObject;
                panelLogIn.GetComponent<RectTransform>().localPosition = posEnable;
            }
            if ( txtTenDN != null ) {
                // btnSuccess saved the chosen name under username before sending, so this fills in
                // the registered name. The password comes from the register form because
                // btnSuccess stores it only as empty.
                txtTenDN.text = PlayerPrefs.GetString("username");
            } else {
                txtTenDN = GameObject.FindGameObjectWithTag("txtTenDN").gameObject.GetComponent<InputField>();
                txtTenDN.text = PlayerPrefs.GetString("username");
            }
            if ( txtMatKhau != null ) {
                txtMatKhau.text = txtMatKhau_DK.text;
            } else {
                txtMatKhau = GameObject.FindGameObjectWithTag("txtMK").gameObject.GetComponent<InputField>();
                txtMatKhau.text = txtMatKhau_DK.text;
            }
            txtLog.text = N[1]["message"];
        }
        else
        {
            // On failure the back button is shown so the user can leave the register panel.
            if ( buttonBack != null ) {
                buttonBack.SetActive(true);
            }
            if ( txtLog != null ) {
                txtLog.text = N[1]["message"];
            } else {
                txtLog = GameObject.Find ("txtLog").gameObject.GetComponent<Text>();
                if ( txtLog.text != null ) {
                    txtLog.text = N[1]["message"];
                }
            }
        }

    }

    #endregion

    #region Facebook Events

    private void AuthCallback(ILoginResult result) {
        // The loading panel is shown before the outcome of the dialog is checked.
        if ( panelLoadingWhenLogIn != null ) {
            panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        }
        if (FB.IsLoggedIn) {
            // The profile request runs separately; ProfileCallback stores its result, and the
            // server login below does not wait for it.
            FB.API("/me", HttpMethod.GET, ProfileCallback);
            PlayerPrefs.SetString("token", AccessToken.CurrentAccessToken.TokenString);
            var d = new Dictionary<string, object>();
            // A Facebook login sends an empty user name and the Facebook access token in the
            // password field, with type FACEBOOK. The reply reaches OnLogIn like an account login.
            d.Add("userName", string.Empty);
            d.Add("password", PlayerPrefs.GetString("token"));
            d.Add("type", "FACEBOOK");
            Managers.Instance.ClientSendEventToServer("login", d);
            Debug.Log("Login Facebook !!!");
        }
        else{
            Debug.LogWarning("User cancelled login");
        }
    }
     
    private void ProfileCallback(IResult result) {
        // id and name are saved only when the request returned no error.
        if (result.Error == null) {

            PlayerPrefs.SetString("fbId", result.ResultDictionary["id"].ToString());
            PlayerPrefs.SetString("fbName", result.ResultDictionary["name"].ToString());
        }
    }

    #endregion

    #region coroutine

    IEnumerator CheckLogIn ()
    {
        // Waits until the end of the current frame, then hides the auto-login panel and places
        // panelMain: hidden when LoginStatus is 1, shown otherwise.
        yield return new WaitForEndOfFrame();
        if ( panelLoadAutoLogin != null ) {
            panelLoadAutoLogin.SetActive(false);
        } 
        if ( LoginStatus == 1 ) {
            panelMain.GetComponent<RectTransform>().localPosition = posDisable;
        } else {
            panelMain.GetComponent<RectTransform>().localPosition = posEnable;
        }

    }

    #endregion

    #region Button


    /// <summary>
    /// Opens the login panel from the main one and fills its fields from the saved username and
    /// password.
    /// </summary>
    public void btnLogIn()
    {
        panelMain.GetComponent<RectTransform>().localPosition = posDisable;
        panelLogIn.GetComponent<RectTransform>().localPosition = posEnable;
        buttonBack.SetActive(true);

        if ( txtTenDN != null ) {
            txtTenDN.text = PlayerPrefs.GetString("username");
        }
        if ( txtMatKhau != null ) {
            txtMatKhau.text = PlayerPrefs.GetString("password");
        }
    }

    public void btnLogInNormal ()
    {
        // Both fields must be non-empty, though a single space passes this check. Valid input
        // shows the loading panel, and the reply handler hides it again.
        if (txtTenDN.text != null && txtTenDN.text != string.Empty && txtMatKhau.text != null && txtMatKhau.text != string.Empty)
        {
            var d = new Dictionary<string, object>();
            d.Add("userName", txtTenDN.text);
            d.Add("password", txtMatKhau.text);
            d.Add("type", "ACCOUNT");
            // uid and token are sent empty for an account login.
            d.Add("uid", string.Empty);
            d.Add("token", string.Empty);
            panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            Managers.Instance.ClientSendEventToServer("login", d);
        }
        else
        {
            // Empty input shows a fixed message, clears the password and clears the message after
            // 2.5 seconds.
            txtLog.text = "Lỗi đăng nhập, mời bạn đăng nhập lại";
            txtMatKhau.text = string.Empty;
            StartCoroutine (DisablePanelDialog ());
        }
    }

    public void btnRegister()
    {
        // Opening the register panel always starts from empty fields.
        txtTenDN_DK.text = string.Empty;
        txtMatKhau_DK.text = string.Empty;
        txtNhapLaiMK_DK.text = string.Empty;
        panelRegister.GetComponent<RectTransform>().localPosition = posEnable;
        buttonBack.SetActive(true);
        panelMain.GetComponent<RectTransform>().localPosition = posDisable;
    }

    public void btnSuccess()
    {
        // Only the password and its confirmation are compared; empty fields are not rejected here.
        if (txtNhapLaiMK_DK.text == txtMatKhau_DK.text)
        {
            var d = new Dictionary<string, object>();
            d.Add("userName", txtTenDN_DK.text);
            d.Add("password", txtMatKhau_DK.text);
            d.Add("type", "ACCOUNT");
            Managers.Instance.ClientSendEventToServer("register", d);
            // The name is saved before the reply arrives so OnRegister can put it into the login
            // form.
            PlayerPrefs.SetString("username", txtTenDN_DK.text);
            // The password is not kept on the device: one an earlier run stored is cleared.
            PlayerPrefs.SetString("password", string.Empty);
        }
        else
        {
            txtLog.text = "Xác nhận mật khẩu không khớp";
            txtMatKhau_DK.text = string.Empty;
            txtNhapLaiMK_DK.text = string.Empty;
            StartCoroutine ( DisablePanelDialog () );
        }
    }

    public void btnLogInFacebook () {
        LogInFaceBook   ();
    }

    #region Facebook

    void LogInFaceBook () {
        // Requests these three read permissions; the result goes to AuthCallback.
        FB.LogInWithReadPermissions( new List<string>() { "public_profile", "email", "user_friends" }, AuthCallback);
    }

    #endregion

	public void btnBack()
    {
        // Returns to the main panel from login or register, hides the back button and both
        // sub-panels, and clears any message.
        panelMain.GetComponent<RectTransform>().localPosition = posEnable;
        buttonBack.SetActive(false);
        panelRegister.GetComponent<RectTransform>().localPosition = posDisable;
        panelLogIn.GetComponent<RectTransform>().localPosition = posDisable;
        if ( txtLog != null ) {
            txtLog.text = string.Empty;
        }
    }

    public void btnNhapTen()
    {
        // Accepts a name of 4 to 20 characters with none of badChars: "abc" fails on length,
        // "player.1" fails on '.', and "player1" (7 characters) passes.
        if ( tenNV.text != null && tenNV.text != string.Empty && tenNV.text.Length >= 4 && tenNV.text.Length <= 20 && tenNV.text.IndexOfAny(badChars) < 0 )
        {
            var d = new Dictionary<string, object>();
            d.Add("nickname", tenNV.text);
            Managers.Instance.ClientSendEventToServer("register_nickname", d);
            // The name is stored locally before the server confirms it; OnRegisterNickname handles
            // the reply.
            PlayerPrefs.SetString("name", tenNV.text);
            if ( panelLoadingWhenLogIn != null ) {
                panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            }
        } else {
            tenNV.text = string.Empty;
            txtLogNhapTen.text = "Tên có độ dài 4-20 ký tự và không có ký tự đặc biệt";
        }
    }

    public void btnLogOut()
    {
        var d = new Dictionary<string, object>();
        // Sends the text currently in the login name field as the user to log out.
        d.Add("userName", txtTenDN.text);
        Managers.Instance.ClientSendEventToServer("logout", d);
    }

    #endregion
}
