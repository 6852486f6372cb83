/// <summary>
/// Tutorial step adding nothing to TutorialBase; its class name keys its saved completion.
/// </summary>
public class TutorialHUDBottomGrab01 : TutorialBase {
}
