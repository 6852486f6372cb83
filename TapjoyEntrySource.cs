/// <summary>
/// Names where a Tapjoy visit began; Invalid is the zero default.
/// </summary>
public enum TapjoyEntrySource
{
	Invalid,
	MachineScreen,
	MainHUD,
	ResourceInfoDialog,
	TapjoySalePopup,
	OutOfResource,
	ResourceOfferPopup,
}
