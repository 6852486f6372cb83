using UnityEngine;

public class PopupTimed : PopupBase {
  [SerializeField] protected ParticleSystem[] m_particle_systems = new ParticleSystem[0];
}
