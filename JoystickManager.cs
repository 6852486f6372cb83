using UnityEngine;

/// <summary>
/// The player's controls: the joystick drags the target the claw will go to, within the machine's
/// bounds, and the grab button starts a grab.
/// </summary>
public class JoystickManager : MonoBehaviourSingleton<JoystickManager> {
  [SerializeField]
  private Vector3 m_start_position;
  [SerializeField]
  private Vector3 m_min_position;
  [SerializeField]
  private Vector3 m_max_position;
  [SerializeField]
  private float m_drag_sensitivity;

  public Vector3 TargetPosition { get; private set; }

  public void on_world_setup() {
    TargetPosition = m_start_position;
  }

  public void OnDrag(Vector2 delta) {
    InputHandler.handle_input(new InputEventData());

    Vector3 position = TargetPosition + new Vector3(delta.x, 0.0f, delta.y) * m_drag_sensitivity;
    TargetPosition = new Vector3(Mathf.Clamp(position.x, m_min_position.x, m_max_position.x),
                                 position.y,
                                 Mathf.Clamp(position.z, m_min_position.z, m_max_position.z));
  }

  public void on_grab_click() {
    InputHandler.handle_input(new InputEventData());

    ClawLogic.grab();
  }
}
