using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The grab: the claw opens at the bin, the rope carries it to the target and lowers it, it closes on
/// what its grip detector holds, rises, returns to the bin and releases what it carries there.
/// </summary>
public static class ClawLogic {
  public static event Action<List<WorldObject>> on_grip_event;
  public static event Action<WorldObject> on_grip_failed_event;
  public static event Action<ClawState> on_claw_state_change_event;

  /// <summary>
  /// Pays the current machine's grab price; refused while the claw is busy, before a machine is set
  /// up, or when the player cannot pay (the resource manager reports the refused spend).
  /// </summary>
  public static bool grab() {
    Claw claw = ClawManager.Current;
    if (claw == null || claw.State != ClawState.Idle || !Main.IsWorldSetup || Main.IsWorldPaused || MachineManager.CurrentMachine == null) {
      return false;
    }

    if (!PlayerResourceManager.Instance.spend(MachineManager.CurrentMachine.GrabAttemptCost, PlayerResourceSource.Grab)) {
      return false;
    }

    claw.StartCoroutine(grab_coroutine(claw));
    return true;
  }

  public static void on_object_lost(Claw claw, WorldObject world_object) {
    if (claw.State < ClawState.Raising || claw.State > ClawState.ObjectLostOnReturn || !claw.GrippedObjects.Remove(world_object)) {
      return;
    }

    claw.let_go(world_object);
    set_state(claw, ClawState.ObjectLostOnReturn);
  }

  private static IEnumerator grab_coroutine(Claw claw) {
    Rope rope = Rope.Instance;
    Vector3 target = JoystickManager.Instance.TargetPosition;

    set_state(claw, ClawState.Opening);
    yield return wait(claw.OpenDuration);
    yield return rope.move(claw.transform, target, RopeState.MovingToTarget);

    set_state(claw, ClawState.Lowering);
    yield return rope.move(claw.transform, target - Vector3.up * rope.DropDistance, RopeState.Lowering);

    set_state(claw, ClawState.Closing);
    yield return wait(claw.CloseDuration);
    grip(claw);

    set_state(claw, ClawState.Raising);
    yield return rope.move(claw.transform, target, RopeState.Raising);

    set_state(claw, ClawState.WaitingForReturn);
    yield return rope.move(claw.transform, rope.transform.position, RopeState.ReturningToBin);
    rope.State = RopeState.WaitingAtBin;

    set_state(claw, ClawState.Releasing);
    release(claw);
    yield return wait(claw.OpenDuration);

    set_state(claw, ClawState.Idle);
  }

  private static void grip(Claw claw) {
    claw.GrippedObjects.Clear();
    claw.GrippedObjects.AddRange(claw.GripDetector.Collisions.FindAll(x => x != null));

    if (claw.GrippedObjects.Count == 0) {
      if (on_grip_failed_event != null) {
        on_grip_failed_event(null);
      }
    }
    else {
      foreach (WorldObject world_object in claw.GrippedObjects) {
        world_object.AcquisitionType = AcquisitionType.ClawGrab;
        claw.carry(world_object);
      }

      if (on_grip_event != null) {
        on_grip_event(new List<WorldObject>(claw.GrippedObjects));
      }
    }

    ClawManager.Instance.proc_claw_bonuses();
  }

  /// <summary>
  /// What the claw and its magnet carry falls into the acquisition bin.
  /// </summary>
  private static void release(Claw claw) {
    List<WorldObject> carried = new List<WorldObject>(claw.GrippedObjects);
    carried.AddRange(claw.EffectMagnet.PulledObjects);
    claw.GrippedObjects.Clear();
    claw.EffectMagnet.stop_effect();

    WorldObjectAcquisitionBin bin = UnityEngine.Object.FindObjectOfType<WorldObjectAcquisitionBin>();
    foreach (WorldObject world_object in carried) {
      if (world_object == null) {
        continue;
      }
      claw.let_go(world_object);
      if (bin != null) {
        world_object.Position = bin.transform.position;
        bin.SendMessage("OnTriggerEnter", world_object.Collider);
      }
    }
  }

  private static void set_state(Claw claw, ClawState state) {
    claw.State = state;

    if (on_claw_state_change_event != null) {
      on_claw_state_change_event(state);
    }
  }

  private static IEnumerator wait(float seconds) {
    for (float time = 0.0f; time < seconds; ) {
      if (!Main.IsWorldPaused) {
        time += Time.deltaTime;
      }
      yield return null;
    }
  }
}
