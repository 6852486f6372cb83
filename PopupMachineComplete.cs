/*
 * Shows the machine-complete popup once the Pending flag is set and no screen, popup or tutorial
 * is active. When it shows, it plays a sound, particles and child tweens with input disabled. On
 * dismissal it queues share options for the current machine.
 */
using UnityEngine;

public class PopupMachineComplete : PopupTimed
{
	// Property: Public
	public static bool Pending { get; set; }
	
	// Method: Public
	public static bool show_if_pending()
	{
		if (!Pending ||
			MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() ||
			MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			// A blocked attempt leaves Pending set, so a later pending pass can retry.
			return false;
		}
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupMachineComplete>().show();
		Pending = false;
		return true;
	}
	
	// Method: Protected
	protected override void on_show_start()
	{
		base.on_show_start();
		disable_input(this);
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.JackpotWin, 0f);
		foreach (ParticleSystem particle_system in m_particle_systems)
		{
			particle_system.Play();
		}
		UIHelper.play_tweens(GetComponentsInChildren<UITweener>(true), true);
	}
	
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		// The share popup reads these options in a later show_pending_popups pass, which
		// PopupManager runs after each popup dismissal.
		PopupFacebookShare.PendingOptions = new PopupFacebookShare.Options { machine_complete = MachineManager.CurrentMachine };
	}
}
