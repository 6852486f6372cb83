/*
 * Popup for a cross-promotion campaign. It is shown through a static Pending flag, but only once
 * the promotion is ready and no popup or tutorial is active. It displays the downloaded image for
 * its key, redirects to the target on request, and counts an impression when dismissed.
 */
using UnityEngine;

public class PopupXPromo : PopupBase
{
	[SerializeField] private UITexture m_display_image;

	public PopupXPromo()
	{

	}

	public static bool Pending { get; set; }

	public static bool show_if_pending()
	{
		if (!Pending || !CrossPromo.IsCrossPromotionReady || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupXPromo>().show();
		// Cleared only on a successful show, so a blocked call keeps the popup pending.
		Pending = false;

		return true;
	}

	public void on_request_click()
	{
		CrossPromo.redirect_to_target_url("poptart");
		dismiss();
	}

	public void on_decline_click()
	{
		dismiss();
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		Texture texture;
		// If the key is absent, texture is null and the image shows no texture.
		CrossPromo.DownloadedTextures.TryGetValue("poptart", out texture);
		m_display_image.mainTexture = texture;
		m_display_image.MakePixelPerfect();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		CrossPromo.increase_campaign_impression_count(1);
	}

	public override bool navigate_backwards()
	{
		if (base.navigate_backwards())
		{
			on_decline_click();
			return true;
		}

		return false;
	}
}
