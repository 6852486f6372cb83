/*
 * Pairs an asset name with a bundle type in a Unity-serializable record whose values are set only
 * by the constructor or by serialization, and reports whether both are usable.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleResourceMetadata
{
	[SerializeField]
	private string m_asset_name;

	[SerializeField]
	private PC2AssetBundle m_bundle_type;

	public AssetBundleResourceMetadata(string asset_name, PC2AssetBundle bundle_type)
	{
		this.AssetName = asset_name;
		this.BundleType = bundle_type;
	}

	public string AssetName
	{
		get { return this.m_asset_name; }
		private set { this.m_asset_name = value; }
	}

	public PC2AssetBundle BundleType
	{
		get { return this.m_bundle_type; }
		private set { this.m_bundle_type = value; }
	}

	public bool IsValid
	{
		// False for a null or empty name, or for a bundle type of Invalid.
		get { return (!string.IsNullOrEmpty(this.AssetName) && this.BundleType != PC2AssetBundle.Invalid); }
	}
}
