/// <summary>
/// Two destinations a web redirect can name, valued 0 and 1 by order.
/// </summary>
public enum WebRedirectDestination {
  Tapjoy,
  VideoProvider
}
