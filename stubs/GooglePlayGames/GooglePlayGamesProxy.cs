// Stand-in for the Google Play Games cloud-save/social proxy: no account is signed in and no cloud save is pending.
using System;
using UnityEngine;

public class GooglePlayGamesProxy {
  public static event Action<bool> on_social_authenticated_event;

  private static GooglePlayGamesProxy s_instance;

  public static GooglePlayGamesProxy Instance {
    get { return s_instance ?? (s_instance = new GooglePlayGamesProxy()); }
  }

  public bool IsPendingInitialLoad {
    get { return false; }
  }

  public bool IsLoadingFile {
    get { return false; }
  }

  public void on_setup() {
    Debug.Log("GooglePlayGames: no account signed in");
    on_social_authenticated_event?.Invoke(false);
  }
}

public class GCGooglePlayGamesManager {
  private static GCGooglePlayGamesManager s_instance;

  public static GCGooglePlayGamesManager Instance {
    get { return s_instance ?? (s_instance = new GCGooglePlayGamesManager()); }
  }

  public bool IsLoggedIn {
    get { return false; }
  }
}
