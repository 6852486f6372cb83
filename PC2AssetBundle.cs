/// <summary>
/// Asset bundles; Invalid (-1) is the default a Machine starts with.
/// </summary>
public enum PC2AssetBundle {
  Invalid = -1,
  StarryNileAssetBundle
}
