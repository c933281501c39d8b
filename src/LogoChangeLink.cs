/*
 * Lets the user switch game server through a panel that opens after a long press. Down starts and
 * Up stops the press counting done in FixedUpdate, and a press held long enough opens the panel
 * showing the server saved under soserver. The preset buttons and the free-text option only choose
 * a server. btnChuyenServer then saves the URL and number to PlayerPrefs and has Managers
 * reconnect to that URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoChangeLink : MonoBehaviour
{
    enum server86
    {
        none,
        weltemex,
        server2,
        server3
    }

    float _time;
    public InputField txtTenServer;
    public GameObject panelChangeLink;
    bool isEnablePanel;
    bool isClick;
    /// <summary>
    /// Server chosen in the panel; none means the host typed into txtTenServer is used.
    /// </summary>
    server86 selectedServer;

    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        // Counting runs only between Down and Up, and only while the internet is reachable.
        if (isClick && InternetConnection.InternetActive())
        {
            if (Input.GetMouseButton(0))
            {
                // Each fixed step with the mouse held adds 0.01, so the 0.5 threshold is reached
                // after 50 steps.
                _time += 0.01f;
            }

            // On release the count is checked once and reset; isEnablePanel stops the panel from
            // opening again while it is open.
            if (Input.GetMouseButtonUp(0) && !isEnablePanel)
            {
                Debug.Log(_time);
                if (_time >= 0.5f)
                {
                    isEnablePanel = true;
                    EnablePanelSelectLink();
                }
                _time = 0;
            }
        }
    }
    
    public void Down()
    {
        isClick = true;
        _time = 0;
    }
    
    public void Up()
    {
        isClick = false;
    }

    void EnablePanelSelectLink ()
    {
        isEnablePanel = true;
        panelChangeLink.SetActive(true);

        // Shows the stored choice: 1 to 3 are the presets. Any other value, such as 4 for a typed
        // host or 0 when nothing is stored, shows the host part of the saved server URL.
        switch (PlayerPrefs.GetInt("soserver"))
        {
            case 1:
                txtTenServer.text = "game.example";
                selectedServer = server86.weltemex;
                break;
            case 2:
                txtTenServer.text = "192.168.1.44";
                selectedServer = server86.server2;
                break;
            case 3:
                txtTenServer.text = "192.168.1.6";
                selectedServer = server86.server3;
                break;
            default:
                txtTenServer.text = new System.Uri(PlayerPrefs.GetString("server")).Host;
                selectedServer = server86.none;
                break;
        }
       
    }

    public void btnBack()
    {
        panelChangeLink.SetActive(false);
        isEnablePanel = false;
    }

    public void btnServerWeltemex()
    {
        txtTenServer.text = "game.example";
        selectedServer = server86.weltemex;
    }

    public void btnServer2()
    {
        txtTenServer.text = "192.168.1.44";
        selectedServer = server86.server2;
    }

    public void btnServer3()
    {
        txtTenServer.text = "192.168.1.6";
        selectedServer = server86.server3;
    }

    public void btnServerOther()
    {
        txtTenServer.text = string.Empty;
        selectedServer = server86.none;
    }

    public void btnChuyenServer()
    {
        if ( selectedServer == server86.weltemex ) {
            PlayerPrefs.SetString("server", "https://game.example:9999/api-gateway/");
            PlayerPrefs.SetInt("soserver", 1);
        } else if (selectedServer == server86.server2) {
            PlayerPrefs.SetString("server", "http://192.168.1.44:9999/api-gateway/");
            PlayerPrefs.SetInt("soserver", 2);
        } else if (selectedServer == server86.server3) {
            PlayerPrefs.SetString("server", "http://192.168.1.6:9999/api-gateway/");
            PlayerPrefs.SetInt("soserver", 3);
        } else {
            // A typed host is trimmed and put into a URL with the same port and path as the
            // presets; soserver 4 sends EnablePanelSelectLink to its default branch next time.
            PlayerPrefs.SetString("server", "http://" + txtTenServer.text.Trim() + ":9999/api-gateway/");
            PlayerPrefs.SetInt("soserver", 4);
        }
        // Managers closes the current connection and opens one to the saved URL.
        Managers.Instance.ConnectServer(PlayerPrefs.GetString("server"));
        if ( panelChangeLink.activeSelf ) {
            panelChangeLink.SetActive(false);
            isEnablePanel = false;
        }
    }
}
