using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SocialTests
{
  /// <summary>
  /// Captured once, before any test changes it, so start() can put the default profile back after a
  /// test switched files.
  /// </summary>
  static readonly string PROFILE = FB.ProfileFile;
  const string KIM = "900000000000002";

  // The sign-in service is process-wide: each run starts signed out, on the profile file given.
  static GCFacebookManager start(string profile = null, bool fresh = true)
  {
    FB.Logout();
    FB.ProfileFile = profile ?? PROFILE;
    // These service-side lists outlive a test, and the tests read them with Single(), so they
    // start empty.
    FB.Posts.Clear();
    FB.SentRequests.Clear();
    FB.DeletedRequests.Clear();
    GameRun.start(1f, fresh);
    return GCFacebookManager.Instance;
  }

  static string login(float seconds = 1f)
  {
    // The given time runs inside the capture so the service's asynchronous replies and their log
    // lines land in it.
    return GameRun.capture(() => { Host.send("GCFacebookManager", "login", null); Host.run(seconds); });
  }

  static string profile(string friends)
  {
    // The length goes into the file name so each different friend list in one test gets its own
    // file.
    string path = Path.Combine(GameRun.SavePath, "profile" + friends.Length + ".json");
    File.WriteAllText(path, "{ \"me\": { \"id\": \"1\", \"name\": \"Me\" }, \"friends\": [" + friends + "] }");
    return path;
  }

  [Fact]
  public void login_loads_user_and_friends_with_pictures_and_rewards_once()
  {
    GCFacebookManager fb = start();
    int gems = PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium);
    string log = login();
    // A first login grants 10 premium currency.
    Assert.Equal(gems + 10, PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal("Robin Local", fb.CurrentUser.Name);
    Assert.Equal("robin", fb.CurrentUser.Picture.name);
    Assert.Equal(new[] { "Kim Local", "Lee Local" }, fb.Friends.Values.Select(f => f.Name).OrderBy(n => n));
    Assert.Equal("kim", fb.get_friend(KIM).Picture.name);
    // A friend with no picture gets the default one rather than none.
    Assert.Equal("DefaultUserPicture", fb.get_friend("900000000000003").Picture.name);
    Assert.True(SocialManager.Instance.HasCollectedFacebookLoginReward);
    Assert.Contains("METRIC Connect Facebook", log);
    Assert.Contains("METRIC FriendsAdded Facebook - - - {Amount=2}", log);
    Host.quit();

    // After a restart the reward is not granted again and the count is kept: one more friend who
    // plays adds 1, fewer adds nothing.
    start(profile("{\"id\":\"2\",\"installed\":true},{\"id\":\"3\",\"installed\":true},{\"id\":\"4\",\"installed\":true}"), false);
    // Kept from the first run, because this start is not fresh.
    Assert.Equal(2, SocialManager.Instance.HighestAppUserFriendCount);
    log = login();
    Assert.DoesNotContain("Source=Facebook", log);
    // Three playing friends against a stored highest of 2 gives Amount=1.
    Assert.Contains("METRIC FriendsAdded Facebook - - - {Amount=1}", log);
    Host.send("GCFacebookManager", "logout", null);
    Host.run(0.1f);
    FB.ProfileFile = profile("{\"id\":\"2\",\"installed\":true}");
    // One friend is below the stored 3, so no metric is logged and the highest stays at 3.
    Assert.DoesNotContain("FriendsAdded", login());
    Assert.Equal(3, SocialManager.Instance.HighestAppUserFriendCount);
  }

  [Fact]
  public void invite_feed_post_and_logout()
  {
    GCFacebookManager fb = start();
    login();
    bool logged_out = false;
    GCFacebookManager.on_logout_complete_event += () => logged_out = true;

    Host.send("SocialManager", "send_app_request", null);
    Host.run(0.1f);
    Assert.Equal(new[] { "900000000000004" }, FB.SentRequests.Single()["to"].AsArray().Select(n => (string)n));
    // Each sent invite uses one of the day's allowance.
    Assert.Equal(ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value - 1, fb.InvitesRemaining);

    string log = GameRun.capture(() => SocialManager.Instance.post_to_feed(SocialManager.PICTURE_NAME_JACKPOT, "Jackpot!", "I won.", FeedPostType.MachineComplete));
    // The pending post holds the world paused until the service answers.
    Assert.True(Main.IsWorldPaused);
    Assert.Contains("METRIC Share Facebook - - - {Name=MachineComplete}", log);
    Host.run(0.1f);
    Assert.False(Main.IsWorldPaused);
    Assert.EndsWith("/" + SocialManager.PICTURE_NAME_JACKPOT, (string)FB.Posts.Single()["picture"]);
    // Offline no post can start, so play is not paused waiting for one.
    DeviceUtilities.NetworkSetting = DeviceUtilities.NetworkType.DISCONNECTED;
    try {
      SocialManager.Instance.post_to_feed(SocialManager.PICTURE_NAME_JACKPOT, "Jackpot!", "I won.", FeedPostType.MachineComplete);
      Assert.False(Main.IsWorldPaused);
    } finally {
      DeviceUtilities.NetworkSetting = DeviceUtilities.NetworkType.WIFI;
    }

    // Logout completes; after a new login the app requests are polled again at once.
    Host.send("GCFacebookManager", "logout", null);
    Host.run(0.1f);
    Assert.True(logged_out);
    Assert.Null(fb.CurrentUser);
    Assert.Contains("FB: API GET /me/apprequests", login());
  }

  [Fact]
  public void requests_are_parsed_matched_to_friends_and_deleted()
  {
    GCFacebookManager fb = start();
    login();
    // A later poll returns the same request; it is not added again.
    Assert.Contains("FB: API GET /me/apprequests", GameRun.capture(() => Host.run(121f)));
    // Single() proves the repeated request was not added a second time.
    GCFacebookRequest request = fb.Requests.Single();
    Assert.Same(fb.get_friend(KIM), request.Friend);
    Assert.Equal("Kim Local invited you to play.", request.Message);
    fb.delete_app_request(new List<GCFacebookRequest> { request });
    Assert.Empty(fb.Requests);
    // Deleting removes the request locally and also reaches the service.
    Assert.Equal(request.RequestId, FB.DeletedRequests.Single());

    // A sender who is no friend is created once; one without an id gives no friend; data is decoded JSON.
    GCFacebookRequest stranger = new GCFacebookRequest((Hashtable)JSONUtility.decode_json("{\"id\":\"r2\",\"from\":{\"id\":\"77\",\"name\":\"Sam\"},\"data\":\"{\\\"gift\\\":3}\"}"));
    Assert.Same(fb.get_friend("77"), stranger.Friend);
    // JSON numbers decode as double, hence 3.0.
    Assert.Equal(3.0, stranger.Data["gift"]);
    GCFacebookRequest anonymous = new GCFacebookRequest((Hashtable)JSONUtility.decode_json("{\"id\":\"r3\",\"from\":{\"name\":\"?\"},\"data\":\"not json\"}"));
    Assert.Null(anonymous.Friend);
    Assert.Null(anonymous.Data);
  }

  [Fact]
  public void decode_json_and_extract_list_takes_one_object_or_the_data_array()
  {
    GCFacebookManager fb = start();
    // Private method, reached through reflection.
    MethodInfo decode = typeof(GCFacebookManager).GetMethod("decode_json_and_extract_list", BindingFlags.Instance | BindingFlags.NonPublic);
    int count(string json) => ((List<Hashtable>)decode.Invoke(fb, new object[] { json })).Count;
    // Rules: null or a top-level array gives nothing.
    Assert.Equal(0, count(null));
    Assert.Equal(0, count("[1]"));
    // An object with an id counts as one item even if it also has a data array.
    Assert.Equal(1, count("{\"id\":\"1\",\"data\":[{},{}]}"));
    Assert.Equal(2, count("{\"data\":[{\"id\":\"1\"},{\"id\":\"2\"}]}"));
    // A data value that is not an array, or no data at all, gives nothing.
    Assert.Equal(0, count("{\"data\":{\"id\":\"1\"}}"));
    Assert.Equal(0, count("{\"paging\":{}}"));
  }

  [Fact]
  public void pictures_load_five_at_a_time_and_fall_back_after_the_retries()
  {
    GCFacebookManager fb = start();
    // Seven friends, ids 10 to 16, each with an https picture URL.
    FB.ProfileFile = profile(string.Join(",", Enumerable.Range(10, 7).Select(i => "{\"id\":\"" + i + "\",\"installed\":true,\"picture\":\"https://pictures/" + i + "\"}")));
    Host.send("GCFacebookManager", "login", null);
    // Checked before any frame runs: the loaders already use the http form of the URL.
    Assert.All(fb.Friends.Values.Where(f => f.Loader != null), f => Assert.StartsWith("http://", f.Loader.url));
    int most = 0;
    for (int frame = 0; frame < 60; frame++) {
      // Loaders still waiting for a picture. The peak must be 5 out of 7.
      most = Mathf.Max(most, fb.Friends.Values.Count(f => f.Loader != null && f.Picture == null));
      Host.step();
    }
    Assert.Equal(5, most);
    // These URLs never load, so every friend uses up 3 retries and falls back to the default
    // picture.
    Assert.All(fb.Friends.Values, f => {
      Assert.Equal("DefaultUserPicture", f.Picture.name);
      Assert.Equal(3, f.Retries);
    });
  }
}
