/*
 * Holds a serialized loot-objective generator on a game object and exposes it as its Generator.
 */
using UnityEngine;

public class ObjectiveAcquireLootGeneratorComponent : ObjectiveGeneratorBaseComponent {
  [SerializeField] private ObjectiveAcquireLootGenerator m_generator = new ObjectiveAcquireLootGenerator();

  public override ObjectiveGeneratorBase Generator {
    get { return m_generator; }
  }
}
