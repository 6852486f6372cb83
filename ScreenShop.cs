public class ScreenShop : ScreenBase {
  public ShopDisplay CurrentDisplay { get; private set; }

  /// <summary>
  /// CurrentDisplay is set first, so code run by show() sees the new page.
  /// </summary>
  public void show(ShopDisplay display) {
    CurrentDisplay = display;
    show();
  }
}
