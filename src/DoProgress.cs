/*
 * Handles the button events of a lobby that hosts a Tai Xiu betting panel, the mini poker, 3 cay
 * and cao thap mini games, and the profile, agency, gift code and currency panels. Nearly every
 * method reads or writes shared state on the GameManager singleton, such as the two running
 * stakes, the selected side idSet, room ids and types, and panel references. Server traffic goes
 * through Managers.Instance as named events, some carrying a dictionary of parameters. A Tai Xiu
 * stake is built with ClickNumber, doProgress or ProgressOneNumber and shown on btnButton through
 * _toPrettyString. SetDoor then sends the stakes and clears them. The private checkPosition flag
 * links hideGamePlayTaiXiu, closeButton and the mini game openers, and decides whether the next
 * hide call hides the Tai Xiu panel or brings it back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
public class DoProgress : MonoBehaviour
{

    /// <summary>
    /// Decides what the next hideGamePlayTaiXiu call does. False means it leaves the Tai Xiu room
    /// and hides the panel; true means it switches to room type 0 and shows the panel.
    /// hideGamePlayTaiXiu flips it on every call, while closeButton and the three mini game openers
    /// force it to true.
    /// </summary>
    bool checkPosition = false;
    //su kien nut dat , va cho phep dat
    public void clickOrderButton(int id)
    {
        // Betting input is accepted only while GameManager.indexState is 0. Any other state
        // ignores the tap and leaves stakes, labels and panels untouched.
        if (GameManager.instance.indexState != 0) return;
        // Moves the Tai Xiu panel to y -39, the position this class uses to show it (800 is where
        // it hides it), then opens the stake entry panel.
        GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -39, 0);
        GameManager.instance.panelSetMoney.SetActive(true);
        // The id picks which side later stake input goes to. With id 0, idSet becomes 0 and
        // ClickNumber, doProgress and ProgressOneNumber then write currentDepositsTai and the
        // label of btnButton[0]. Any other id makes idSet 1 and routes them to currentDepositsXiu
        // and btnButton[1]. In each branch the tapped button is disabled and shows 0, and the
        // other button is re-enabled with its Đặt label.
        if (id == 0)
        {
            GameManager.instance.idSet = 0;
            GameManager.instance.currentDepositsXiu = 0;
            GameManager.instance.btnButton[0].GetComponent<Button>().enabled = false;
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[1].GetComponent<Button>().enabled = true;
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        else
        {
            GameManager.instance.idSet = 1;
            GameManager.instance.currentDepositsTai = 0;
            GameManager.instance.btnButton[1].GetComponent<Button>().enabled = false;
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[0].GetComponent<Button>().enabled = true;
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";

        }
    }
    //button set tiền
    public void ClickNumber(int amount)
    {
        if (GameManager.instance.indexState != 0) return;
        // The selected side's running total grows by amount on each tap, so tapping 10000 twice
        // from 0 gives 20000.
        if (GameManager.instance.idSet == 0)
        {
            // The add is allowed only while the current total prints with at most nine characters.
            // A total of 999999999 still takes one more add, but 1000000000 or more refuses all
            // further adds.
            if (GameManager.instance.currentDepositsTai.ToString().Length <= 9)
            {
                GameManager.instance.currentDepositsTai += amount;
                // Every accepted add also copies put_DepositsTai1 into put_DepositsTai2, whatever
                // the amount.
                GameManager.instance.put_DepositsTai2 = GameManager.instance.put_DepositsTai1;
                // The label is rebuilt from the new total. For example, adding 10000 to 5000 shows
                // " 15,000", with the current culture's group separator.
                GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(GameManager.instance.currentDepositsTai);
            }
        }
        else
        {
            // Same nine-character limit and accumulation for the other side, writing
            // currentDepositsXiu and btnButton[1].
            if (GameManager.instance.currentDepositsXiu.ToString().Length <= 9)
            {
                GameManager.instance.currentDepositsXiu += amount;
                GameManager.instance.put_DepositsXiu2 = GameManager.instance.put_DepositsXiu1;
                GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(GameManager.instance.currentDepositsXiu);

            }
        }
    }

    //ham xu li tien dat cuoc enter
    public void doProgress(int amount)
    {
        // Replaces the stake rather than adding to it. The side's total and its text are zeroed
        // first, so the nine-character check always passes and the stake becomes exactly amount;
        // for example, 50000 shows " 50,000". Unlike ClickNumber, there is no indexState guard,
        // and an idSet other than 0 or 1 changes nothing.
        if (GameManager.instance.idSet == 0)
        {
            GameManager.instance.currentDepositsTai = 0;
            GameManager.instance._strDepositsTai = string.Empty;
            if (GameManager.instance.currentDepositsTai.ToString().Length <= 9)
            {
                Debug.Log("aount" + amount);
                GameManager.instance.currentDepositsTai += amount;
                Debug.Log("deposit tai" + GameManager.instance.currentDepositsTai);
                GameManager.instance._strDepositsTai = _toPrettyString(GameManager.instance.currentDepositsTai);
                GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._strDepositsTai;
            }
        }
        else if (GameManager.instance.idSet == 1)
        {
            GameManager.instance.currentDepositsXiu = 0;
            GameManager.instance._strDepositsXiu = string.Empty;
            if (GameManager.instance.currentDepositsXiu.ToString().Length <= 9)
            {
                GameManager.instance.currentDepositsXiu += amount;
                GameManager.instance._strDepositsXiu = _toPrettyString(GameManager.instance.currentDepositsXiu);
                GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._strDepositsXiu;


            }
        }
    }

    //ham gui du lieu len server
    public void SetDoor()
    {
        Debug.Log("stae" + GameManager.instance.indexState);
        // Nothing is sent outside betting state 0, so stakes typed during another state stay in
        // place until a later call clears them.
        if (GameManager.instance.indexState != 0) return;

        Debug.Log("dat tai");
        // Both stakes go out in one tai_xiu_put event as a nested taiXiuPutted dictionary with
        // keys tai and xiu. The event also carries roomType, taken from GameManager.convertMoney,
        // which the convertMoney method toggles between 0 and 1. The unselected side is sent with
        // whatever value it currently holds.
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        Dictionary<string, object> taiXiuPutted = new Dictionary<string, object>();
        taiXiuPutted.Add("tai", GameManager.instance.currentDepositsTai);
        taiXiuPutted.Add("xiu", GameManager.instance.currentDepositsXiu);
        extraParameters.Add("roomType", GameManager.instance.convertMoney);
        extraParameters.Add("taiXiuPutted", taiXiuPutted);
        Managers.Instance.ClientSendEventToServer("tai_xiu_put", extraParameters);

        // After sending, the selected side's button is re-enabled and gets its Đặt label back, but
        // only when that side's stake was nonzero. A zero stake leaves the button as
        // clickOrderButton left it, disabled and showing 0.
        if (GameManager.instance.idSet == 0)
        {
            if (GameManager.instance.currentDepositsTai != 0)
            {
                GameManager.instance.btnButton[0].GetComponent<Button>().enabled = true;
                GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
            }
        }
        else
        {
            if (GameManager.instance.currentDepositsXiu != 0)
            {
                GameManager.instance.btnButton[1].GetComponent<Button>().enabled = true;
                GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";

            }
        }
        // When panelSetMoney is missing, the method returns here and both stakes keep their
        // values. Otherwise the panel closes and both stakes reset to 0 for the next round of
        // entry.
        if (GameManager.instance.panelSetMoney == null)
        {
            return;
        }
        else
        {
            GameManager.instance.panelSetMoney.SetActive(false);

        }
        GameManager.instance.currentDepositsTai = GameManager.instance.currentDepositsXiu = 0;
    }

    /// <summary>
    /// Switches stake entry to the otherNumber input mode. It clears both stakes and their text,
    /// shows 0 on the selected side's button and Đặt on the other, hides objSetMoney and shows the
    /// otherNumber object. OrderQuickly performs the same resets and swaps the two objects back, so
    /// the two methods toggle between input modes.
    /// </summary>
    public void otherNumber()
    {
        GameManager.instance._strDepositsTai = GameManager.instance._strDepositsXiu = string.Empty;
        GameManager.instance.currentDepositsXiu = GameManager.instance.currentDepositsTai = 0;
        // Two separate ifs rather than if/else, so an idSet other than 0 or 1 leaves both labels
        // unchanged while the stakes are still cleared.
        if (GameManager.instance.idSet == 0)
        {
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        if (GameManager.instance.idSet == 1)
        {
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";

        }
        GameManager.instance.objSetMoney.SetActive(false);

        GameManager.instance.otherNumber.SetActive(true);


    }
    /// <summary>
    /// Mirror of otherNumber: the same resets of both stakes, both text fields and both labels, but
    /// objSetMoney is shown and otherNumber hidden.
    /// </summary>
    public void OrderQuickly()
    {
        GameManager.instance._strDepositsTai = GameManager.instance._strDepositsXiu = string.Empty;
        GameManager.instance.currentDepositsXiu = GameManager.instance.currentDepositsTai = 0;
        if (GameManager.instance.idSet == 0)
        {
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        if (GameManager.instance.idSet == 1)
        {
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        GameManager.instance.objSetMoney.SetActive(true);
        GameManager.instance.otherNumber.SetActive(false);
    }
    /// <summary>
    /// Appends one typed digit string to the selected stake by text concatenation and parses the
    /// result; for example, stake 120 with id "5" becomes 1205. Digits are accepted only while the
    /// bowl object is active in the hierarchy; indexState is not checked. The nine-character check
    /// before appending keeps the result at ten digits at most, inside long. id must be numeric,
    /// because long.Parse throws FormatException otherwise.
    /// </summary>
    public void ProgressOneNumber(string id)
    {
        string digits = string.Empty;
        if (checkBowlActive() == true)
        {
            if (GameManager.instance.idSet == 0)
            {
                if (GameManager.instance.currentDepositsTai.ToString().Length <= 9)
                {
                    digits = GameManager.instance.currentDepositsTai.ToString() + id;
                    GameManager.instance.currentDepositsTai = long.Parse(digits);
                    GameManager.instance._strDepositsTai = _toPrettyString(GameManager.instance.currentDepositsTai);
                    GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._strDepositsTai;
                }
            }
            else
            {
                if (GameManager.instance.currentDepositsXiu.ToString().Length <= 9)
                {
                    digits = GameManager.instance.currentDepositsXiu.ToString() + id;
                    GameManager.instance.currentDepositsXiu = long.Parse(digits);
                    GameManager.instance._strDepositsXiu = _toPrettyString(GameManager.instance.currentDepositsXiu);
                    GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._strDepositsXiu;

                }
            }
        }
    }
    /// <summary>
    /// Removes the last digit of the selected stake, so 1205 becomes 120 and any single-digit stake
    /// becomes 0. The label and the _str field use GameManager's own _toPrettyString rather than
    /// this class's. There is no indexState or bowl guard, so this works in any state.
    /// </summary>
    public void ReturnLastNumber()
    {
        string digits = string.Empty;
        if (GameManager.instance.idSet == 0)
        {
            digits = GameManager.instance.currentDepositsTai.ToString();
            if (digits.Length > 1)
                digits = digits.Trim().Substring(0, digits.Length - 1);
            else
            {
                digits = "0";
            }
            GameManager.instance.currentDepositsTai = long.Parse(digits);
            GameManager.instance._strDepositsTai = GameManager.instance._toPrettyString(GameManager.instance.currentDepositsTai);
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._toPrettyString(GameManager.instance.currentDepositsTai);

        }
        else
        {
            digits = GameManager.instance.currentDepositsXiu.ToString();
            if (digits.Length > 1)
                digits = digits.Trim().Substring(0, digits.Length - 1);
            else
            {
                digits = "0";
            }
            GameManager.instance.currentDepositsXiu = long.Parse(digits);

            GameManager.instance._strDepositsXiu = GameManager.instance._toPrettyString(GameManager.instance.currentDepositsXiu);
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._toPrettyString(GameManager.instance.currentDepositsXiu);
        }
    }

    /// <summary>
    /// Cancels stake entry: closes the panel, zeroes both stakes, and re-enables both buttons with
    /// their Đặt labels. The _strDepositsTai and _strDepositsXiu text fields keep their last
    /// values.
    /// </summary>
    public void _destroy()
    {
        GameManager.instance.panelSetMoney.SetActive(false);
        GameManager.instance.currentDepositsXiu = GameManager.instance.currentDepositsTai = 0;
        GameManager.instance.btnButton[0].GetComponent<Button>().enabled = true;
        GameManager.instance.btnButton[1].GetComponent<Button>().enabled = true;
        GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
    }

    //kiem tra cai thun active khong

    public bool checkBowlActive()
    {
        // ProgressOneNumber uses this as its only gate for typed digits. Because it uses
        // activeInHierarchy, an active bowl under an inactive parent still counts as inactive.
        return GameManager.instance.bowl.activeInHierarchy;
    }

    //to format money double
    public string _toPrettyString(double number)
    {
        // The custom format " 0,0" prints a literal leading space and groups thousands with the
        // current culture's separator. For example, 1234567 becomes " 1,234,567" under an English
        // culture. Long stakes are passed in through an implicit conversion to double.
        return string.Format("{0: 0,0}", number);
    }

    //tat hien mau xanh
    public void hideGamePlayTaiXiu()
    {
        // With checkPosition false, the player leaves the Tai Xiu room and the panel moves to y
        // 800. With it true, the client asks to switch to room type 0, shows the panel at y -39
        // and deactivates every active mini game panel, so only Tai Xiu is visible.
        if (checkPosition == false)
        {
            leaveRoomTaiXiu();
            GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 800, 0);
        }
        else
        {
            changeRoomTaiXiu(0);

            GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -39, 0);
            for (int i = 0; i < GameManager.instance.allGamePlay.Length; i++)
            {
                if (GameManager.instance.allGamePlay[i].activeInHierarchy)
                    GameManager.instance.allGamePlay[i].SetActive(false);
            }
        }

        // The mini game menu closes in both branches. Flipping the flag afterwards makes the next
        // call do the opposite branch.
        GameManager.instance.allMiniGame.SetActive(false);
        checkPosition = !checkPosition;
    }

    //tat tat ca mini game
    public void displayAllMiniGame()
    {
        // The test uses activeInHierarchy, so a menu hidden by an inactive parent is set active on
        // every call rather than toggled off.
        if (!GameManager.instance.allMiniGame.activeInHierarchy)
        {
            GameManager.instance.allMiniGame.SetActive(true);
        }
        else
        {
            GameManager.instance.allMiniGame.SetActive(false);
        }
    }

    //nut close game truc tiep
    public void closeButton()
    {
        // Leaves the room and hides the panel, then sets checkPosition true. The next
        // hideGamePlayTaiXiu call therefore switches to room type 0 and shows the panel, instead
        // of leaving a second time.
        leaveRoomTaiXiu();
        GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 800, 0);
        checkPosition = true;
    }

    //Ham format cho menh gia game
    public string formatString(double number)
    {
        return null;
    }


    //nut kich ra hien thi lick su

    public void displayResultHistory()
    {
        // Returns quietly when the history panel reference is missing. Otherwise it opens the
        // panel and requests tai_xiu_play_history for the current convertMoney room type.
        if (GameManager.instance.scrollResultHistory == null)
        {
            return;
        }
        GameManager.instance.scrollResultHistory.SetActive(true);
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("roomType", GameManager.instance.convertMoney);
        Managers.Instance.ClientSendEventToServer("tai_xiu_play_history", extraParameters);
    }
    //nut kich ra bang xep hang cao thu

    public void displayScrollSortPlayer()
    {
        // Same null guard as displayResultHistory; the ranking request tai_xiu_top is sent with no
        // parameters.
        if (GameManager.instance.scrollSortPlayer == null)
        {
            return;
        }
        GameManager.instance.scrollSortPlayer.SetActive(true);
        Managers.Instance.ClientSendNoEvent("tai_xiu_top");

    }
    //nut kich tat panel xong li su
    public void closeResultHistory()
    {
        // Blanks every Text under the history list before hiding the panel. It walks child 0 three
        // levels deep to the row container, then each row's cells. Every cell must carry a Text
        // component, or GetComponent returns null and the assignment throws. An empty list skips
        // straight to hiding.
        if (GameManager.instance.scrollResultHistory.transform.GetChild(0).GetChild(0).GetChild(0).childCount != 0)
        {
            for (int i = 0; i < GameManager.instance.scrollResultHistory.transform.GetChild(0).GetChild(0).GetChild(0).childCount; i++)
            {
                for (int j = 0; j < GameManager.instance.scrollResultHistory.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(i).childCount; j++)
                {
                    GameManager.instance.scrollResultHistory.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(i).GetChild(j).GetComponent<Text>().text = string.Empty;

                }
            }

        }

        GameManager.instance.scrollResultHistory.SetActive(false);
    }
    //tat su kien panel cao thu
    public void closeSortPlayer()
    {
        GameManager.instance.scrollSortPlayer.SetActive(false);
    }

    /// <summary>
    /// Destroys every child of t. Object.Destroy takes effect only after the current frame's
    /// update, so childCount does not shrink during the loop and the index walk reaches each child
    /// once.
    /// </summary>
    public void GeneralDestroy(GameObject t)
    {
        if (t.transform.childCount != 0)
        {
            for (int i = 0; i < t.transform.childCount; i++)
            {
                Destroy(t.transform.GetChild(i).gameObject);
            }
        }
    }

    //nut goi y
    public void displayHelp()
    {
        GameManager.instance.objectHelp.SetActive(true);
    }
    //tat goi y
    public void closeHelp()
    {
        GameManager.instance.objectHelp.SetActive(false);
    }
    //load game play mini 3 cay

    public void loadGamePlay3Cay()
    {
        SceneManager.LoadScene("ThreeTrees");
    }
    public void loadGamePlayXiZach()
    {
        SceneManager.LoadScene("XiDach");
    }
    public void disPlayGiftCode()
    {
        GameManager.instance.panelGiftCode.SetActive(true);

    }
    //tat panel nhap giftcode
    public void closeGiftCode()
    {
        if (GameManager.instance.panelGiftCode != null)
            GameManager.instance.panelGiftCode.SetActive(false);
    }
    //kich hien panel nguoi dung
    public void displayPanelInfomation()
    {

        // Opens the profile panel on its first tab. Button 0 gets the selected sprite
        // sprBtnPanelSeeInfo[1] and every other button gets sprBtnPanelSeeInfo[0]; panel 0 is then
        // shown and the rest hidden. After showing panelInfomation, this does the same as
        // displayPanelSeeInfo(0).
        GameManager.instance.panelInfomation.SetActive(true);
        for (int i = 0; i < GameManager.instance.btnPanelSeeInfo.Length; i++)
        {
            if (i == 0)
            {
                GameManager.instance.btnPanelSeeInfo[i].GetComponent<Image>().sprite = GameManager.instance.sprBtnPanelSeeInfo[1];
            }
            else
            {
                GameManager.instance.btnPanelSeeInfo[i].GetComponent<Image>().sprite = GameManager.instance.sprBtnPanelSeeInfo[0];
            }
        }
        Debug.Log(PlayerPrefs.GetString("name"));
        GameManager.instance.panelSeeInfo[0].SetActive(true);
        for (int i = 1; i < GameManager.instance.panelSeeInfo.Length; i++)
        {
            GameManager.instance.panelSeeInfo[i].SetActive(false);
        }
        // Panel 0 was just activated, so this holds whenever panelInfomation and its parents are
        // active in the hierarchy.
        if (GameManager.instance.panelSeeInfo[0].activeInHierarchy)
        {
            GameManager.instance.nickname1.text = PlayerPrefs.GetString("name");
            // Profile fields come from PlayerPrefs. diamond and usertype must hold numeric
            // strings: a missing key reads as an empty string, and Parse then throws
            // FormatException.
            GameManager.instance.currentDiamond.text = GameManager.instance._toPrettyString(long.Parse(PlayerPrefs.GetString("diamond")));
            // usertype 1 shows the type label and btnManager. usertype 2 shows the label but
            // leaves btnManager as it was. Any other value hides both.
            if (int.Parse(PlayerPrefs.GetString("usertype")) == 1)
            {
                GameManager.instance.typeCharacter.SetActive(true);

                GameManager.instance.typeCharacter.transform.GetChild(1).GetComponent<Text>().text = "Nhân vật loại 1";
                GameManager.instance.btnManager.SetActive(true);
            }

            else if (int.Parse(PlayerPrefs.GetString("usertype")) == 2)
            {
                GameManager.instance.typeCharacter.SetActive(true);

                GameManager.instance.typeCharacter.transform.GetChild(1).GetComponent<Text>().text = "Nhân vật loại 2";
            }

            else
            {
                GameManager.instance.typeCharacter.SetActive(false);
                GameManager.instance.btnManager.SetActive(false);

            }

        }
    }

    //tat panel nguoi dung
    public void closePanelInfomation()
    {
        GameManager.instance.panelInfomation.SetActive(false);
    }

    //thay doi type user
    public void change_user_type()
    {
        // When the input field exists, its trimmed text is stored under addAgency. Without the
        // field, the previously stored addAgency value is used.
        if (GameManager.instance.inputAddAgency != null && GameManager.instance.inputAddAgency.text != null)
        {

            PlayerPrefs.SetString("addAgency", GameManager.instance.inputAddAgency.text.Trim());
        }
        Debug.Log(PlayerPrefs.GetString("addAgency"));
        // A nonempty nickname is sent in change_user_type with userType fixed at 2, followed by a
        // get_list_agency request. An empty value sends neither event.
        if (PlayerPrefs.GetString("addAgency") != string.Empty)
        {
            Dictionary<string, object> extraParameters = new Dictionary<string, object>();
            extraParameters.Add("nickname", PlayerPrefs.GetString("addAgency"));
            extraParameters.Add("userType", 2);
            Managers.Instance.ClientSendEventToServer("change_user_type", extraParameters);
            Managers.instance.ClientSendNoEvent("get_list_agency");
        }
        // The input is cleared and the add panel closed only when the input field exists.
        if (GameManager.instance.inputAddAgency != null)
        {
            GameManager.instance.inputAddAgency.text = string.Empty;
            GameManager.instance.panelAddAgency.SetActive(false);
        }
    }
    //tat thong bao loi
    public void closePanelResultMessAgency()
    {
        GameManager.instance.panelResultMessAgency.SetActive(false);

    }
    //tat panel add nguoi choi
    public void closePanelAddAgency()
    {
        GameManager.instance.panelAddAgency.SetActive(false);
    }
    public void addUserAgency()
    {
        GameManager.instance.panelAddAgency.SetActive(true);

    }
    //kich hien panel dai ly
    public void displayPanelAgency()
    {
        GameManager.instance.panelAgency.SetActive(true);
        // Each opening of the agency panel also asks the server for the agency list again.
        Managers.instance.ClientSendNoEvent("get_list_agency");

    }
    /// <summary>
    /// Selects tab id. Its button gets sprBtnPanelSeeInfo[1], every other button gets
    /// sprBtnPanelSeeInfo[0], and only panelSeeInfo[id] stays active. The button and panel arrays
    /// are walked separately, and an id outside both ranges deselects and hides every tab.
    /// </summary>
    public void displayPanelSeeInfo(int id)
    {
        for (int i = 0; i < GameManager.instance.btnPanelSeeInfo.Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.btnPanelSeeInfo[i].GetComponent<Image>().sprite = GameManager.instance.sprBtnPanelSeeInfo[1];
            }
            else
            {
                GameManager.instance.btnPanelSeeInfo[i].GetComponent<Image>().sprite = GameManager.instance.sprBtnPanelSeeInfo[0];
            }
        }
        for (int j = 0; j < GameManager.instance.panelSeeInfo.Length; j++)
        {

            if (j == id)
            {
                GameManager.instance.panelSeeInfo[j].SetActive(true);
                // Tab 3 also reapplies the current moneyType through GameManager.changeMoneyType
                // every time it is opened.
                if (id == 3)
                {
                    GameManager.instance.changeMoneyType(GameManager.instance.moneyType);
                }
            }
            else
            {
                GameManager.instance.panelSeeInfo[j].SetActive(false);

            }
        }

        // Tab 0 fills the profile exactly as displayPanelInfomation does, with the same numeric
        // PlayerPrefs requirement and usertype rules. Tab 1 only fills nickname2.
        if (id == 0)
        {
            GameManager.instance.nickname1.text = PlayerPrefs.GetString("name");
            GameManager.instance.currentDiamond.text = GameManager.instance._toPrettyString(long.Parse(PlayerPrefs.GetString("diamond")));
            if (int.Parse(PlayerPrefs.GetString("usertype")) == 1)
            {
                GameManager.instance.typeCharacter.SetActive(true);

                GameManager.instance.typeCharacter.transform.GetChild(1).GetComponent<Text>().text = "Nhân vật loại 1";
                GameManager.instance.btnManager.SetActive(true);


            }

            else if (int.Parse(PlayerPrefs.GetString("usertype")) == 2)
            {
                GameManager.instance.typeCharacter.SetActive(true);

                GameManager.instance.typeCharacter.transform.GetChild(1).GetComponent<Text>().text = "Nhân vật loại 2";
            }

            else
            {
                GameManager.instance.typeCharacter.SetActive(false);
                GameManager.instance.btnManager.SetActive(false);
            }

        }
        if (id == 1)
        {
            GameManager.instance.nickname2.text = PlayerPrefs.GetString("name");





        }
    }
    //thay doi vang ra ngoc
    public void changeMoneyType()
    {
        // Toggles moneyType between 0 and 1: 1 shows sprConvertMoney[1] and 0 shows
        // sprConvertMoney[0]. The new value is then handed to GameManager.changeMoneyType. Any
        // value other than 0 is treated as the second case and becomes 0.
        if (GameManager.instance.moneyType == 0)
        {
            GameManager.instance.btnChangeMoneyType.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.moneyType = 1;
            GameManager.instance.changeMoneyType(GameManager.instance.moneyType);
        }
        else
        {
            GameManager.instance.btnChangeMoneyType.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.moneyType = 0;
            GameManager.instance.changeMoneyType(GameManager.instance.moneyType);
        }
    }
    //tat popup thong tin khi chuyen tien
    public void closePopupInfoWhenTranferMoney()
    {
        GameManager.instance.popupInfoWhenTrnferMoney.SetActive(false);
    }
    //doi tien vang va bac
    public void convertMoney()
    {
        // Toggles the Tai Xiu room between types 0 and 1; any nonzero value returns to 0. The
        // switch event is sent with the new type before GameManager.convertMoney is updated. That
        // field is what SetDoor and displayResultHistory later send as roomType. Type 1 shows both
        // totals in white, and type 0 uses the RGB 230,255,0 tint.
        if (GameManager.instance.convertMoney == 0)
        {
            changeRoomTaiXiu(1);
            GameManager.instance.btnConvert.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.txtSumTai.GetComponent<Text>().color = Color.white;
            GameManager.instance.txtSumXiu.GetComponent<Text>().color = Color.white;
            GameManager.instance.convertMoney = 1;
        }
        else
        {
            changeRoomTaiXiu(0);
            GameManager.instance.btnConvert.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.txtSumTai.GetComponent<Text>().color = new Color32(230, 255, 0, 255);
            GameManager.instance.txtSumXiu.GetComponent<Text>().color = new Color32(230, 255, 0, 255);

            GameManager.instance.convertMoney = 0;

        }
    }
    //kich panel quy doi tien
    public void displayPanelAddSilver()
    {
        GameManager.instance.panelConvertMoney.SetActive(true);
    }
    //tat panel quy doi tien
    public void closePanelAddSilver()
    {
        GameManager.instance.panelConvertMoney.SetActive(false);

    }
    //ham Add money theo yeu cau
    public void addSilver()
    {

        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        // Nothing is sent when the field is missing or empty. Otherwise the trimmed text must be a
        // whole number within long: long.Parse throws FormatException or OverflowException before
        // convert_money goes out, and whitespace-only text also throws.
        if (GameManager.instance.txtGoldToConvert == null || GameManager.instance.txtGoldToConvert.text == string.Empty)
        {
            return;
        }
        else
        {
            extraParameters.Add("moneyToConvert", long.Parse(GameManager.instance.txtGoldToConvert.text.Trim()));
            Managers.instance.ClientSendEventToServer("convert_money", extraParameters);

        }


    }

    //mini poker
    public void displayGamePlayMiniPoker()
    {
        // Opening mini poker (allGamePlay[0]) pushes an active Tai Xiu panel to y 800, deactivates
        // every other game panel and joins the saved room id and type. If mini poker is already
        // open, its panel is only hidden; no leave call is made, unlike closeGamePlayMiniPoker.
        if (!GameManager.instance.allGamePlay[0].activeInHierarchy)
        {
            GameManager.instance.allGamePlay[0].SetActive(true);
            if (GameManager.instance.allGamePlayTaiXiu.activeInHierarchy)
            {
                GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 800, 0);
            }
            for (int i = 0; i < GameManager.instance.allGamePlay.Length; i++)
            {
                if (i != 0)
                {
                    GameManager.instance.allGamePlay[i].SetActive(false);
                }
            }
            GameManager.instance.JoinMiniPoker(GameManager.instance.roomIDMiniPoker, GameManager.instance.roomTypeMiniPoker);
        }
        else
        {
            GameManager.instance.allGamePlay[0].SetActive(false);
        }

        // In both branches the mini game menu closes and checkPosition becomes true. A later
        // hideGamePlayTaiXiu call then brings Tai Xiu back and shuts the other game panels.
        GameManager.instance.allMiniGame.SetActive(false);
        checkPosition = true;
    }
    //game play mini 3 cay
    public void dislayGamePlayMini3Cay()
    {
        // Same pattern as displayGamePlayMiniPoker, using allGamePlay[1] and the saved 3 cay room
        // id and type.
        if (!GameManager.instance.allGamePlay[1].activeInHierarchy)
        {
            GameManager.instance.allGamePlay[1].SetActive(true);
            if (GameManager.instance.allGamePlayTaiXiu.activeInHierarchy)
            {
                GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 800, 0);
            }
            for (int i = 0; i < GameManager.instance.allGamePlay.Length; i++)
            {
                if (i != 1)
                {
                    GameManager.instance.allGamePlay[i].SetActive(false);
                }
            }
            GameManager.instance.JoinMini3Cay(GameManager.instance.roomIDMini3Cay, GameManager.instance.roomTypeMini3Cay);
        }
        else
        {
            GameManager.instance.allGamePlay[1].SetActive(false);
        }

        GameManager.instance.allMiniGame.SetActive(false);
        checkPosition = true;

    }
    //mini cao thap
    public void dislayGamePlayMiniCaoThap()
    {
        // Same pattern for allGamePlay[2], joining with the saved cao thap room id and type.
        if (!GameManager.instance.allGamePlay[2].activeInHierarchy)
        {
            GameManager.instance.allGamePlay[2].SetActive(true);
            if (GameManager.instance.allGamePlayTaiXiu.activeInHierarchy)
            {
                GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 800, 0);
            }
            for (int i = 0; i < GameManager.instance.allGamePlay.Length; i++)
            {
                if (i != 2)
                {
                    GameManager.instance.allGamePlay[i].SetActive(false);
                }
            }
            GameManager.instance.JoinRoomMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
        }
        else
        {
            GameManager.instance.allGamePlay[2].SetActive(false);
        }

        GameManager.instance.allMiniGame.SetActive(false);
        checkPosition = true;

    }
    //close mini poker
    public void closeGamePlayMiniPoker()
    {
        // Leaves the room and turns auto spin fully off: the flag and the index are cleared and
        // the sprAutoRoatate[0] sprite is restored. A later startMiniPoker is therefore not
        // blocked by indexAutoRatateMiniPoker still being 1.
        GameManager.instance.LeaveRoomMiniPoker();
        GameManager.instance.checkAutoRotateMiniPoker = false;
        GameManager.instance.indexAutoRatateMiniPoker = 0;
        GameManager.instance.btnAutoRotate.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[0];
        GameManager.instance.allGamePlay[0].SetActive(false);
        GameManager.instance.allMiniGame.SetActive(false);
    }
    // hien tri button lat bai
    public void startMiniPoker()
    {
        // Manual starts are ignored while auto spin is on (index 1) and while
        // checkCardAnimMiniPoker is set, so no spin request is sent during a card animation.
        if (GameManager.instance.indexAutoRatateMiniPoker == 1)
        {
            return;
        }
        if (!GameManager.instance.checkCardAnimMiniPoker)
        {
            GameManager.instance.eventToServerMiniPoker();
        }
    }
    //su kien auto rotate mini poker
    public void autoRotate()
    {
        // Turning auto spin on sends one eventToServerMiniPoker at once, then sets the index to 1.
        // Turning it off only clears the flag, the index and the sprite. Here the flag and the
        // index are always changed together.
        if (GameManager.instance.indexAutoRatateMiniPoker == 0)
        {
            GameManager.instance.btnAutoRotate.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[1];
            GameManager.instance.checkAutoRotateMiniPoker = true;
            GameManager.instance.eventToServerMiniPoker();
            GameManager.instance.indexAutoRatateMiniPoker = 1;
        }
        else
        {
            GameManager.instance.btnAutoRotate.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[0];
            GameManager.instance.checkAutoRotateMiniPoker = false;
            GameManager.instance.indexAutoRatateMiniPoker = 0;
        }
    }



    //su kien auto rotate mini 3 cay

    public void autoRotateMini3Cay()
    {
        // Same on/off logic as autoRotate for 3 cay, with its own button, flag and index; one
        // eventToServerMini3Cay is sent when switching on.
        if (GameManager.instance.indexAutoRatateMini3Cay == 0)
        {
            GameManager.instance.btnAutoRotateMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[1];
            GameManager.instance.checkAutoRotateMini3Cay = true;
            GameManager.instance.eventToServerMini3Cay();
            GameManager.instance.indexAutoRatateMini3Cay = 1;
        }
        else
        {
            GameManager.instance.btnAutoRotateMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[0];
            GameManager.instance.checkAutoRotateMini3Cay = false;
            GameManager.instance.indexAutoRatateMini3Cay = 0;
        }
    }


    //ham tat panel dai ly
    public void closePanelAgency()
    {
        GameManager.instance.panelAgency.SetActive(false);
    }
    //chuyen doi tien vang va bac mini poker
    public void convertMoneyMiniPoker()
    {
        // Toggles the mini poker currency between room types 0 and 1. The player changes currency
        // by leaving and then rejoining the same roomIDMiniPoker under the new type, in that
        // order.
        if (GameManager.instance.indexConverMiniPoker == 0)
        {
            GameManager.instance.btnConvertMoneyMiniPoker.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.roomTypeMiniPoker = 1;
            GameManager.instance.indexConverMiniPoker = 1;
            GameManager.instance.LeaveRoomMiniPoker();
            GameManager.instance.JoinMiniPoker(GameManager.instance.roomIDMiniPoker, GameManager.instance.roomTypeMiniPoker);
        }
        else
        {
            GameManager.instance.btnConvertMoneyMiniPoker.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.roomTypeMiniPoker = 0;
            GameManager.instance.indexConverMiniPoker = 0;
            GameManager.instance.LeaveRoomMiniPoker();
            GameManager.instance.JoinMiniPoker(GameManager.instance.roomIDMiniPoker, GameManager.instance.roomTypeMiniPoker);
        }

        // Only the currently lit room highlight is repainted with the new currency's sprite, so
        // the selection stays visible. Index i must stay below three, the size of the array
        // changeImageBetweenGoldToSilver returns.
        for (int i = 0; i < GameManager.instance.btnOrderMiniPoker.Length; i++)
        {
            if (GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).GetComponent<Image>().sprite = changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMiniPoker)[i];

            }
        }

    }
    //chuyen doi tien vang va bac mini 3 cay
    public void convertMoneyMini3Cay()
    {
        // Same leave-then-rejoin currency toggle for 3 cay, keeping roomIDMini3Cay and flipping
        // roomTypeMini3Cay and its index together.
        if (GameManager.instance.indexConverMini3Cay == 0)
        {
            GameManager.instance.btnConvertMoneyMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.roomTypeMini3Cay = 1;
            GameManager.instance.indexConverMini3Cay = 1;
            GameManager.instance.LeaveRoomMini3Cay();
            GameManager.instance.JoinMini3Cay(GameManager.instance.roomIDMini3Cay, GameManager.instance.roomTypeMini3Cay);
        }
        else
        {
            GameManager.instance.btnConvertMoneyMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.roomTypeMini3Cay = 0;
            GameManager.instance.indexConverMini3Cay = 0;
            GameManager.instance.LeaveRoomMini3Cay();
            GameManager.instance.JoinMini3Cay(GameManager.instance.roomIDMini3Cay, GameManager.instance.roomTypeMini3Cay);
        }

        for (int i = 0; i < GameManager.instance.btnOrderMini3Cay.Length; i++)
        {
            if (GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).GetComponent<Image>().sprite = changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMini3Cay)[i];

            }
        }

    }
    /// <summary>
    /// Stores the chosen room id and joins it with the current room type. It then lights only
    /// button id with the matching gold or silver sprite and hides the highlights of the others.
    /// The loop runs over the three sprites, so btnOrderMini3Cay needs at least three entries, and
    /// an id outside 0 to 2 leaves all three dark.
    /// </summary>
    public void JoinRoomMini3Cay(int id)
    {
        GameManager.instance.roomIDMini3Cay = id;
        GameManager.instance.JoinMini3Cay(GameManager.instance.roomIDMini3Cay, GameManager.instance.roomTypeMini3Cay);
        for (int i = 0; i < changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMini3Cay).Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).gameObject.SetActive(true);
                GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMini3Cay)[i];
            }
            else
            {
                GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
    //join mini poker
    public void JoinRoomMiniPoker(int id)
    {
        // Mini poker version of JoinRoomMini3Cay, with the same three-highlight rule and the same
        // need for three btnOrderMiniPoker entries.
        GameManager.instance.roomIDMiniPoker = id;
        GameManager.instance.JoinMiniPoker(GameManager.instance.roomIDMiniPoker, GameManager.instance.roomTypeMiniPoker);
        for (int i = 0; i < changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMiniPoker).Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).gameObject.SetActive(true);
                GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMiniPoker)[i];
            }
            else
            {
                GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    //tai xiu
    public void changeRoomTaiXiu(int roomType)
    {
        // hideGamePlayTaiXiu calls this with 0, and convertMoney calls it with 0 or 1.
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();

        extraParameters.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("tai_xiu_switch_room", extraParameters);
    }
    //    leaveRoomTaiXiu
    public void leaveRoomTaiXiu()
    {
        Managers.Instance.ClientSendNoEvent("tai_xiu_leave_room");
    }


    //ham convert tien trong bnb
    public Sprite[] changeImageBetweenGoldToSilver(int id)
    {
        // Returns a fresh array of three highlight sprites: the gold set for id 0, the silver set
        // for id 1, and three null entries for any other id. Only the first three entries of
        // lightButtonOrderGold and lightButtonOrderSilver are read, so each of those arrays needs
        // at least three elements.
        Sprite[] spr = new Sprite[3];

        switch (id)
        {
            case 0:
                for (int i = 0; i < spr.Length; i++)
                {
                    spr[i] = GameManager.instance.lightButtonOrderGold[i];
                }
                break;

            case 1:
                for (int i = 0; i < spr.Length; i++)
                {
                    spr[i] = GameManager.instance.lightButtonOrderSilver[i];
                }
                break;
        }
        return spr;
    }
    //hien thi panel huong dan cho mini poker
    public void displayPanelGuideMiniPoker()
    {
        GameManager.instance.panelGuideMiniPoker.SetActive(true);
    }
    //tat panel huong dan mini poker
    public void closePanelGuideMiniPoker()
    {
        GameManager.instance.panelGuideMiniPoker.SetActive(false);
    }
    //hien thi bang xep hang cho mini poker
    public void displayPanelRewardTable()
    {
        GameManager.instance.panelRewardTable.SetActive(true);
    }
    //tat thi bang xep hang cho mini poker
    public void closePanelRewardTable()
    {
        GameManager.instance.panelRewardTable.SetActive(false);
    }
    // hien thi ket qua lich su choi cho mini poker
    public void displayResultHistoryMinipoker()
    {
        // The history request carries the current mini poker room type, so gold and silver
        // histories are requested separately.
        GameManager.instance.panelHistoryMiniPoker.SetActive(true);
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("roomType", GameManager.instance.roomTypeMiniPoker);
        Managers.Instance.ClientSendEventToServer("mini_poker_play_history", extraParameters);
    }
    //tat ket qua lich su choi cho mini poker
    public void closeResultHistoryMinipoker()
    {
        GameManager.instance.panelHistoryMiniPoker.SetActive(false);
    }

    //mini 3 cay

    //start mini 3 cay
    public void startMini3Cay()
    {

        // Unlike startMiniPoker, only the card animation flag is checked here, so a manual start
        // is sent even while 3 cay auto spin is on.
        if (!GameManager.instance.checkCardAnimMini3Cay)
        {
            GameManager.instance.eventToServerMini3Cay();
        }
    }
    //hien thi panel goi y cho mini 3 cay
    public void displayPanelGuideMini3Cay()
    {
        GameManager.instance.panelGuideMini3Cay.SetActive(true);
    }
    //tat panel goi y mini 3 cay
    public void closePanelGuideMini3Cay()
    {
        GameManager.instance.panelGuideMini3Cay.SetActive(false);
    }
    //leave room mini 3 cay
    public void LeaveRoomMini3Cay()
    {
        // Adds UI cleanup to GameManager.LeaveRoomMini3Cay: auto spin is turned off and its sprite
        // reset, then the 3 cay panel is hidden. Unlike closeGamePlayMiniPoker, the mini game menu
        // is left as it was.
        GameManager.instance.LeaveRoomMini3Cay();
        GameManager.instance.checkAutoRotateMini3Cay = false;
        GameManager.instance.indexAutoRatateMini3Cay = 0;
        GameManager.instance.btnAutoRotateMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[0];
        GameManager.instance.allGamePlay[1].SetActive(false);
    }


    //mini cao thap

    //start mini cao thap
    public void StartMiniCaoThap()
    {
        // The round start is sent first, then timeCountDownCaoThap is reset to 60.
        // choiceMiniCaoThap is the method here that stops the countdown display.
        GameManager.instance.StartMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
        GameManager.instance.timeCountDownCaoThap = 60;
    }

    //join mini cao thap
    public void JoinRoomMiniCaoThap(int id)
    {
        // Cao thap version of room joining, with five sprites. btnOrderMiniCaoThap therefore needs
        // at least five entries, and an id outside 0 to 4 leaves every highlight dark.
        GameManager.instance.roomIDMiniCaoThap = id;
        GameManager.instance.JoinRoomMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
        for (int i = 0; i < changeImageBetweenGoldToSilverMiniCaoThap(GameManager.instance.roomTypeMiniCaoThap).Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.SetActive(true);
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = changeImageBetweenGoldToSilverMiniCaoThap(GameManager.instance.roomTypeMiniCaoThap)[i];
            }
            else
            {
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    //chuyen doi tien vang va bac mini cao thap
    public void convertMoneyMiniCaoThap()
    {
        // Leave-then-rejoin currency toggle for cao thap, flipping roomTypeMiniCaoThap and
        // indexConverMiniCaoThap together between 0 and 1.
        if (GameManager.instance.indexConverMiniCaoThap == 0)
        {
            GameManager.instance.btnConvertMoneyMiniCaoThap.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.roomTypeMiniCaoThap = 1;
            GameManager.instance.indexConverMiniCaoThap = 1;
            GameManager.instance.LeaveRoomMiniCaoThap();
            GameManager.instance.JoinRoomMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
        }
        else
        {
            GameManager.instance.btnConvertMoneyMiniCaoThap.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.roomTypeMiniCaoThap = 0;
            GameManager.instance.indexConverMiniCaoThap = 0;
            GameManager.instance.LeaveRoomMiniCaoThap();
            GameManager.instance.JoinRoomMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
        }

        // Repaints only the lit highlight; i must stay below five, the size of the cao thap sprite
        // array.
        for (int i = 0; i < GameManager.instance.btnOrderMiniCaoThap.Length; i++)
        {
            if (GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).GetComponent<Image>().sprite = changeImageBetweenGoldToSilverMiniCaoThap(GameManager.instance.roomTypeMiniCaoThap)[i];

            }
        }
    }

    //chon cua tren mini cao thap
    public void choiceMiniCaoThap(int id)
    {
        // The chosen door is stored in indexChoice before the request is sent, along with the
        // current cao thap room id and type.
        GameManager.instance.indexChoice = id;
        GameManager.instance.ChoiceMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap, id);
        // The countdown is stopped and hidden only when its Text exists and is visible. Either way
        // the choice has already been sent.
        if (GameManager.instance.txtTimeCountDownCaoThap != null && GameManager.instance.txtTimeCountDownCaoThap.gameObject.activeInHierarchy)
        {
            GameManager.instance.checkTimeCountDownCaoThap = false;
            GameManager.instance.txtTimeCountDownCaoThap.gameObject.SetActive(false);
        }
    }

    //chon cua moi tren mini cao thap
    public void newTurnMiniCaoThap()
    {
        // Requests a new turn in the current cao thap room id and type; no local state changes
        // here.
        GameManager.instance.NewTurnMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
    }

    //leaveRoom mini cao thap
    public void leaveRoomMiniCaoThap()
    {
        // Leaves through GameManager first, then hides allGamePlay[2]; unlike the mini poker
        // close, the mini game menu is left alone.
        GameManager.instance.LeaveRoomMiniCaoThap();
        GameManager.instance.allGamePlay[2].SetActive(false);
    }

    //ham convert tien trong bnb
    public Sprite[] changeImageBetweenGoldToSilverMiniCaoThap(int id)
    {
        // Same as changeImageBetweenGoldToSilver but with five slots. Id 0 reads
        // lightButtonOrderGoldMiniCaoThap, id 1 reads lightButtonOrderSilverMiniCaoThap, and any
        // other id returns five nulls.
        Sprite[] spr = new Sprite[5];

        switch (id)
        {
            case 0:
                for (int i = 0; i < spr.Length; i++)
                {
                    spr[i] = GameManager.instance.lightButtonOrderGoldMiniCaoThap[i];
                }
                break;

            case 1:
                for (int i = 0; i < spr.Length; i++)
                {
                    spr[i] = GameManager.instance.lightButtonOrderSilverMiniCaoThap[i];
                }
                break;
        }
        return spr;
    }
    //display history mini cao thap
    public void displayHistoryMiniCaoThap()
    {
        // The history panel opens at once, and the request carries roomTypeMiniCaoThap so it
        // follows the current currency.
        GameManager.instance.panelHisroryMiniCaoThap.SetActive(true);
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("roomType", GameManager.instance.roomTypeMiniCaoThap);
        Managers.Instance.ClientSendEventToServer("mini_cao_thap_play_history", extraParameters);
    }

    //close histor mini cao thap
    public void closePanelHistoryMiniCaoThap()
    {
        GameManager.instance.panelHisroryMiniCaoThap.SetActive(false);
    }

    //diplay histor mini 3 cay
    public void displayHistoryMini3Cay()
    {
        // The history request uses roomTypeMini3Cay and the event name mini_ba_cay_play_history.
        GameManager.instance.panelHitoryMini3Cay.SetActive(true);
        Dictionary<string, object> extraParameters = new Dictionary<string, object>();
        extraParameters.Add("roomType", GameManager.instance.roomTypeMini3Cay);
        Managers.Instance.ClientSendEventToServer("mini_ba_cay_play_history", extraParameters);
    }
    //close history mini 3 cay
    public void closePanelHistoryMini3Cay()
    {
        GameManager.instance.panelHitoryMini3Cay.SetActive(false);
    }
    //hien thi khung link fan page
    public void linkToFanPage()
    {
        // Opens the link saved in PlayerPrefs under fanPageLink. An absent key reads as an empty
        // string, so nothing opens until a value has been stored.
        if (PlayerPrefs.GetString("fanPageLink") != string.Empty)
        {
            Application.OpenURL(PlayerPrefs.GetString("fanPageLink"));
        }
    }
    //hien thi khung tinhan
    public void linkToMessage()
    {
        // Same rule for messageLink: an empty or absent value opens nothing.
        if (PlayerPrefs.GetString("messageLink") != string.Empty)
        {
            Application.OpenURL(PlayerPrefs.GetString("messageLink"));

        }
    }

    /// <summary>
    /// Nested helper that shortens large values to K, M or B by whole-number division. For example,
    /// 2500000 becomes 2M and 999 stays 999.
    /// </summary>
    public static class AbbrevationUtility
    {
        // Dictionary of Key: Number Divisor, and Value: Abbreviation to use
        private static readonly SortedDictionary<int, string> abbrevations = new SortedDictionary<int, string>
    { 
        {1000, "K"}, 
        {1000000, "M"},
        {1000000000, "B"}
    };

        /// <summary>
        /// Abbreviates a number using abbreviation dictionary.
        /// </summary>
        /// <param name="number">Number to abbreviate.</param>
        /// <returns>Abbreviated number as a string.</returns>
        public static string AbbreviateNumber(float number)
        {
            // SortedDictionary keeps its keys in ascending order, so walking from the last index
            // tries the billion divisor first and stops at the first divisor the absolute value
            // reaches.
            for (int i = abbrevations.Count - 1; i >= 0; i--)
            {
                KeyValuePair<int, string> pair = abbrevations.ElementAt(i);

                if (Mathf.Abs(number) >= pair.Key)
                {
                    // FloorToInt drops the fraction, so 1999 / 1000 = 1.999 gives 1K. For
                    // negatives it rounds down, so -1500 gives -2K.
                    return Mathf.FloorToInt(number / pair.Key) + pair.Value;
                }
            }

            // Values below 1000 in magnitude fall through to float.ToString with no suffix.
            return number.ToString();
        }
    }
}
