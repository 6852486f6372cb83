// Asks before leaving the game; leaving goes through the quit interstitial.
public class PopupQuit : PopupBase {
  public void on_confirm_click() {
    dismiss();
    MonoBehaviourSingleton<AdManager>.Instance.show_interstitial_and_quit();
  }
}
