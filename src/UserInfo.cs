/*
 * Stores three received strings: two under fixed PlayerPrefs keys and one, through UserName, in
 * the static _name field.
 */
using UnityEngine;

public class UserInfo : MonoBehaviour
{
    public static string _name = string.Empty;
    public static string vcoter = string.Empty;
    public void UserHeard(string url)
    {
        PlayerPrefs.SetString("UserHeard", url);
    }
    public void UserName(string name)
    {
        _name = name;
    }
    public void LoginTai(string s)
    {
        PlayerPrefs.SetString("LoginTai", s);
    }
}
