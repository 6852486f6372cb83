/// <summary>
/// Tutorial step adding nothing to TutorialBase; its class name keys its saved completion.
/// </summary>
public class TutorialScreenPrizeLines01 : TutorialBase {
}
