public class PopupVideoNotReady : PopupBase {
}
