/// <summary>
/// Message popup with only the base show, dismiss and back behaviour.
/// </summary>
public class PopupVideoNotReady : PopupBase {
}
