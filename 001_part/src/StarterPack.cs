using System;

public class StarterPack {
  public static event Action on_starter_pack_initialized_event;

  private static StarterPack s_instance;

  public static StarterPack Instance {
    get {
      if (s_instance == null) {
        s_instance = new StarterPack();
      }
      return s_instance;
    }
  }

  public bool is_active() { // GAP
    return false;
  }
}
