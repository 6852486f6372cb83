/*
 * Builds one friend's id, display name and picture URL from a loosely typed Hashtable, and also
 * holds the downloaded picture texture and the loader state that callers set. The constructor runs
 * load_user once. Assigning Picture raises on_picture_updated_event so listeners can react to the
 * new texture.
 */
using UnityEngine;
using System;
using System.Collections;

public class GCFacebookFriend
{
    public event Action<Texture2D> on_picture_updated_event;

    public const string DEFAULT_USER_NAME = "Unknown User";

    protected const string ID_KEY = "id";

    protected const string UID_KEY = "uid";

    protected const string NAME_KEY = "name";

    protected const string PIC_KEY = "pic";

    protected const string PIC_SQUARE_KEY = "pic_square";

    protected const string PICTURE_KEY = "picture";

    protected const string URL_KEY = "url";

    protected const string DATA_KEY = "data";

    private Texture2D m_picture;

    public GCFacebookFriend(Hashtable user)
    {
        load_user(user);
    }

    public string Id { get; protected set; }

    public string Name { get; protected set; }

    public string PictureURL { get; protected set; }

    public bool PictureRetryCount { get; set; }

    public WWW Loader { get; set; }

    public int Retries { get; set; }

    public Texture2D Picture
    {
        get {
            return m_picture;
        }
        set {
            // The event fires on every assignment, including null or the same texture again.
            m_picture = value;

            on_picture_updated_event?.Invoke(m_picture);
        }
    }


    /// <summary>
    /// Later keys override earlier ones: uid wins over id, and picture over pic_square over pic.
    /// Missing id keys leave Id as it was, so calling this again on a partial table merges into the
    /// current values, while Name resets to DEFAULT_USER_NAME when absent.
    /// </summary>
    public void load_user(Hashtable user)
    {
        if (user == null)
        {
            return;
        }

        if (user.ContainsKey(ID_KEY))
        {
            Id = user[ID_KEY] as string;
        }

        if (user.ContainsKey(UID_KEY))
        {
            Id = user[UID_KEY] as string;
        }

        if (user.ContainsKey(NAME_KEY))
        {
            Name = user[NAME_KEY] as string;
        }
        else
        {
            Name = DEFAULT_USER_NAME;
        }

        var pic = string.Empty;
        if (user.ContainsKey(PIC_KEY))
        {
            pic = user[PIC_KEY] as string;
        }

        if (user.ContainsKey(PIC_SQUARE_KEY))
        {
            pic = user[PIC_SQUARE_KEY] as string;
        }

        if (user.ContainsKey(PICTURE_KEY))
        {
            // picture may be a plain string or a nested table; the nested form is read as
            // picture.data.url, so {picture:{data:{url:"u"}}} gives "u".
            var pictureTable = user[PICTURE_KEY] as Hashtable;

            if (pictureTable == null)
            {
                pic = user[PICTURE_KEY] as string;
            }

            if (pictureTable != null && pictureTable.ContainsKey(DATA_KEY))
            {
                pictureTable = pictureTable[DATA_KEY] as Hashtable;

                if (pictureTable != null && pictureTable.ContainsKey(URL_KEY))
                {
                    pic = pictureTable[URL_KEY] as string;
                }
            }
        }

        // A key holding a non-string or empty value leaves pic null or empty, and this check then
        // keeps the previous PictureURL rather than clearing it.
        if (!string.IsNullOrEmpty(pic))
        {
            PictureURL = pic;
        }
    }

    public override string ToString()
    {
        return String.Format("[GCFacebookFriend: Id={0}, Name={1}, PictureURL={2}, PictureRetryCount={3}, Loader={4}, Retries={5}, Picture={6}]", Id, Name, PictureURL, PictureRetryCount, Loader, Retries, Picture);
    }
}
