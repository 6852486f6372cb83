/*
 * Boots the game and keeps the save current. Start counts the session, queries the network date,
 * sets up and loads the managers, subscribes to game and app events and starts the periodic save
 * loop. Saving polls a countdown every 2 seconds that starts at 120; gameplay events shorten it to
 * at most 30 through accelerate_save, while app pause, quit, resource gains and the quit popup
 * save at once. A static list of requesters drives world pause, raising the pause event on the
 * first entry and the unpause event when the list empties. setup_machine switches the active
 * machine in a coroutine bracketed by start and complete events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Main : MonoBehaviourSingleton<Main> {
  private const string APP_VERSION_SAVE_KEY = "Main::Version";
  private const string LAST_CHECK_IN_DATE_SAVE_KEY = "Main::LastCheckInDate";
  private const string LOGIN_SAVE_KEY = "Main::LogInTime";
  private const string LOGOUT_SAVE_KEY = "Main::LogOffTime";
  private const string SESSION_SAVE_KEY = "Main::Session";
  private const string PLAY_TIME_SECONDS_SAVE_KEY = "Main::PlayTimeSeconds";
  private const string NOTIFICATIONS_SAVE_KEY = "Main::Notifications";
  private const string DOUBLE_CLICK_GRAB_SAVE_KEY = "Main::DoubleTapGrab";

  private const float SAVE_INTERVAL = 120.0f;
  private const float SAVE_INTERVAL_ACCELERATED = 30.0f;
  private const float SAVE_POLL_RATE = 2.0f;
  private const float LOAD_MACHINE_DELAY = 0.2f;

  /// <summary>
  /// Time.time at which the network date arrived; LastConfirmedDate adds the seconds since then to
  /// m_login_date.
  /// </summary>
  private float                  m_time_date_aqcuired         = 0.0f;
  private bool                   m_network_required_plugins_setup = false;
  private bool                   m_world_managers_setup           = false;
  private DateTime               m_login_date                     = new DateTime();
  private float                  m_time_until_save                = SAVE_INTERVAL;

  /// <summary>
  /// Each requester appears at most once, and the world counts as paused while the list holds any
  /// entry.
  /// </summary>
  private static List<MonoBehaviour> s_pause_requests        = new List<MonoBehaviour>();
  /// <summary>
  /// Play time accrues lazily: every read of PlayTimeSeconds adds the Time.time elapsed since the
  /// previous read or set.
  /// </summary>
  private static float               s_time_playtime_queried = 0.0f;
  private static float               s_play_time_seconds     = 0.0f;
  private static bool                s_double_click_grab     = false;
  private static bool                s_notifications_on      = false;

#region Public Properties

  public static Camera   Camera           { get; private set; }
  public static TimeSpan TimeSinceLastLogin    { get; private set; }
  public static bool     IsWorldSetup     { get; private set; }
  public static bool     IsLoginDateSet   { get; private set; }
  public static bool     IsSavingEnabled  { get; set; }

  public static float SaveSystemDataAppVersion {
    get {
      return SaveSystem.get_float(APP_VERSION_SAVE_KEY, 0.0f);
    }

    private set {
      SaveSystem.set_float(APP_VERSION_SAVE_KEY, value);
    }
  }

  public static int Session {
    get {
      return SaveSystem.get_int(SESSION_SAVE_KEY, 0);
    }

    private set {
      SaveSystem.set_int(SESSION_SAVE_KEY, value);
    }
  }

  /// <summary>
  /// Session starts at 0 in a fresh save and Start increments it, so 1 means the first launch for
  /// this save.
  /// </summary>
  public static bool IsFirstSession {
    get {
      return (Session == 1);
    }
  }

  public static float PlayTimeSeconds {
    get {
      // Example: 100 s stored and set at Time.time 5, then read at Time.time 65, gives 160 and
      // moves the mark to 65.
      s_play_time_seconds    += (Time.time - s_time_playtime_queried);
      s_time_playtime_queried = Time.time;

      return s_play_time_seconds;
    }

    private set {
      s_play_time_seconds     = value;
      s_time_playtime_queried = Time.time;
    }
  }

  public static bool NotificationsOn {
    get {
      return s_notifications_on;
    }

    set {
      s_notifications_on = value;

      // An exception from NotificationsManager is swallowed so that the stored flag and the save
      // request still take effect.
      try {
        NotificationsManager.Instance.NotificationsEnabled = s_notifications_on;
      }
      catch (Exception) {
      }

      MonoBehaviourSingleton<Main>.Instance.accelerate_save();
    }
  }

  public static bool DoubleClickGrab {
    get {
      return s_double_click_grab;
    }

    set {
      s_double_click_grab = value;

      MonoBehaviourSingleton<Main>.Instance.accelerate_save();
    }
  }

  public static DateTime LastConfirmedDate {
    get {
      // Adds whole seconds elapsed since the date arrived, e.g. a login date D acquired at
      // Time.time 10 and read at 75.6 gives D plus 65 seconds.
      return (MonoBehaviourSingleton<Main>.Instance.m_login_date.Add(
          new TimeSpan(0, 0, Mathf.FloorToInt(Time.time - MonoBehaviourSingleton<Main>.Instance.m_time_date_aqcuired)))
      );
    }
  }

  public static bool IsWorldPaused {
    get {
      // Stale requesters are pruned first, so a destroyed or disabled requester cannot keep the
      // world paused.
      validate_disable_input_requests();

      return (s_pause_requests.Count > 0);
    }
  }

#endregion

#region Events

  public static event System.Action on_login_event              = null;
  public static event System.Action on_date_changed_event       = null;
  public static event System.Action on_world_pause_event        = null;
  public static event System.Action on_world_unpause_event      = null;

  public static event System.Action<Machine> on_machine_setup_start_event   = null;
  public static event System.Action<Machine> on_machine_setup_complete_event = null;
#endregion

#region External Control Methods

  public static void pause_world(MonoBehaviour requester) {
    if (requester == null || s_pause_requests.Contains(requester)) {
      return;
    }

    s_pause_requests.Add(requester);

    // Only the step from zero to one requester raises the pause event; null and duplicate
    // requesters are ignored.
    if (s_pause_requests.Count == 1 && on_world_pause_event != null) {
      on_world_pause_event();
    }
  }

  public static void unpause_world(MonoBehaviour requester) {
    if (requester == null || !s_pause_requests.Contains(requester)) {
      return;
    }

    s_pause_requests.Remove(requester);

    // Only the step down to zero raises the unpause event.
    if (s_pause_requests.Count == 0 && on_world_unpause_event != null) {
      on_world_unpause_event();
    }
  }

  public static void validate_disable_input_requests() {
    if (s_pause_requests.Count == 0) {
      return;
    }

    // Null entries must go first because the second pass reads gameObject on each entry; Unity's
    // overloaded null comparison also matches destroyed components.
    s_pause_requests.RemoveAll(x => { return (x == null); });
    s_pause_requests.RemoveAll(x => { return (!x.gameObject.activeInHierarchy); });

    // Reached only when the list held entries before pruning.
    if (s_pause_requests.Count == 0 && on_world_unpause_event != null) {
      on_world_unpause_event();
    }
  }

  /// <summary>
  /// Calls to this method are kept only when DEBUG or UNITY_EDITOR is defined.
  /// </summary>
  [System.Diagnostics.ConditionalAttribute("DEBUG")]
  [System.Diagnostics.ConditionalAttribute("UNITY_EDITOR")]
  public void debug_save() {
    save();
  }

  public void setup_machine(Machine machine, bool force = false) {
    StartCoroutine(setup_machine_coroutine(machine, force));
  }

#endregion

#region External Control Coroutines

  private IEnumerator setup_machine_coroutine(Machine machine, bool force) {
    if (machine == null) {
      yield break;
    }

    // Locked machines are ignored, and re-selecting the current machine is skipped unless force is
    // set.
    if (!machine.Unlocked) {
      yield break;
    }

    if (!force && machine == MachineManager.CurrentMachine) {
      yield break;
    }

    // Setup Started

    Debug.Log("--- Machine Setup Start ---", this);

    // IsWorldSetup stays false and the camera stays off from here until just before the complete
    // event.
    IsWorldSetup       = false;
    Camera.enabled     = false;

    if (on_machine_setup_start_event != null) {
      on_machine_setup_start_event(machine);
    }

    // Start-event listeners get LOAD_MACHINE_DELAY (0.2 s) before the managers and the current
    // machine change.
    yield return new WaitForSeconds(LOAD_MACHINE_DELAY);

    // Manager setup runs only on the first machine setup; later switches reuse the managers.
    setup_world_managers();
    MachineManager.Instance.set_current_machine(machine.MachineType);

    // Switching machine in game, destroy old world objects & replace
    if (force) {
      WorldObjectFactory.Instance.load_world_objects(machine.MachineType);
    }

    Camera.enabled = true;
    IsWorldSetup   = true;

    if (on_machine_setup_complete_event != null) {
      on_machine_setup_complete_event(machine);
    }

    // Setup Complete! Yield one extra frame to make sure everything got loaded properly...
    GameHelper.wait_to_call(this, () => { Debug.Log("--- Machine Setup End ---", this); }, 0.0f);
  }

  private void setup_world_managers() {
    if (m_world_managers_setup) {
      return;
    }

    JoystickManager.Instance.on_world_setup();
    Rope.Instance.on_world_setup();
    ClawManager.Instance.on_world_setup();
    WorldObjectFactory.Instance.on_world_setup();

    m_world_managers_setup = true;
  }

#endregion

#region Managers

  private void setup_network_required_plugins() {
    // Runs once, and only while connected; on_connected_listener and on_date_set_listener call it
    // again later.
    if (m_network_required_plugins_setup || !NetworkStateManager.isConnected) {
      return;
    }

    if (!Application.isEditor) {
      try {
        // Skipped in the editor; the profile name depends on whether the runtime platform is
        // iPhone.
        AdSystem.request_profile(Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "GooglePlay");
      }
      catch (Exception) {
      }
    }

    // Adds a host GameObject for AmazonIAPManager only on Amazon builds when none exists yet.
    if (Platforms.IsAmazon && FindObjectOfType<AmazonIAPManager>() == null) {
      GameObject temp_go = new GameObject();
      temp_go.AddComponent<AmazonIAPManager>();
    }

    GCTapjoy.Instance.on_setup();
    GCVideoAds.Instance.on_setup();
    SocialManager.Instance.on_setup();
    GooglePlayGamesProxy.Instance.on_setup();

    try {
      DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
    }
    catch (Exception) {
    }

    // Set last, so if a setup call above throws, the flag stays false and a later trigger runs the
    // setup again.
    m_network_required_plugins_setup = true;
  }

  private void setup_listeners() {
    SaveSystem.on_load_game_state_finished_event                  += on_load_game_state_finished_listener;

    SessionManager.OnApplicationPauseEvent                        += on_application_pause_listener;
    SessionManager.OnApplicationQuitEvent                         += on_application_quit_listener;
    SessionManager.OnApplicationResumeEvent                       += on_application_resume_listener;

    GooglePlayGamesProxy.on_social_authenticated_event            += on_gpgp_social_authenticated_listener;

    LootBase.on_loot_acquired_event                               += on_loot_acquired_listener;
    Mission.on_mission_complete_event                             += on_mission_complete_listener;
    Player.on_level_increased_event                               += on_level_increased_listener;
    PlayerResource.on_resource_changed_event                      += on_resource_changed_listener;
    PrizeLine.on_prize_line_complete_event                        += on_prize_line_complete_listener;
    Boost.on_boost_activated_event                                += on_boost_activated_listener;

    NetworkStateManager.OnConnectedEvent                          += on_connected_listener;
    PopupBase.on_popup_show_event                                 += on_popup_show_listener;
  }

  private void on_advertiser_id_obtained_listener(string id) {
    if (Application.isEditor) {
      return;
    }

    AppsFlyer.initialize(id);
  }

  private void save() {
    // In the code shown, IsSavingEnabled becomes true only after a successful load of a save not
    // written by a newer app version, so defaults are not written over such a save.
    if (!IsSavingEnabled) {
      return;
    }

    SaveSystem.set_bool(DOUBLE_CLICK_GRAB_SAVE_KEY, DoubleClickGrab);
    SaveSystemDataAppVersion = AppInfo.Instance.Version;

    PlayerResourceManager.Instance.save();
    Player.Instance.save();
    LoginRewardManager.Instance.save();
    BoostManager.Instance.save();
    PowerManager.Instance.save();
    ClawInventory.Instance.save();
    ProductManager.Instance.save();
    MissionManager.Instance.save();
    SocialManager.Instance.save();
    AdManager.Instance.save();
    CapsuleManager.Instance.save();
    PrizeLineManager.Instance.save();
    PrizeManager.Instance.save();

    SoundManager.Instance.save();

    SaveSystem.set_date(LOGIN_SAVE_KEY, m_login_date);
    // The logout time stored is the current derived date, which load_global_managers and
    // on_date_set_listener read back as the previous session's end.
    SaveSystem.set_date(LOGOUT_SAVE_KEY, LastConfirmedDate);

    SaveSystem.set_bool(NOTIFICATIONS_SAVE_KEY, NotificationsOn);
    // Reading PlayTimeSeconds also folds the elapsed time into the running total.
    SaveSystem.set_float(PLAY_TIME_SECONDS_SAVE_KEY, PlayTimeSeconds);

    // World objects exist only after a machine setup, so they are saved only then.
    if (IsWorldSetup) {
      WorldObjectFactory.Instance.save();
    }

    SaveSystem.save_game_state("PrizeClaw2Save");

    // A full save restarts the 120 second countdown, cancelling any acceleration.
    m_time_until_save = SAVE_INTERVAL;
  }

  private void accelerate_save() {
    // Only ever shortens the wait, e.g. 75 s left becomes 30, while 12 s left stays 12.
    m_time_until_save = Mathf.Min(m_time_until_save, SAVE_INTERVAL_ACCELERATED);
  }

  private IEnumerator save_coroutine() {
    m_time_until_save = SAVE_INTERVAL;

    while (true) {
      yield return new WaitForSeconds(SAVE_POLL_RATE);

      // The countdown drops 2 s per poll, so a fresh 120 s interval saves after 60 polls;
      // WaitForSeconds uses scaled time, so the loop slows with timeScale.
      m_time_until_save -= SAVE_POLL_RATE;

      if (m_time_until_save <= 0.0f) {
        save();
      }
    }
  }

  private void on_network_connected_listener(bool is_connected) {
    if (!is_connected) {
      return;
    }

    // One-shot: it unsubscribes on the first connected signal, then retries the date query.
    NetworkStateManager.OnConnectedEvent -= on_network_connected_listener;

    setup_date();
  }

  private void on_application_resume_listener(bool is_new_session_on_return) {
    if (is_new_session_on_return) {
      // A new session clears the login flag and bumps the stored session count before the date is
      // queried again.
      IsLoginDateSet = false;

      ++Session;
    }

    setup_date();
  }

  private void on_application_pause_listener(bool is_new_session_on_return) {
    NetworkStateManager.stop_timer();

    save();
  }

  private void on_application_quit_listener() {
    // Stops the save loop and any machine setup coroutine before the final save.
    StopAllCoroutines();

    NetworkStateManager.stop_timer();

    save();
  }

  private void on_gpgp_social_authenticated_listener(bool success) {
    save();
  }

  private void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source) {
    // Zero changes and changes from grabs, missions, bins and level-up rewards do not trigger
    // saving here; other spending only shortens the countdown, while other gains save immediately.
    if (delta == 0 ||
        source == PlayerResourceSource.Grab             ||
        source == PlayerResourceSource.Mission          ||
        source == PlayerResourceSource.Bin              ||
        source == PlayerResourceSource.LevelUpReward    ) {
      return;
    }

    if (delta < 0) {
      accelerate_save();
    }
    else {
      save();
    }
  }

  private void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added) {
    accelerate_save();
  }

  private void on_level_increased_listener(int level) {
    accelerate_save();
  }

  private void on_mission_complete_listener(Mission mission, bool force_skipped) {
    accelerate_save();
  }

  private void on_loot_acquired_listener(LootEventData loot_event_data) {
    accelerate_save();
  }

  private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type) {
    accelerate_save();
  }

  private void on_popup_show_listener(PopupBase popup) {
    if (popup is PopupQuit) {
      save();
    }
  }

  private void setup_date() {
    if (!NetworkStateManager.isConnected) {
      // Removing before adding keeps a single subscription however often this runs while offline.
      NetworkStateManager.OnConnectedEvent -= on_network_connected_listener;
      NetworkStateManager.OnConnectedEvent += on_network_connected_listener;

      // While offline, the time since last login reads as zero until a date arrives.
      TimeSinceLastLogin = new TimeSpan();
      return;
    }

    NetworkStateManager.on_date_set_event -= on_date_set_listener;
    NetworkStateManager.on_date_set_event += on_date_set_listener;
    NetworkStateManager.query_network_date();
  }

  private void setup_global_managers() {
    // Cached from Camera.main; setup_machine_coroutine toggles it, so the scene needs a main
    // camera by then.
    Camera = Camera.main;

    Statistics.on_setup();

    GameMetrics.Instance.on_setup();
    AdManager.Instance.on_setup();
    BonusManager.Instance.on_setup();
    BoostManager.Instance.on_setup();
    PrizeLineManager.Instance.on_setup();
    PrizeManager.Instance.on_setup();
    PlayerResourceManager.Instance.on_setup();
    Player.Instance.on_setup();
    LoginRewardManager.Instance.on_setup();
    MissionManager.Instance.on_setup();
    SoundManager.Instance.on_setup();
    ProductManager.Instance.on_setup();
    // A frame later, so the sale it finds reaches the listeners that subscribe in their Start.
    GameHelper.wait_to_call(this, SaleManager.Instance.setup, 0.0f);
    CapsuleManager.Instance.on_setup();
    LevelRewardManager.Instance.on_setup();
    PowerManager.Instance.on_setup();
    UIPrefabReferences.Instance.on_setup();
  }

  private void load_global_managers() {
    // Setting through the properties also calls accelerate_save; notifications default to on when
    // the key is absent.
    DoubleClickGrab = SaveSystem.get_bool(DOUBLE_CLICK_GRAB_SAVE_KEY, false);
    NotificationsOn = SaveSystem.get_bool(NOTIFICATIONS_SAVE_KEY, true);
    PlayTimeSeconds = SaveSystem.get_float(PLAY_TIME_SECONDS_SAVE_KEY, 0.0f);

    // m_login_date starts from the last logout time, so LastConfirmedDate counts from it until
    // on_date_set_listener replaces it.
    m_login_date                = SaveSystem.get_date(LOGOUT_SAVE_KEY, new DateTime());

    SocialManager.Instance.load();
    PrizeLineManager.Instance.load();
    PrizeManager.Instance.load();
    PlayerResourceManager.Instance.load();
    Player.Instance.load();
    LoginRewardManager.Instance.load();
    ClawInventory.Instance.load();
    MissionManager.Instance.load();
    SoundManager.Instance.load();
    BoostManager.Instance.load();
    PowerManager.Instance.load();
    ProductManager.Instance.load();
    CapsuleManager.Instance.load();
    AdManager.Instance.load();
  }

  private void on_date_set_listener(DateTime date) {
    // One-shot per query; setup_date subscribes again before each query.
    NetworkStateManager.on_date_set_event -= on_date_set_listener;

    setup_network_required_plugins();

    // Google play authentication can change our 'cloud save game data date'.
    // if this event fires after the date query, but the game save data was pulled before that,
    // we need to restart the date logic until the save data we synced up is set up...
    if (GooglePlayGamesProxy.Instance.IsPendingInitialLoad) {
      // Returns without setting IsLoginDateSet or raising on_login_event; the whole query repeats
      // after one second.
      GameHelper.wait_to_call(this, setup_date, 1.0f);
      return;
    }

    m_login_date                = date;
    m_time_date_aqcuired        = Time.time;
    // The gap to the stored logout time; when no logout is stored, the default is the new date
    // itself, giving zero.
    TimeSinceLastLogin          = m_login_date.Subtract(SaveSystem.get_date(LOGOUT_SAVE_KEY, date));
    IsLoginDateSet              = true;

    IAPHelper.process_sales();

    // The check-in comparison runs a frame later.
    GameHelper.wait_to_call(this, check_for_new_date, 0.0f);

    if (on_login_event != null) {
      on_login_event();
    }
  }

  private void check_for_new_date() {
    // Both sides are check-in dates, so the event fires once per distinct check-in date, and the
    // new date is stored before listeners run.
    DateTime current_date   = GameHelper.convert_to_check_in_date(LastConfirmedDate);
    DateTime last_saved_day = SaveSystem.get_date(LAST_CHECK_IN_DATE_SAVE_KEY, new DateTime());

    if (current_date == last_saved_day) {
      return;
    }

    SaveSystem.set_date(LAST_CHECK_IN_DATE_SAVE_KEY, current_date);

    if (on_date_changed_event != null) {
      on_date_changed_event();
    }
  }

  private void on_connected_listener(bool connected) {
    if (!connected) {
      return;
    }

    setup_network_required_plugins();
  }

  private void on_load_game_state_finished_listener(bool success) {
    if (!success) {
      return;
    }

    // The save file was written by a newer version of the app, so it is not loaded...
    if (SaveSystemDataAppVersion > AppInfo.Instance.Version) {
      return;
    }

    // Reads the freshly loaded state into the managers, and only then enables saving.
    load_global_managers();
    IsSavingEnabled = true;
  }

#endregion

#region Unity Events

  private void Start() {
    if (!Application.isEditor) {
      // The frame rate is capped at 30 outside the editor.
      Application.targetFrameRate = 30;
    }

    // The session count rises before any setup below reads IsFirstSession.
    ++Session;

    setup_date();
    // Managers are set up before load_global_managers reads saved values into them, and listeners
    // are attached after both.
    setup_global_managers();
    setup_network_required_plugins();
    load_global_managers();
    DLCHelper.initialize();
    setup_listeners();

    // Starts the periodic save loop with a fresh 120 second countdown.
    StartCoroutine(save_coroutine());

    GameHelper.wait_to_call(this, () => { Debug.Log("--- Game Initialized ---", this); }, 0.0f);
  }

  private void Awake() {
    // Registering in Awake lets the static setters reach Instance.accelerate_save from Start
    // onward.
    MonoBehaviourSingleton<Main>.Instance = this;
  }

#endregion
}
