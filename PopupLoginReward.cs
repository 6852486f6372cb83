/// <summary>
/// Shows once per pending flag, which is cleared only after the popup appears.
/// </summary>
public class PopupLoginReward : PopupBase {
  public static bool Pending { get; set; }

  public static bool show_if_pending() {
    if (!show_when_free<PopupLoginReward>(Pending)) {
      return false;
    }
    Pending = false;
    return true;
  }
}
