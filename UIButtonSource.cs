/// <summary>
/// Names three button sources, with Invalid as the zero default.
/// </summary>
public enum UIButtonSource
{
	Invalid,
	BottomHUDFreePremium,
	TopHUDFreePremium,
	OutOfGemsFreePremium,
}
