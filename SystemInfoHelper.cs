using System;
using UnityEngine;

public static class SystemInfoHelper
{
    /// <summary>
    /// Returns the last space-separated token of the OS string; on Android the "Android OS " prefix
    /// is stripped and the text cut at the first space first, so "Android OS 9 / API-28" yields
    /// "9".
    /// </summary>
    public static string get_os_version_number()
    {
        string str = SystemInfo.operatingSystem;
        if (Platforms.platform == Platform.Android)
        {
            str = str.Replace("Android OS ", string.Empty);
            // Throws if no space follows the version, since IndexOf returns -1.
            str = str.Substring(0, str.IndexOf(' '));
        }
        string str2 = string.Empty;
        char[] chArray = new char[str.Length];
        // Walks backwards collecting characters until a space, then reverses them to restore
        // order.
        for (int i = str.Length - 1; i >= 0; i--)
        {
            if (str[i] == ' ')
            {
                break;
            }
            str2 = str2 + str[i].ToString();
        }
        chArray = str2.ToCharArray();
        Array.Reverse(chArray);
        return new string(chArray);
    }

    public static int get_os_version_subset(int set)
    {
        string number_string = get_os_version_number();
        string[] splitted = number_string.Split(new char[] { '.' });
        // Out-of-range indexes return -1 so callers can tell a missing part from a parsed zero.
        if (set >= splitted.Length || set < 0)
        {
            return -1;
        }
        int num2 = 0;
        // Non-numeric parts such as "3-beta" fail to parse and count as 0.
        int.TryParse(splitted[set], out num2);
        return num2;
    }

    public static int get_number_of_os_version_sets()
    {
        string number_string = get_os_version_number();
        string[] strArray = number_string.Split(new char[] { '.' });
        return strArray.Length;
    }

    /// <summary>
    /// Compares part by part only as far as ver has parts, so "10" against OS "10.2" is equal and
    /// returns true, and "10.0" against OS "10" too; the first differing part decides.
    /// </summary>
    public static bool is_os_version_greater_or_equal_to_this_version(string ver)
    {
        if (string.IsNullOrEmpty(ver))
        {
            return false;
        }
        string[] strArray = ver.Split(new char[] { '.' });
        int[] numArray = new int[strArray.Length];
        for (int i = 0; i < strArray.Length; i++)
        {
            // A part the OS version lacks counts as 0.
            numArray[i] = Mathf.Max(0, get_os_version_subset(i));
        }
        for (int j = 0; j < strArray.Length; j++)
        {
            int result = 0;
            int.TryParse(strArray[j], out result);
            if (numArray[j] < result)
            {
                return false;
            }
            if (numArray[j] > result)
            {
                return true;
            }
        }
        return true;
    }
}
