/*
 * Extracts the numeric OS version from Unity's operating system description and compares its
 * dot-separated parts. get_os_version_number returns the last space-separated token; on Android it
 * first trims the string down to the text between the "Android OS " prefix and the next space. The
 * other methods call it again each time and split its result on dots.
 */
using System;
using UnityEngine;

public static class SystemInfoHelper
{
    public static string get_os_version_number()
    {
        string os_text = SystemInfo.operatingSystem;
        if (Platforms.platform == Platform.Android)
        {
            os_text = os_text.Replace("Android OS ", string.Empty);
            // For "Android OS 9 / API-28" the prefix removal leaves "9 / API-28", and cutting at
            // the first space gives "9".
            os_text = os_text.Substring(0, os_text.IndexOf(' '));
        }
        // Walks back from the end to the last space, collecting characters in reverse, then
        // reverses them again; "OS 10.14.6" gives "10.14.6", and a string without spaces comes
        // back whole.
        string reversed_token = string.Empty;
        for (int i = os_text.Length - 1; i >= 0; i--)
        {
            if (os_text[i] == ' ')
            {
                break;
            }
            reversed_token = reversed_token + os_text[i].ToString();
        }
        char[] token_chars = reversed_token.ToCharArray();
        Array.Reverse(token_chars);
        return new string(token_chars);
    }

    public static int get_os_version_subset(int set)
    {
        string number_string = get_os_version_number();
        string[] splitted = number_string.Split(new char[] { '.' });
        // -1 marks an index outside the parts; a part that does not parse, such as "2b", yields 0
        // instead.
        if (set >= splitted.Length || set < 0)
        {
            return -1;
        }
        int part = 0;
        int.TryParse(splitted[set], out part);
        return part;
    }

    public static int get_number_of_os_version_sets()
    {
        string number_string = get_os_version_number();
        // Split returns at least one element, so an empty version string still counts as one set.
        string[] parts = number_string.Split(new char[] { '.' });
        return parts.Length;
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
        string[] ver_parts = ver.Split(new char[] { '.' });
        int[] os_parts = new int[ver_parts.Length];
        for (int i = 0; i < ver_parts.Length; i++)
        {
            // A part the OS version lacks counts as 0.
            os_parts[i] = Mathf.Max(0, get_os_version_subset(i));
        }
        for (int j = 0; j < ver_parts.Length; j++)
        {
            int ver_part = 0;
            int.TryParse(ver_parts[j], out ver_part);
            if (os_parts[j] < ver_part)
            {
                return false;
            }
            if (os_parts[j] > ver_part)
            {
                return true;
            }
        }
        return true;
    }
}
