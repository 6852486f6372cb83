using UnityEngine;

// Dismisses itself once its display time has run out.
public class PopupTimed : PopupBase {
  [SerializeField] protected ParticleSystem[] m_particle_systems = new ParticleSystem[0];
  [SerializeField] private float m_display_duration = 3f;

  protected override void on_show_start() {
    base.on_show_start();
    GameHelper.wait_to_call(this, dismiss, m_display_duration);
  }
}
