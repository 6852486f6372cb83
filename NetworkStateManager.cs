/*
 * Static network helpers that run on a hidden host object made to run coroutines. The host is
 * created lazily, by the first OnConnectedEvent subscriber or the first date query, and then
 * starts a loop that polls the device's connection each frame. Date queries wait one frame, then
 * ask NetworkTime and pass its answer on through on_date_set_event; stop_timer invalidates queries
 * still waiting by bumping an id.
 */
using System;
using System.Collections;
using UnityEngine;

public static class NetworkStateManager {
  private static Action<bool> s_connected_event;
  private static CoroutineHost s_host;
  /// <summary>
  /// Each pending query captures this value; a mismatch after the wait means stop_timer ran in
  /// between.
  /// </summary>
  private static int s_query_id;

  public static bool isConnected {
    get { return DeviceUtilities.current_network_type != DeviceUtilities.NetworkType.DISCONNECTED; }
  }

  // Subscribing starts the per-frame watch that raises the event when the connection changes.
  public static event Action<bool> OnConnectedEvent {
    add {
      ensure_host();
      s_connected_event += value;
    }
    remove {
      s_connected_event -= value;
    }
  }

  public static event Action<DateTime> on_date_set_event;

  // The date arrives on the next frame, as a network answer would.
  public static void query_network_date() {
    ensure_host();
    s_host.StartCoroutine(query_network_date_coroutine(s_query_id));
  }

  // Drops the date queries still waiting for their answer.
  public static void stop_timer() {
    ++s_query_id;
  }

  private static void ensure_host() {
    if (s_host != null) {
      return;
    }
    // Later calls see the host and return early, so only one host and one watch loop are started.
    s_host = new GameObject("NetworkStateManager").AddComponent<CoroutineHost>();
    s_host.StartCoroutine(watch_connection_coroutine());
  }

  private static IEnumerator query_network_date_coroutine(int query_id) {
    yield return null;

    if (query_id != s_query_id) {
      yield break;
    }

    // Removing before adding keeps repeated queries from subscribing the listener twice, so each
    // answer is raised once.
    NetworkTime.on_date_query_success_event -= on_date_query_success_listener;
    NetworkTime.on_date_query_success_event += on_date_query_success_listener;
    NetworkTime.query_date();
  }

  private static IEnumerator watch_connection_coroutine() {
    // Starts from the state when the host is created, so only later changes raise the event, not
    // the initial state.
    bool was_connected = isConnected;
    while (true) {
      yield return null;

      if (isConnected != was_connected) {
        was_connected = isConnected;
        if (s_connected_event != null) {
          s_connected_event(was_connected);
        }
      }
    }
  }

  private static void on_date_query_success_listener(DateTime date) {
    if (on_date_set_event != null) {
      on_date_set_event(date);
    }
  }
}
