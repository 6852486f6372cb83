/*
 * Builds one mission from the single objective generator and single reward generator it inherits.
 * It reports itself active only while no mission from it has been completed, every
 * GameConditionBase beside it evaluates true, and its objective generator is active. on_setup must
 * run before IsGeneratorActive or generate_mission is used, because it collects the
 * GameConditionBase and MissionGenerationActionBase components on the same GameObject that both
 * rely on.
 */
using UnityEngine;

// LinearMissionGenerator can only have one output objective and one output reward.
public class LinearMissionGenerator : MissionGenerator {
  [SerializeField] private int m_priority;
  [SerializeField] private int m_mission_assistance_grab_threshold;
  [SerializeField] private int m_mission_assistance_spawn_max;

  private GameConditionBase[]           m_game_conditions            = null;
  private MissionGenerationActionBase[] m_mission_generation_actions = null;

  public override bool IsGeneratorActive {
    get {
      // Once NumMissionsCompleted is above zero this generator never reports active again.
      if (NumMissionsCompleted > 0) {
        return false;
      }

      for (int i = 0; i < m_game_conditions.Length; ++i) {
        if (!m_game_conditions[i].evaluate()) {
          return false;
        }
      }

      return ObjectiveGenerators[0].IsGeneratorActive;
    }
  }

  public int Priority {
    get {
      return m_priority;
    }
  }

  public Mission generate_mission() {
    // Any other generator count yields null, and the generation actions below are then not
    // activated.
    if (ObjectiveGenerators.Count != 1 || RewardGenerators.Count != 1) {
      return null;
    }

    // We're generating a new mission, so invoke the generation action listeners...
    for (int i = 0; i < m_mission_generation_actions.Length; ++i) {
      m_mission_generation_actions[i].activate();
    }

    ObjectiveBase        objective            = ObjectiveGenerators[0].generate();
    RewardBase           reward               = RewardGenerators[0].generate(1.0f);
    // Negative inspector values are clamped to zero, e.g. a spawn max of -3 becomes 0.
    MissionAssistance    mission_assistance   = new MissionAssistance(
        new MissionAssistanceData() {
          GrabThreshold = Mathf.Max(m_mission_assistance_grab_threshold, 0),
          SpawnMax      = Mathf.Max(m_mission_assistance_spawn_max, 0)
        }
    );

    return new Mission(objective, reward, UniqueGeneratorID, mission_assistance);
  }

  public override void on_setup() {
    base.on_setup();

    m_game_conditions            = GetComponents<GameConditionBase>();
    m_mission_generation_actions = GetComponents<MissionGenerationActionBase>();
  }
}
