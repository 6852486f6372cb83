/// <summary>
/// Names thirteen placements; with no explicit values, Debug is zero and OnQuit twelve.
/// </summary>
public enum InterstitialPlacement
{
	Debug,
	GameStart,
	Idle,
	MachineChanged,
	PrizeLineComplete,
	MachineComplete,
	ScreenMachineEnter,
	ScreenPrizeLines,
	ScreenClaws,
	ScreenMachineExit,
	ScreenShop,
	NotEnoughCoins,
	OnQuit,
}
