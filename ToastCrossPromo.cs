/*
 * A toast that shows the downloaded cross-promo image. Its button stays disabled until the show
 * tweens finish; then it sets the configured display time and starts the base wait coroutine,
 * whose on_wait step here holds while any screen or popup is active. A click raises the request
 * event and dismisses after a one-second delay. A dismissal without a click counts one impression,
 * and static events report the show, the request and the dismissal.
 */
using System;
using System.Collections;
using UnityEngine;

public class ToastCrossPromo : ToastBase
{
	public static event Action<string> on_cross_promo_toast_shown_event;
	public static event Action on_cross_promo_toast_dismissed_event;
	public static event Action on_cross_promo_requested_event;

	private const float ARBITRARY_DISMISS_DELAY = 1.0f;

	[SerializeField] private UIButton m_button;
	[SerializeField] private UITexture m_toast_image;

	private bool m_on_toaster_clicked = false;

	public void show()
	{
		// Set Texture
		Texture texture;
		CrossPromo.DownloadedTextures.TryGetValue("toaster", out texture);
		m_toast_image.mainTexture = texture;

		m_toast_image.MakePixelPerfect();
		play_tweens();
		// Reset on each show, so a click during an earlier showing does not suppress this
		// showing's impression.
		m_on_toaster_clicked = false;

		if (on_cross_promo_toast_shown_event != null)
			on_cross_promo_toast_shown_event(CrossPromo.CampaignName);
	}

	public override void on_click()
	{
		if (on_cross_promo_requested_event != null)
			on_cross_promo_requested_event();

		m_on_toaster_clicked = true;
		GameHelper.wait_to_call(this, dismiss, ARBITRARY_DISMISS_DELAY);
	}

	public override void dismiss()
	{
		base.dismiss();
		m_button.isEnabled = false;

		if (!m_on_toaster_clicked)
			CrossPromo.increase_campaign_impression_count(1);

		if (on_cross_promo_toast_dismissed_event != null)
			on_cross_promo_toast_dismissed_event();
	}

	protected override void on_show_tweens_finished()
	{
		m_button.isEnabled = true;
		m_remaining_wait = ABVariables.CROSS_PROMO_TOAST_DISPLAY_DURATION.Value;
		StartCoroutine(waiting_coroutine());
	}

	protected override IEnumerator on_wait()
	{
		// Polls once per fixed update until no screen and no popup is active.
		while (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active())
			yield return new WaitForFixedUpdate();
	}

	protected override void Awake()
	{
		base.Awake();
		m_button.isEnabled = false;
	}
}
