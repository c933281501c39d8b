/*
 * Keeps one Socket.IO connection for the app and lets other scripts listen and emit through it. A
 * single instance survives scene loads. Start picks the server URL from PlayerPrefs and connects,
 * and ConnectServer can be called again to replace the connection with one to another URL. On each
 * connect it calls LogIn.LoginListener so the login handlers sit on the current socket, then sends
 * login_token when LogInStatus is 1. FixedUpdate and the socket events show a copy of the
 * reconnecting panel while the internet is unreachable or the server disconnects, and hide it once
 * the socket is open.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class Managers : MonoBehaviour
{
    #region Variables
    
    public static Managers instance;

    public GameObject LogIn;
    public GameObject panelReconnecting;

    private string linkServer;

    private SocketOptions options = new SocketOptions();
    
    public SocketManager manager;

    private Socket Socket;

    GameObject panelReconnectingCopy;

    #endregion

    #region Mono

    /// <summary>
    /// Returns the stored instance and searches the scene only when none is set; the result is null
    /// when no Managers exists.
    /// </summary>
    public static Managers Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Managers>();
            }
            return instance;
        }
    }

    void Awake ()
    {
        // A second Managers destroys its own GameObject so the first keeps the connection; the
        // kept instance is marked to survive scene loads.
        if (instance != null && instance.GetInstanceID() != GetInstanceID())
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start ()
    {
        linkServer = PlayerPrefs.GetString("server");
        // With no saved server, or only a single space, the built-in URL is used and soserver is
        // set to 1 so the server panel shows that preset as chosen. The URL itself is not saved.
        if (linkServer == null || linkServer == string.Empty || linkServer == " ")
        {
            linkServer = "https://game.example:9999/api-gateway/";
            PlayerPrefs.SetInt("soserver",1);
        }
        if ( LogIn == null ) {
            LogIn = GameObject.Find("LogIn").gameObject;
        }

        if ( panelReconnecting == null ){
             panelReconnecting = GameObject.Find("Reconnecting").gameObject;
        }
        
        Debug.Log (linkServer);

        ConnectServer (linkServer);

        if ( !InternetConnection.InternetActive () )
        {
            panelReconnecting.SetActive ( true );
        }
        // Keeps the device screen from sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;    
    }
	
    void FixedUpdate()
    {
        if ( !InternetConnection.InternetActive () )
        {
            // A copy is created under the Canvas object, at its centre, only while no copy exists,
            // so this check can run every fixed step without stacking panels.
            if ( panelReconnectingCopy == null)
            {
                panelReconnectingCopy = Instantiate ( panelReconnecting, new Vector3(0, 0, 0), Quaternion.identity , GameObject.Find("Canvas").gameObject.transform );
                panelReconnectingCopy.GetComponent<RectTransform>().localPosition = new Vector3 (0, 0, 0);
                panelReconnectingCopy.SetActive (true);
            }
        }else if ( manager.State == SocketManager.States.Open ) {
                HidePanelReconnecting ();
        }
    }

    public void OnApplicationQuit()
    {
        Socket.Disconnect();
        
    }

    #endregion

    /// <summary>
    /// Closes the previous manager before creating the new one. Listeners added through the methods
    /// below belong to the socket current at the time of the call, so the new socket starts without
    /// them, and LogIn adds its own again on connect.
    /// </summary>
    public void ConnectServer(string url)
    {
        if ( manager != null ) {
            manager.Close();
        }
        manager = new SocketManager(new Uri(url), options);
        Socket = manager.Socket;
        options.ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;
        Socket.On(SocketIOEventTypes.Connect, OnConnected);
	    Socket.On(SocketIOEventTypes.Disconnect, OnServerDisconnect);
        Socket.On(SocketIOEventTypes.Error, OnError);
        manager.Open();
    }

    /// <summary>
    /// Reuses the existing copy when there is one, otherwise creates it the same way FixedUpdate
    /// does.
    /// </summary>
    void ShowPanelReconnecting ()
    {
        if ( panelReconnectingCopy != null ) {
            panelReconnectingCopy.SetActive( true );
        }else{
            panelReconnectingCopy = Instantiate ( panelReconnecting, new Vector3(0, 0, 0), Quaternion.identity , GameObject.Find("Canvas").gameObject.transform );
            panelReconnectingCopy.GetComponent<RectTransform>().localPosition = new Vector3 (0, 0, 0);
            panelReconnectingCopy.SetActive (true);
        }
      
    }

    /// <summary>
    /// Hides the template panel as well as the copy, but only when a copy exists.
    /// </summary>
    void HidePanelReconnecting ()
    {
        if ( panelReconnectingCopy != null ) {
            panelReconnecting.SetActive(false);
            panelReconnectingCopy.SetActive(false);
        }
    }

    #region Socket Events

    void OnConnected(Socket socket, Packet packet, params object[] args){
        HidePanelReconnecting ();
        Debug.Log("Conected !!!");
        Debug.Log( manager.State );
        // LoginListener runs first so the login_token handler is on this socket before the request
        // it answers is sent.
        if ( LogIn != null ) {
            LogIn.GetComponent<LogIn>().LoginListener();
        }
        if ( PlayerPrefs.GetInt("LogInStatus") == 1)
        {
            var d = new Dictionary<string, object>();
            // The token saved by the last successful login is sent to log in without a password.
            d.Add("token", PlayerPrefs.GetString("token"));
            ClientSendEventToServer("login_token", d);
        }
	}

    void OnReconnect(Socket socket, Packet packet, params object[] args){
        HidePanelReconnecting ();
        Debug.Log( "Reconected !!!" );
	}

	void OnServerDisconnect(Socket socket, Packet packet, params object[] args){
		Debug.Log("Disconnected !!!");
        ShowPanelReconnecting ();
	}

    void OnError(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Error !!!");
        Debug.Log( manager.State );
    }


    /// <summary>
    /// The handler is attached to the socket that is current at the time of the call.
    /// </summary>
    public void ClientListenEventFromServer (string e, SocketIOCallback c) {
        Socket.On(e, c);
    }

    public void ClientListenEventFromServer_Once (string e, SocketIOCallback c)
    {
        Socket.Once(e ,c);
    }

    /// <summary>
    /// Removes only the given callback from the event; ClientListenEventFromServer_Off removes
    /// every handler of the event.
    /// </summary>
    public void ClientListenEventFromServer_OffCallback (string e, SocketIOCallback c) {
        Socket.Off(e, c);
    }

    public void ClientListenEventFromServer_Off (string e) {
        Socket.Off(e);
    }

    public void ClientSendEventToServer (string e, Dictionary<string, object> d)
    {
        // Emits the event with the dictionary as its payload on the current socket.
        Socket.Emit(e, d);
    }

    public void ClientSendNoEvent(string e) {
        Socket.Emit(e);
    }
    #endregion

}
