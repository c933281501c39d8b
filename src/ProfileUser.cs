using UnityEngine;

/// <summary>
/// The signed-in player's profile, kept for the session. setInfo also stores the user type under
/// "usertype", which the profile panel reads.
/// </summary>
public class ProfileUser
{
    static ProfileUser instance;

    public string nickname, userId, token;
    public long gold, diamond;
    public int userType;

    public static ProfileUser Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ProfileUser();
            }
            return instance;
        }
    }

    public void setInfo(string _nickname, string _userId, string _token, long _gold, long _diamond, int _userType)
    {
        nickname = _nickname;
        userId = _userId;
        token = _token;
        gold = _gold;
        diamond = _diamond;
        userType = _userType;
        PlayerPrefs.SetString("usertype", _userType.ToString());
    }
}
