/*
 * Hosts a resource reward generator in the scene; a mission switches its generated rewards to the
 * Mission source.
 */
using UnityEngine;

public class RewardResourceGeneratorComponent : RewardGeneratorBaseComponent, IMissionSource {
  [SerializeField] private RewardResourceGenerator m_generator = new RewardResourceGenerator();

  public override RewardGeneratorBase Generator {
    get { return m_generator; }
  }

  public void apply_mission_source_type() {
    m_generator.Source = PlayerResourceSource.Mission;
  }
}
