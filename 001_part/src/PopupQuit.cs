public class PopupQuit : PopupBase {
}
