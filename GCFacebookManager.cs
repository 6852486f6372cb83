/*
 * Wraps the Facebook SDK in a Unity singleton that initializes it, logs the player in and out, and
 * loads the current user, the friends and incoming app requests into state that other code reads
 * through properties and static events. After init, login or resume, load_facebook_data issues
 * Graph API calls. Their callbacks fill m_current_user and m_friends and push each user onto
 * m_picture_queue, which one coroutine drains with a counter that caps downloads in flight. A
 * second coroutine waits for the friends list, then polls for app requests and merges them into
 * m_unprocessed_requests until delete_app_request removes them. Feed posts and app request dialogs
 * raise focus events around the dialog, and sent invites count down an allowance kept in
 * SaveSystem that a date change refills.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// DalraTec Facebook manager. Handles server facebook calls and user facebook calls.
/// </summary>
public class GCFacebookManager : MonoBehaviourSingleton<GCFacebookManager>
{
    private const string PERMISSION_SAVE_KEY = "GCFace::PermissionRequested";
    /// <summary>
    /// Save key for the invite allowance; InvitesRemaining reads it with the daily limit as
    /// default, so a fresh install starts with the full allowance.
    /// </summary>
    private const string INVITES_REMAINING_SAVE_KEY = "GCFace::InvitesRemaining";
    /// <summary>
    /// Cap on picture downloads started by load_friend_pictures_coroutine and not yet finished; a
    /// slot is taken when a download starts and returned when it succeeds or finally fails.
    /// </summary>
    private const int MAX_NUMBER_OF_WWW_CALLS = 5;
    private const string FRIENDS_KEY = "friends";
    /// <summary>
    /// Graph list replies carry their items under this key; a reply with ID_KEY at top level is
    /// treated as a single object instead.
    /// </summary>
    private const string DATA_KEY = "data";

    /// <summary>
    /// Key holding the recipient ids in the app request dialog reply.
    /// </summary>
    private const string TO_KEY = "to";

    private const string ID_KEY = "id";
    /// <summary>
    /// Key holding the new request id in the app request dialog reply.
    /// </summary>
    private const string REQUEST_KEY = "request";
    /// <summary>
    /// Key whose presence in the dialog reply means the player closed the dialog without sending.
    /// </summary>
    private const string CANCELLED_KEY = "cancelled";

    #region Inspector

    /// <summary>
    /// Sets the permissions that are requested from the user when facebook is initiated. 
    /// DO NOT REQUEST PERMISSION EXCEPT WHEN YOU NEED THEM TO PREVENT USERS FROM GETTING MAD.
    /// The user will only be asked for new sets of permissions as necessary.
    /// </summary>
    [SerializeField]
    string[] m_permissions;

    /// <summary>
    /// Compared against friend.Retries after each failed download; once Retries reaches it, the
    /// friend gets the default picture.
    /// </summary>
    [SerializeField]
    int m_max_attempts_to_load_picture = 3;

    /// <summary>
    /// Gate in load_facebook_data for requesting the friends list; the app request poll waits on
    /// FriendsLoaded, which only the friends callback sets.
    /// </summary>
    [SerializeField]
    bool m_fetch_friends;

    /// <summary>
    /// Seconds between app request polls in load_app_requests_coroutine.
    /// </summary>
    [SerializeField]
    int m_request_check_time_secs = 120;

    /// <summary>
    /// Gate for starting the app request poll from load_facebook_data.
    /// </summary>
    [SerializeField]
    bool m_load_app_requests;

    /// <summary>
    /// Assigned as Picture when a user has no picture URL or every download attempt failed.
    /// </summary>
    [SerializeField]
    Texture2D m_default_user_picture;

    #endregion

    /// <summary>
    /// Friends keyed by Facebook id, filled by on_friends_loaded and create_friend and cleared on
    /// logout; the current user is held apart in m_current_user.
    /// </summary>
    Dictionary<string, GCFacebookFriend> m_friends = new Dictionary<string, GCFacebookFriend>();
    /// <summary>
    /// Users waiting for a picture; an entry leaves the list when it gets a texture or the default
    /// picture.
    /// </summary>
    List<GCFacebookFriend> m_picture_queue = new List<GCFacebookFriend>();

    GCFacebookFriend m_current_user;
    /// <summary>
    /// Requests fetched from the Graph API and not yet deleted; Requests hands out this same list
    /// object.
    /// </summary>
    List<GCFacebookRequest> m_unprocessed_requests = new List<GCFacebookRequest>();

    #region Getters / Setters

    /// <summary>
    /// Read only by editor_load_friend.
    /// </summary>
    public bool EnableLocalRequestForUpload { get; set; }

    /// <summary>
    /// Gets a value indicating whether friends have been loaded.
    /// </summary>
    /// <value><c>true</c> if friends have been loaded; otherwise, <c>false</c>.</value>
    public bool FriendsLoaded { get; private set; }

    /// <summary>
    /// True while load_friend_pictures_coroutine runs; checked before each StartCoroutine so only
    /// one loader drains the queue.
    /// </summary>
    bool picture_loader_running;
    /// <summary>
    /// requests_call_pending is set after each poll call and cleared by its callback or by logout;
    /// app_requests_started stops load_facebook_data from starting a second poll until logout
    /// clears it.
    /// </summary>
    bool requests_call_pending, app_requests_started;
    bool is_initialized;

    /// <summary>
    /// Indicates that  GCFacebookManager has been initialized
    /// </summary>
    /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
    public bool IsInitialized
    {
        get
        {
            return is_initialized;
        }
    }

    /// <summary>
    /// Indicates that the user is logged into facbeook and the app.
    /// </summary>
    /// <value><c>true</c> if this instance is logged in; otherwise, <c>false</c>.</value>
    public bool IsLoggedIn
    {
        get
        {
            // Offline reports logged out even when the SDK still holds a session, so every method
            // here that checks IsLoggedIn treats no connection as logged out.
            if (NetworkStateManager.isConnected)
            {
                return FB.IsLoggedIn;
            }

            return false;
        }
    }

    /// <summary>
    /// Gets the current user.
    /// </summary>
    /// <value>The current user.</value>
    public GCFacebookFriend CurrentUser
    {
        get
        {
            return m_current_user;
        }
    }

    /// <summary>
    /// Gets the friends.
    /// </summary>
    /// <value>The friends.</value>
    public Dictionary<string, GCFacebookFriend> Friends
    {
        get
        {
            return m_friends;
        }
    }

    /// <summary>
    /// Indicates that a new FB request for the app has been auto-loaded.
    /// </summary>
    /// <value><c>true</c> if there are requests to process; otherwise, <c>false</c>.</value>
    public bool IsrequestsPending
    {
        get
        {
            // True when at least one fetched request has not been removed by delete_app_request.
            return !(m_unprocessed_requests.Count == 0);
        }
    }

    /// <summary>
    /// Gets the requests.
    /// </summary>
    /// <value>The requests.</value>
    public List<GCFacebookRequest> Requests
    {
        get
        {
            return m_unprocessed_requests;
        }
    }

    /// <summary>
    /// Gets the access token.
    /// </summary>
    /// <value>The access token.</value>
    public string AccessToken
    {
        get
        {
            return FB.AccessToken;
        }
    }

    /// <summary>
    /// Gets or sets the invites remaining.
    /// </summary>
    /// <value>The invites remaining.</value>
    public int InvitesRemaining
    {
        get
        {
            // Falls back to the daily limit when nothing has been saved yet.
            return SaveSystem.get_int(INVITES_REMAINING_SAVE_KEY, ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value);
        }

        private set
        {
            SaveSystem.set_int(INVITES_REMAINING_SAVE_KEY, value);
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Static events let listeners subscribe before the singleton exists; each is checked for null
    /// before it is raised, as an event with no subscribers is null.
    /// </summary>
    public static event System.Action on_initialize_complete_event;
    public static event System.Action on_fb_gaining_focus_event;
    public static event System.Action on_fb_losing_focus_event;
    
    public static event System.Action on_login_attempt_event;
    public static event System.Action on_login_complete_event;
    public static event System.Action<string> on_login_failed_event;
    public static event System.Action on_logout_complete_event;

    public static event System.Action<GCFacebookFriend> on_friend_loaded_event;
    public static event System.Action on_friends_loaded_event;

    public static event System.Action<List<GCFacebookRequest>> on_requests_completed_event;

    public static event System.Action<GCFacebookFriend> on_current_user_updated_event;

    public static event System.Action on_feed_post_successful_event;
    public static event System.Action<string> on_feed_post_failed_event;
    public static event System.Action<List<string>, string> on_app_request_completed_event;
    public static event System.Action<string> on_app_request_failed_event;
    #endregion

    #region Public Functions

    /// <summary>
    /// Sets up an instance of the facebook client for the current platform
    /// </summary>
    public void on_setup()
    {
        try
        {
            // on_hide_unity is passed as the SDK's hide callback, so the focus events also fire
            // for SDK-driven changes. An exception from Init is caught and dropped;
            // on_init_complete then does not run and IsInitialized stays false.
            FB.Init(on_init_complete, on_hide_unity, null);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Logs in the player into FB and loads data.
    /// </summary>
    public void login()
    {
        // Stops a logout wait that is still running, so it cannot raise on_logout_complete_event
        // after this new login starts.
        StopCoroutine("poll_for_logout_coroutine");

        string permissions_string = string.Empty;
        // Joins the permissions with commas: for ["email","user_friends"] the loop builds
        // "email,user_friends," and TrimEnd drops the last comma. An empty array gives an empty
        // string.
        foreach (string p in m_permissions)
            permissions_string += p + ",";
        permissions_string = permissions_string.TrimEnd(',');

        if (on_login_attempt_event != null)
            on_login_attempt_event();

        // on_login_complete runs when the dialog ends and judges success by IsLoggedIn rather than
        // by the result.
        FB.Login(permissions_string, on_login_complete);
    }

    /// <summary>
    /// Logs out the player from FB and clears the data.
    /// </summary>
    public void logout()
    {
        // Also returns while offline, since IsLoggedIn is false without a connection.
        if (!IsLoggedIn)
        {
            return;
        }

        FB.Logout();

        // The poll is stopped and its start flag cleared so the next load_facebook_data after a
        // login can start it again.
        StopCoroutine("load_app_requests_coroutine");
        app_requests_started = false;
        // A new login's poll waits for the new friends list and then calls at once, as the first did.
        requests_call_pending = false;

        // The user and friends are dropped, so get_friend returns null until the next load.
        m_current_user = null;
        m_friends.Clear();
        FriendsLoaded = false;
        // on_logout_complete_event fires from this coroutine once the SDK reports logged out.
        StartCoroutine("poll_for_logout_coroutine");
    }

    /// <summary>
    /// Gets the a friend from the player's loaded friends list
    /// </summary>
    /// <returns>The friend.</returns>
    /// <param name="user_id">Friend's User ID</param>
    public GCFacebookFriend get_friend(string user_id)
    {
        // Lookup order is: an empty id gives null, then the current user is checked, as it lives
        // outside m_friends, then m_friends.
        if (string.IsNullOrEmpty(user_id))
            return null;

        if (m_current_user != null && user_id == m_current_user.Id)
            return m_current_user;

        if (m_friends.ContainsKey(user_id))
            return m_friends[user_id];
        else
            return null;
    }

    /// <summary>
    /// Builds a friend from a Graph user table and registers it in m_friends. A null table or one
    /// without an id gives null. An id already present returns the stored friend unchanged, so the
    /// new table's values are not applied. The current user is not checked here.
    /// </summary>
    public GCFacebookFriend create_friend(Hashtable dict)
    {
        if (dict == null)
        {
            return null;
        }

        GCFacebookFriend friend  = new GCFacebookFriend(dict);

        if (string.IsNullOrEmpty(friend.Id))
        {
            return null;
        }

        if (m_friends.ContainsKey(friend.Id))
        {
            return m_friends[friend.Id];
        }

        m_friends.Add(friend.Id, friend);

        return friend;
    }

    /// <summary>
    /// Deletes the app requests. Remember to process the requests first since they can't be undone
    /// </summary>
    /// <param name="requests">The requests to delete.</param>
    public void delete_app_request(List<GCFacebookRequest> requests)
    {
        if (requests == null || requests.Count == 0)
            return;

        foreach (GCFacebookRequest req in requests)
        {
            // The local copy goes first, so IsrequestsPending and Requests change at once. DELETE
            // is sent with no callback, so its outcome is not reported, and a request a later poll
            // still returns is added again.
            if (m_unprocessed_requests.IndexOf(req) >= 0)
                m_unprocessed_requests.Remove(req);

            FB.API(req.RequestId, Facebook.HttpMethod.DELETE, null, null);
        }
    }

    /// <summary>
    /// Posts a message to a facebook feed
    /// </summary>
    /// <param name="feed_post">Values include link, name, caption, description, and picture</param>
    public void post_to_feed(Dictionary<string, string> feed_post)
    {
        // Returns silently when feed_post is null or the player is not logged in; no failed event
        // is raised in either case.
        if (feed_post == null)
            return;

        if (!IsLoggedIn)
            return;


        // Raises on_fb_gaining_focus_event before the dialog opens; on_post_to_feed_complete
        // raises the losing-focus event when it closes.
        on_hide_unity(false);
        // All five keys, link, name, caption, description and picture, must be present; the
        // Dictionary indexer throws KeyNotFoundException for a missing one.
        FB.Feed(
            toId: string.Empty,
            link: feed_post["link"],
            linkName: feed_post["name"],
            linkCaption: feed_post["caption"],
            linkDescription: feed_post["description"],
            picture: feed_post["picture"],
            mediaSource: string.Empty,
            actionName: string.Empty,
            actionLink: string.Empty,
            reference: string.Empty,
            properties: null,
            callback: on_post_to_feed_complete);
    }

    /// <summary>
    /// Sends an app request.
    /// </summary>
    /// <param name="message">The message to send with app request.</param>
    /// <param name="title">The title that appears in the popup window.</param>
    /// <param name="data">The data can be left blank but no other fields should be added.</param>
    public void send_app_request(string message, string title, string data)
    {
        // Same focus pairing as post_to_feed; on_app_request_complete raises the closing event.
        on_hide_unity(false);
        
        // The loaded friend ids fill the SDK's excluded-ids position and InvitesRemaining fills
        // its recipient-cap position; on_app_request_complete then charges each recipient against
        // the allowance.
        FB.AppRequest(
            message,
            (Facebook.OGActionType)null,
            string.Empty,
            (string)null,
            Friends.Keys.ToArray(),
            InvitesRemaining,
            data,
            title,
            on_app_request_complete);
    }

    #endregion

    #region Private Functions


    /// <summary>
    /// Runs after init when a session already exists, after a successful login and on resume. Each
    /// call requests the user and friends again; the app request poll starts once per login.
    /// </summary>
    private void load_facebook_data()
    {
        load_current_user();

        if (m_fetch_friends)
            load_friends();
        

        if (m_load_app_requests && !app_requests_started)
        {
                app_requests_started = true;
            StartCoroutine("load_app_requests_coroutine");
        }
    }

    private void load_current_user()
    {
        // The callback fills or refreshes m_current_user and also raises on_login_complete_event.
        FB.API("/v2.2/me?fields=id,name,picture", Facebook.HttpMethod.GET, on_current_user_loaded);
    }

    private void load_friends()
    {
        // picture.fields(url) limits the nested picture object to its url.
        FB.API("/v2.2/me/friends?fields=id,name,picture.fields(url)", Facebook.HttpMethod.GET, on_friends_loaded);
    }

    /// <summary>
    /// Turns a Graph reply into a list of tables. A reply with ID_KEY at top level is one object
    /// and comes back as a one-item list, as for /me. Otherwise the items under DATA_KEY are
    /// returned when that value is an ArrayList. Empty text, non-object JSON, or a missing or
    /// non-list data value give an empty list. Example: {"data":[{…},{…}]} gives two tables, and
    /// {"data":"x"} gives none.
    /// </summary>
    private List<Hashtable> decode_json_and_extract_list(string json)
    {
        List<Hashtable> list = new List<Hashtable>();
        if (string.IsNullOrEmpty(json))
            return list;

        Hashtable reply = JSONUtility.decode_json(json) as Hashtable;
        if (reply == null)
            return list;

        if (reply.ContainsKey(ID_KEY))
        {
            list.Add(reply);
            return list;
        }

        if (!reply.ContainsKey(DATA_KEY))
        {
            return list;
        }

        if (!(reply[DATA_KEY] is ArrayList))
        {
            return list;
        }
        return (reply[DATA_KEY] as ArrayList).ToList<Hashtable>();
    }

    void log_fb_object(Dictionary<string, object> dict)
    {
        foreach (KeyValuePair<string, object> n in dict)
        {
        }
    }

    #endregion

    #region Coroutines
    /// <summary>
    /// Waits for logout to be completed by the API.
    /// Must use to prevent logout being called again
    /// </summary>
    IEnumerator poll_for_logout_coroutine()
    {
        // WaitForFixedUpdate resumes once per physics step; the loop also ends if the connection
        // drops, since IsLoggedIn then reads false.
        while (IsLoggedIn)
        {
            yield return new WaitForFixedUpdate();
        }

        if (on_logout_complete_event != null)
            on_logout_complete_event();
    }

    IEnumerator load_friend_pictures_coroutine()
    {
        picture_loader_running = true;
        // Free slots for new downloads; the count carries across frames in this run and starts at
        // the cap again only when a new run begins.
        int current_free_calls = MAX_NUMBER_OF_WWW_CALLS;
        while (m_picture_queue.Count != 0)
        {
            // Each pass walks the whole queue, and every removal steps x back by one so the item
            // shifted into slot x is not skipped. Example: removing index 2 of 5 moves old index 3
            // into 2, and x-- followed by x++ visits 2 again.
            for (int x = 0; x < m_picture_queue.Count; x++)
            {
                GCFacebookFriend friend = m_picture_queue[x];
                // No URL means the default picture at once, with no slot used.
                if (string.IsNullOrEmpty(friend.PictureURL))
                {
                    friend.Picture = m_default_user_picture;
                    m_picture_queue.RemoveAt(x);
                    x--;
                    continue;
                }

                // A download starts only when a slot is free; otherwise the friend stays without a
                // loader and is skipped below until a later pass.
                if (friend.Loader == null && current_free_calls !=  0)
                {
                    string url = friend.PictureURL;
                    // Replace changes every "https" in the URL, not just the scheme; retries below
                    // use PictureURL as it stands.
                    if (url.IndexOf("https") >= 0)
                    {
                        url = url.Replace("https", "http");
                    }
                    friend.Loader = new WWW(url);
                    current_free_calls--;
                    // The new download is checked on a later pass, not in this one.
                    continue;
                }

                if (friend.Loader == null)
                {
                    continue;
                }

                if (!friend.Loader.isDone)
                {
                    continue;
                }

                // A failed download that is retried keeps its slot, so the counter is unchanged;
                // giving up returns the slot.
                if (!string.IsNullOrEmpty(friend.Loader.error))
                {
                    if (friend.Retries < m_max_attempts_to_load_picture)
                    {
                        friend.Loader = new WWW(friend.PictureURL);
                        friend.Retries++;
                    }
                    else
                    {
                        friend.Picture = m_default_user_picture;
                        m_picture_queue.RemoveAt(x);
                        x--;
                        current_free_calls++;
                    }

                    continue;
                }

                // Success applies the texture, clears the loader and returns the slot.
                friend.Picture = friend.Loader.texture;
                friend.Loader = null;
                m_picture_queue.RemoveAt(x);
                x--;
                current_free_calls++;
            }

            // Yields a frame between passes so downloads progress; the loop ends only when every
            // queued user has a picture.
            yield return new WaitForEndOfFrame();
        }

        picture_loader_running = false;
    }

    IEnumerator load_app_requests_coroutine()
    {
        // Checks once a second until on_friends_loaded sets FriendsLoaded, which happens only
        // after a non-empty, error-free friends reply.
        while (!FriendsLoaded)
        {
            yield return new WaitForSeconds(1);
        }

        while (true)
        {
            // The flag is set right after each call, so every later pass waits
            // m_request_check_time_secs before calling again, whether or not the callback has run.
            // With 120, the first call goes out at once and later ones about two minutes apart. A
            // pass that starts with the flag clear, as after logout, calls at once.
            if (requests_call_pending)
            {
                yield return new WaitForSeconds(m_request_check_time_secs);
            }
            
            FB.API("/me/apprequests", Facebook.HttpMethod.GET, on_app_requests_processed);
            requests_call_pending = true;
        }
    }

    #endregion

    #region Facebook Delegates
    /// <summary>
    /// Notifies facebook of installs and callsback the facebooks initialization is done
    /// </summary>
    void on_init_complete()
    {
        // Set first so handlers of on_initialize_complete_event and the data callbacks already see
        // IsInitialized true.
        is_initialized = true;
        FB.PublishInstall(on_publish_install);

        // A session the SDK restored loads data here without login being called.
        if (IsLoggedIn)
        {
            load_facebook_data();
        }

        if (on_initialize_complete_event != null)
            on_initialize_complete_event();
    }

    void on_login_complete(FBResult result)
    {
        // Decided by IsLoggedIn, not result.Error, so a cancelled login and an offline device both
        // report the same fixed message.
        if (!IsLoggedIn)
        {
            if (on_login_failed_event != null)
                on_login_failed_event("Failed to login to FB");

            return;
        }
        else
        {
            load_facebook_data();
        }
    }

    void on_current_user_loaded(FBResult result)
    {
        // Errors and empty replies return without any event, so on_login_complete_event is not
        // raised for them.
        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }

        List<Hashtable> data = decode_json_and_extract_list(result.Text);

        if (data.Count == 0)
            return;
        
        GCFacebookFriend fb_user = new GCFacebookFriend(data[0]);
        // A matching id refreshes the existing object in place, so references held by listeners
        // stay valid; a different id replaces it.
        if (m_current_user != null && fb_user.Id == m_current_user.Id)
        {
            m_current_user.load_user(data[0]);
        }
        else
        {
            m_current_user = fb_user;
        }

        // Queued again on every load, so the picture is downloaded again each time.
        m_picture_queue.Add(m_current_user);
        if (!picture_loader_running)
            StartCoroutine("load_friend_pictures_coroutine");

        // on_login_complete_event is raised here, after the user data arrives, so it also fires
        // after init or resume when a session already exists.
        if (on_login_complete_event != null)
        {
            on_login_complete_event();
        }

        if (on_current_user_updated_event != null)
            on_current_user_updated_event(m_current_user);

    }

    void on_friends_loaded(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }

        List<Hashtable> data = decode_json_and_extract_list(result.Text);

        if (data.Count == 0)
            return;

        foreach (Hashtable h in data)
        {
            GCFacebookFriend fb_user = new GCFacebookFriend(h);
            // Ids already known, in m_friends or as the current user, are skipped, so a reload
            // adds and announces only new friends.
            if (get_friend(fb_user.Id) != null)
            {
                continue;
            }

            if (m_friends.ContainsKey(fb_user.Id))
            {
                fb_user = m_friends[fb_user.Id];
                fb_user.load_user(h);
            }
            else
            {
                m_friends.Add(fb_user.Id, fb_user);
            }

            // Each new friend raises on_friend_loaded_event before its picture is queued.
            if (on_friend_loaded_event != null)
            {
                on_friend_loaded_event(fb_user);
            }

            // Friends without a picture URL get the default picture from the loader.
            m_picture_queue.Add(fb_user);

            if (!picture_loader_running)
                StartCoroutine("load_friend_pictures_coroutine");
        }

        // Raised before FriendsLoaded is set, so handlers of this event still read it as false.
        if (on_friends_loaded_event != null)
            on_friends_loaded_event();

        FriendsLoaded = true;
    }

    void on_app_requests_processed(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            // Errors clear the flag and raise no event.
            requests_call_pending = false;
            return;
        }
               
        List<Hashtable> fb_requests = decode_json_and_extract_list(result.Text);

        // New requests are appended to the list. Requests already fetched stay in the list until
        // delete_app_request removes them, so one a later poll returns again is not added twice.
        if (fb_requests.Count > 0)
        {
            foreach (Hashtable request in fb_requests)
            {
                GCFacebookRequest fb_app_request = new GCFacebookRequest(request);
                // Duplicates are matched by RequestId.
                if (!m_unprocessed_requests.Exists(r => r.RequestId == fb_app_request.RequestId))
                    m_unprocessed_requests.Add(fb_app_request);
            }
        }
        else if (m_unprocessed_requests.Count <= 0) 
        {
            // Reached when the reply is empty and nothing is stored, so no event fires; an empty
            // reply with stored requests still raises the event with the stored list.
            requests_call_pending = false;
            return;
        }

        // Handlers receive the live list, so changes they make show in Requests.
        if (on_requests_completed_event != null)
            on_requests_completed_event(m_unprocessed_requests);

        requests_call_pending = false;
    }

    void on_post_to_feed_complete(FBResult result)
    {
        // Raises the closing focus event before the outcome is reported.
        on_hide_unity(true);

        if (!string.IsNullOrEmpty(result.Error))
        {
            if (on_feed_post_failed_event != null)
                on_feed_post_failed_event(result.Error);
        }
        else
        {
            if (on_feed_post_successful_event != null)
                on_feed_post_successful_event();
        }
    }

    void on_app_request_complete(FBResult result)
    {
        // Raises the closing focus event before any result handling, including on error.
        on_hide_unity(true);

        if (!string.IsNullOrEmpty(result.Error))
        {
            if (on_app_request_failed_event != null)
                on_app_request_failed_event(result.Error);
            return;
        }

        string request_id = string.Empty;
        List<string> request_recipients = new List<string>();

        Hashtable reply = JSONUtility.decode_json(result.Text) as Hashtable;
        // Cancelling is reported as a failure with an empty message, while missing keys report a
        // text message.
        if (reply.ContainsKey(CANCELLED_KEY))
        {
            if (on_app_request_failed_event != null)
                on_app_request_failed_event(string.Empty);
            return;
        }

        if (!reply.ContainsKey(REQUEST_KEY))
        {
            if (on_app_request_failed_event != null)
                on_app_request_failed_event("MIssing key");
            return;
        }

        // The request id is read before the recipient check, but a missing recipient list still
        // reports failure and no success event.
        request_id = reply[REQUEST_KEY] as string;

        if (!reply.ContainsKey(TO_KEY))
        {
            if (on_app_request_failed_event != null)
                on_app_request_failed_event("MIssing key");
            return;
        }

        // Each recipient costs one invite: with 10 remaining and three ids under "to",
        // InvitesRemaining ends at 7, and each step is saved through SaveSystem.
        foreach (string s in reply[TO_KEY] as ArrayList)
        {
            request_recipients.Add(s);
            InvitesRemaining--;
        }
        

        if (on_app_request_completed_event != null)
            on_app_request_completed_event(request_recipients, request_id);
    }

    void on_publish_install(FBResult result)
    {
    }

    /// <summary>
    /// True raises on_fb_losing_focus_event and false raises on_fb_gaining_focus_event, so gaining
    /// focus is raised as a dialog opens over the game and losing focus as it closes.
    /// </summary>
    void on_hide_unity(bool is_game_shown)
    {
        if (is_game_shown)
        {
            if (on_fb_losing_focus_event != null)
                on_fb_losing_focus_event();
        }
        else
        {
            if (on_fb_gaining_focus_event != null)
                on_fb_gaining_focus_event();
        }
    }

    #endregion

    #region Listeners

    void on_date_changed_listener()
    {
        // Refills the invite allowance to the daily limit when Main reports a date change.
        InvitesRemaining = ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value;
    }

    void on_application_resume_listener(bool new_session)
    {
        // Reloads the user and friends, and starts the request poll if it is not already running.
        if (IsLoggedIn)
            load_facebook_data();
    }

    #endregion

    void Awake()
    {
        // The instance is set in Awake, so GCFacebookRequest can reach the manager through
        // Instance from then on.
        MonoBehaviourSingleton<GCFacebookManager>.Instance = this;
        Main.on_date_changed_event += on_date_changed_listener;
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
    }


    #region Editor only code
    /// <summary>
    /// For editor testing.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void editor_load_friend()
    {
        // The Conditional attribute keeps calls to this method only where UNITY_EDITOR is defined;
        // it adds one fixed test friend through create_friend, so repeated calls return the stored
        // one.
        if (EnableLocalRequestForUpload)
        {
            Hashtable h = new Hashtable();

            h[ID_KEY] = "1234567890";
            h["name"] = "DalraTec";

            create_friend(h);
        }
    }

    /// <summary>
    /// For editor testing.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void editor_load_uploaded_requests()
    {
        Hashtable dict = null, temp = null;
        dict = new Hashtable();
        dict[ID_KEY] = "1234567890";
        dict["name"] = "DalraTec";

        // The friend is registered first, so load_request finds it through get_friend when it
        // reads the from table carrying the same id.
        create_friend(dict);
        
        System.DateTime utc = System.DateTime.UtcNow;
        // The request expires one hour after now.
        System.DateTime expiration = utc + new System.TimeSpan(1, 0, 0);

        dict = new Hashtable();
		string[] parts = null;
        string filename = string.Empty;
        string id = string.Empty;
        if (parts.Length == 3)
        {
            filename = parts[0] + "." + parts[1];
            id = parts[2] + "_" + parts[0];
        }

        dict[ID_KEY] = id;
        dict["message"] = "DalraTec has challenged you to solve thier puzzle.";
        // The K specifier writes Z for a UTC DateTime, so created_time ends in Z.
        dict["created_time"] = utc.ToString(@"yyyy-MM-dd HH:mm:ss K");
        // data holds a JSON string, which load_request decodes into Data.
        dict[DATA_KEY] = @"{""filename"":""" + filename + @""",""expires"":""" + expiration.ToString("yyyy-MM-dd HH:mm:ss K") + @"""}";

        temp = new Hashtable();
        temp["name"] = "What is it? The Game";
        temp["namespace"] = "whatisitthegame";
        temp[ID_KEY] = "YOUR_FACEBOOK_APP_ID";

        dict["application"] = temp;

        temp = new Hashtable();
        temp[ID_KEY] = "1234567890";
        temp["name"] = "DalraTec";

        dict["from"] = temp;

        // Added without the RequestId duplicate check the polling path uses, then announced the
        // same way a poll would.
        GCFacebookRequest r = new GCFacebookRequest(dict);
        m_unprocessed_requests.Add(r);
        if (on_requests_completed_event != null)
            on_requests_completed_event(m_unprocessed_requests);
    }
    
    /// <summary>
    /// For editor testing.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void editor_load_requests()
    {
        // Builds five request entries in memory and wraps the list under DATA_KEY in a local
        // dictionary, in the shape of a Graph list reply.
        List<object> data = new List<object>();
        List<object> a;
        Dictionary<string, object> r;
        Dictionary<string, object> application;
        System.DateTime utc = System.DateTime.UtcNow;
        System.DateTime expiration = utc + new System.TimeSpan(1, 0, 0);

        r = new Dictionary<string, object>();
        r[ID_KEY] = "54635381411923_100000000000010";
        r["message"] = "1 Sam Player jas challenged you to solve thier puzzle.";
        r["created_time"] = utc.ToString(@"yyyy-MM-dd HH:mm:ss K");
        r[DATA_KEY] = @"{""filename"":""100000000000011.3c4af7c85a834949640d405c4e7569f1"",""expires"":""" + expiration.ToString("yyyy-MM-dd HH:mm:ss K") + @"""}";

        application = new Dictionary<string, object>();
        application["name"] = "What is it? The Game";
        application["namespace"] = "whatisitthegame";
        application[ID_KEY] = "YOUR_FACEBOOK_APP_ID";

        r["application"] = application;

        application = new Dictionary<string, object>();
        application[ID_KEY] = "100000000000010";
        application["name"] = "Sam Player";

        a = new List<object>();
        a.Add(application);

        r["from"] = a;

        data.Add(r);

        // Each entry expires an hour after the one before, giving 1, 2, 3, 4 and 5 hours from now.
        expiration = expiration + new System.TimeSpan(1, 0, 0);
        r = new Dictionary<string, object>();
        r[ID_KEY] = "54635381411923_100000000000010";
        r["message"] = "2 Sam Player jas challenged you to solve thier puzzle.";
        r["created_time"] = utc.ToString(@"yyyy-MM-dd HH:mm:ss K");
        r[DATA_KEY] = @"{""filename"":""100000000000011.3c4af7c85a834949640d405c4e7569f1"",""expires"":""" + expiration.ToString("yyyy-MM-dd HH:mm:ss K") + @"""}";

        application = new Dictionary<string, object>();
        application["name"] = "What is it? The Game";
        application["namespace"] = "whatisitthegame";
        application[ID_KEY] = "YOUR_FACEBOOK_APP_ID";

        r["application"] = application;

        application = new Dictionary<string, object>();
        application[ID_KEY] = "100000000000010";
        application["name"] = "Sam Player";

        a = new List<object>();
        a.Add(application);

        r["from"] = a;

        data.Add(r);


        expiration = expiration + new System.TimeSpan(1, 0, 0);
        r = new Dictionary<string, object>();
        r[ID_KEY] = "54635381411923_100000000000010";
        r["message"] = "3 Sam Player jas challenged you to solve thier puzzle.";
        r["created_time"] = utc.ToString(@"yyyy-MM-dd HH:mm:ss K");
        r[DATA_KEY] = @"{""filename"":""100000000000011.3c4af7c85a834949640d405c4e7569f1"",""expires"":""" + expiration.ToString("yyyy-MM-dd HH:mm:ss K") + @"""}";

        application = new Dictionary<string, object>();
        application["name"] = "What is it? The Game";
        application["namespace"] = "whatisitthegame";
        application[ID_KEY] = "YOUR_FACEBOOK_APP_ID";

        r["application"] = application;

        application = new Dictionary<string, object>();
        application[ID_KEY] = "100000000000010";
        application["name"] = "Sam Player";

        a = new List<object>();
        a.Add(application);

        r["from"] = a;

        data.Add(r);


        expiration = expiration + new System.TimeSpan(1, 0, 0);
        r = new Dictionary<string, object>();
        r[ID_KEY] = "54635381411923_100000000000010";
        r["message"] = "4 Sam Player jas challenged you to solve thier puzzle.";
        r["created_time"] = utc.ToString(@"yyyy-MM-dd HH:mm:ss K");
        r[DATA_KEY] = @"{""filename"":""100000000000011.3c4af7c85a834949640d405c4e7569f1"",""expires"":""" + expiration.ToString("yyyy-MM-dd HH:mm:ss K") + @"""}";

        application = new Dictionary<string, object>();
        application["name"] = "What is it? The Game";
        application["namespace"] = "whatisitthegame";
        application[ID_KEY] = "YOUR_FACEBOOK_APP_ID";

        r["application"] = application;

        application = new Dictionary<string, object>();
        application[ID_KEY] = "100000000000010";
        application["name"] = "Sam Player";

        a = new List<object>();
        a.Add(application);

        r["from"] = a;

        data.Add(r);

        expiration = expiration + new System.TimeSpan(1, 0, 0);
        r = new Dictionary<string, object>();
        r[ID_KEY] = "54635381411923_100000000000010";
        r["message"] = "5 Sam Player jas challenged you to solve thier puzzle.";
        r["created_time"] = utc.ToString(@"yyyy-MM-dd HH:mm:ss K");
        r[DATA_KEY] = @"{""filename"":""100000000000011.3c4af7c85a834949640d405c4e7569f1"",""expires"":""" + expiration.ToString("yyyy-MM-dd HH:mm:ss K") + @"""}";

        application = new Dictionary<string, object>();
        application["name"] = "What is it? The Game";
        application["namespace"] = "whatisitthegame";
        application[ID_KEY] = "YOUR_FACEBOOK_APP_ID";

        r["application"] = application;

        application = new Dictionary<string, object>();
        application[ID_KEY] = "100000000000010";
        application["name"] = "Sam Player";

        a = new List<object>();
        a.Add(application);

        r["from"] = a;

        data.Add(r);


        r = new Dictionary<string, object>();
        r[DATA_KEY] = data;
    }

    /// <summary>
    /// For editor testing.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void editor_load_friends()
    {
        // Builds 70 friend entries, 60 generated ones with ids "0" to "59" followed by ten fixed
        // ones, and wraps them under DATA_KEY like a Graph list reply.
        Dictionary<string, object> dict = new Dictionary<string, object>();

        List<object> friends = new List<object>();

        for (int i = 0; i < 60; i++)
        {
            dict[ID_KEY] = i.ToString();
            dict["name"] = "fb friend #" + i.ToString();
            // bool.ToString gives "True" for even i and "False" for odd i, while the fixed entries
            // below use "1".
            dict["is_app_user"] = (i % 2 == 0).ToString();
            friends.Add(dict);
            // A fresh dictionary after each Add keeps the next pass from overwriting the entry
            // just stored.
            dict = new Dictionary<string, object>();
        }

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000001";
        dict["name"] = "Mia Sample";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000002";
        dict["name"] = "Plain Jan";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000003";
        dict["name"] = "Pat Testerly";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000004";
        dict["name"] = "Jay Demo";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000005";
        dict["name"] = "Rick Placeholder";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000006";
        dict["name"] = "Jon Example";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000007";
        dict["name"] = "Bender Bendington Rodriguez";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000008";
        dict["name"] = "Clap Trap";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000009";
        dict["name"] = "Lester Tester";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[ID_KEY] = "100000000000010";
        dict["name"] = "Sam Player";
        dict["is_app_user"] = "1";
        friends.Add(dict);

        dict = new Dictionary<string, object>();
        dict[DATA_KEY] = friends;
    }
    #endregion
}

/// <summary>
/// Parses one Graph app request table into properties. The constructor parses at once, and a later
/// load_request call overwrites only the fields whose keys the new table has. Resolving the sender
/// needs GCFacebookManager.Instance and may add the sender to its friends.
/// </summary>
public class GCFacebookRequest
{
    protected const string MESSAGE_KEY = "message";
    protected const string SENDER_UID_KEY = "from";
    protected const string DATA_KEY = "data";
    protected const string ID_KEY = "id";

    public GCFacebookRequest(Hashtable request)
    {
        load_request(request);
    }

    public GCFacebookFriend Friend { get; set; }
    public string FriendUID { get; protected set; }
    public string RequestId { get; protected set; }
    public string Message { get; protected set; }
    public bool Deleted { get; protected set; }
    public bool Accepted { get; protected set; }
    public Hashtable Data { get; protected set; }

    public void load_request(Hashtable request)
    {
        if (request == null)
            return;

        if (request.ContainsKey(MESSAGE_KEY))
        {
            Message = request[MESSAGE_KEY] as string;
        }

        if (request.ContainsKey(ID_KEY))
        {
            RequestId = request[ID_KEY] as string;
        }

        if (request.ContainsKey(SENDER_UID_KEY))
        {
            Hashtable h = request[SENDER_UID_KEY] as Hashtable;

            if (h != null && h.ContainsKey(ID_KEY))
            {
                FriendUID = h[ID_KEY] as string;
            }

            // Looks the sender up by id and, if unknown, registers it through create_friend so it
            // appears in the manager's Friends; when from is not a table, both calls return null.
            Friend = GCFacebookManager.Instance.get_friend(FriendUID);
            if (Friend == null)
            {
                Friend = GCFacebookManager.Instance.create_friend(h);
            }
        }

        if (request.ContainsKey(DATA_KEY))
        {
            // data arrives as a JSON string and is decoded here; a result that is not a table
            // leaves Data as it was.
            string response = request[DATA_KEY] as string;
            Hashtable data = JSONUtility.decode_json(response) as Hashtable;

            if (data != null)
            {
                Data = data;
            }
        }
    }

    public override string ToString()
    {
        return string.Format("[GCFacebookRequest: FriendUID={0}, Friend={1}, RequestId={2}, Message={3}, Deleted={4}, Accepted={5}, Data={6}]", FriendUID, Friend, RequestId, Message, Deleted, Accepted, Data);
    }
}
