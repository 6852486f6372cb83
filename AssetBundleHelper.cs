/// <summary>
/// Maps a PC2AssetBundle value to its bundle id string: StarryNileAssetBundle gets its id, and any
/// other value gets an empty string.
/// </summary>
public static class AssetBundleHelper
{
	private const string ASSET_BUNDLE_ID_STARRY_NILE = "machine_starry_nile";

	public static string get_asset_bundle_id(PC2AssetBundle bundle_type)
	{
		switch (bundle_type)
		{
			case PC2AssetBundle.StarryNileAssetBundle:
				return ASSET_BUNDLE_ID_STARRY_NILE;
			default:
				break;
		}
		return string.Empty;
	}
}
