// Stand-in for the Facebook Unity SDK (6.x): sign-in, Graph queries, feed posts and app requests (dialogs answering on the next frame) answered from a local profile file (FACEBOOK_PROFILE_FILE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

namespace Facebook {
  public enum HttpMethod {
    GET,
    POST,
    DELETE
  }

  public class OGActionType {
  }
}

public class FBResult {
  public FBResult(string text, string error) {
    Text = text;
    Error = error;
  }

  public string Text { get; private set; }
  public string Error { get; private set; }
}

public static class FB {
  private static string s_profile_file = ServiceSettings.get("FACEBOOK_PROFILE_FILE", "stubs/Facebook/profile.json");
  private static JsonObject s_profile;

  // Setting it reloads the profile from the new file.
  public static string ProfileFile {
    get { return s_profile_file; }
    set {
      s_profile_file = value;
      s_profile = null;
    }
  }

  public static bool IsInitialized { get; private set; }
  public static bool IsLoggedIn { get; private set; }
  public static string AccessToken { get; private set; }
  public static List<JsonObject> Posts { get; } = new List<JsonObject>();
  public static List<JsonObject> SentRequests { get; } = new List<JsonObject>();
  public static List<string> DeletedRequests { get; } = new List<string>();

  /// <summary>
  /// onHideUnity and authResponse are ignored here, whereas the SDK calls onHideUnity when its
  /// dialogs hide or show the game.
  /// </summary>
  public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null) {
    Debug.Log("FB: Init");
    IsInitialized = true;
    onInitComplete?.Invoke();
  }

  /// <summary>
  /// No login dialog opens and scope is not checked, so the callback runs before Login returns; the
  /// SDK answers only after the user closes its dialog.
  /// </summary>
  public static void Login(string scope = "", FacebookDelegate callback = null) {
    Debug.Log("FB: Login " + scope);
    JsonObject me = Profile?["me"] as JsonObject;
    if (!IsInitialized || me == null) {
      answer(callback, null, IsInitialized ? "No profile in " + ProfileFile : "FB.Init was not called");
      return;
    }
    IsLoggedIn = true;
    // The token is a random string made here, not one issued by Facebook.
    AccessToken = Guid.NewGuid().ToString("N");
    answer(callback, new JsonObject { ["is_logged_in"] = true, ["user_id"] = me["id"]?.DeepClone(), ["access_token"] = AccessToken }, null);
  }

  public static void Logout() {
    Debug.Log("FB: Logout");
    IsLoggedIn = false;
    AccessToken = null;
  }

  public static void PublishInstall(FacebookDelegate callback = null) {
    Debug.Log("FB: PublishInstall");
    answer(callback, new JsonObject { ["success"] = true }, null);
  }

  /// <summary>
  /// No request reaches the Graph API. The answer comes from the profile file before API returns,
  /// only the paths handled below are known, and formData is ignored.
  /// </summary>
  public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null) {
    Debug.Log("FB: API " + method + " " + query);
    if (!IsLoggedIn) {
      answer(callback, null, "Not logged in");
      return;
    }
    List<string> path = (query ?? string.Empty).Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
    if (path.Count > 0 && path[0].StartsWith("v") && path[0].Length > 1 && char.IsDigit(path[0][1])) {
      path.RemoveAt(0);
    }
    string joined = string.Join("/", path);
    JsonArray requests = list("apprequests");
    if (method == Facebook.HttpMethod.DELETE) {
      JsonNode request = requests.FirstOrDefault(r => (string)r?["id"] == joined);
      if (request == null) {
        answer(callback, null, "Unknown request " + joined);
        return;
      }
      requests.Remove(request);
      DeletedRequests.Add(joined);
      answer(callback, new JsonObject { ["success"] = true }, null);
      return;
    }
    JsonNode result;
    if (joined == "me") {
      result = Profile["me"].DeepClone();
    } else if (joined == "me/friends") {
      result = new JsonObject { ["data"] = new JsonArray(list("friends").Where(f => (bool?)f?["installed"] == true).Select(f => f.DeepClone()).ToArray()) };
    } else if (joined == "me/apprequests") {
      result = new JsonObject { ["data"] = requests.DeepClone() };
    } else {
      result = list("friends").FirstOrDefault(f => (string)f?["id"] == joined)?.DeepClone();
    }
    answer(callback, result, result == null ? "Unsupported Graph path " + joined : null);
  }

  public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null) {
    Debug.Log("FB: Feed " + linkName + " " + link);
    dialog(callback, () => {
      string id = (string)Profile["me"]["id"] + "_" + (Posts.Count + 1);
      Posts.Add(new JsonObject { ["id"] = id, ["to"] = toId, ["link"] = link, ["name"] = linkName, ["caption"] = linkCaption, ["description"] = linkDescription, ["picture"] = picture });
      return new JsonObject { ["id"] = id };
    });
  }

  /// <summary>
  /// No dialog lets the user pick recipients: the first profile friends, up to maxRecipients, get
  /// the request. actionType, objectId and filters are ignored.
  /// </summary>
  public static void AppRequest(string message, Facebook.OGActionType actionType, string objectId, string filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback) {
    Debug.Log("FB: AppRequest " + title + ": " + message);
    dialog(callback, () => {
      IEnumerable<string> ids = list("friends").Select(f => (string)f?["id"]).Where(id => id != null && (excludeIds == null || !excludeIds.Contains(id)));
      string[] recipients = ids.Take(maxRecipients ?? int.MaxValue).ToArray();
      if (recipients.Length == 0) {
        return new JsonObject { ["cancelled"] = true };
      }
      string request_id = DateTime.UtcNow.Ticks.ToString();
      SentRequests.Add(new JsonObject { ["request"] = request_id, ["to"] = new JsonArray(recipients.Select(r => (JsonNode)r).ToArray()), ["message"] = message, ["title"] = title, ["data"] = data });
      return new JsonObject { ["request"] = request_id, ["to"] = new JsonArray(recipients.Select(r => (JsonNode)r).ToArray()) };
    });
  }

  // A dialog (feed post, app request) answers when it closes, on a later frame.
  private static void dialog(FacebookDelegate callback, Func<JsonNode> result) {
    ServiceHost.after(0f, () => {
      if (IsLoggedIn) {
        answer(callback, result(), null);
      } else {
        answer(callback, null, "Not logged in");
      }
    });
  }

  private static JsonObject Profile {
    get {
      if (s_profile == null) {
        string path = ServiceSettings.find_file(s_profile_file);
        try {
          s_profile = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
          resolve_urls(s_profile, Path.GetDirectoryName(path));
        } catch (Exception e) {
          Debug.LogWarning("FB: cannot read profile file " + path + ": " + e.Message);
        }
      }
      return s_profile;
    }
  }

  private static JsonArray list(string key) {
    JsonArray array = Profile?[key] as JsonArray;
    if (array == null && Profile != null) {
      array = new JsonArray();
      Profile[key] = array;
    }
    return array ?? new JsonArray();
  }

  // Picture urls in the file are paths relative to it; they become file:// urls.
  private static void resolve_urls(JsonNode node, string dir) {
    if (node is JsonArray array) {
      foreach (JsonNode item in array) {
        resolve_urls(item, dir);
      }
    } else if (node is JsonObject obj) {
      foreach (KeyValuePair<string, JsonNode> pair in obj.ToList()) {
        if (pair.Key == "url" && pair.Value is JsonValue value && value.TryGetValue(out string url) && !url.Contains("://")) {
          obj["url"] = "file://" + Path.GetFullPath(Path.Combine(dir, url));
        } else {
          resolve_urls(pair.Value, dir);
        }
      }
    }
  }

  private static void answer(FacebookDelegate callback, JsonNode result, string error) {
    if (error != null) {
      Debug.Log("FB: error " + error);
    }
    callback?.Invoke(new FBResult(result?.ToJsonString(), error));
  }
}
