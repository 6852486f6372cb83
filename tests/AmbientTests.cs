/*
 * Checks ambient animation and effect components by stepping simulated time frame by frame: the
 * butterfly's wait-then-path loop, a temporary rigidbody drag, a constant spin tween, sprite
 * swapping by type, and a material colour flicker. Scenes come from GameRun.start or from JSON
 * passed to SceneLoader.load_text, whose field names are the components' private fields. Private
 * state the components do not expose is read by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AmbientTests
{
  [Fact]
  public void anim_base_waits_plays_one_path_and_starts_again()
  {
    GameRun.start(0f);
    Transform butterfly = GameObject.Find("MachineAmbience/Medieval/Butterfly").transform;
    Vector3 start = butterfly.position;
    Vector3 end = GameObject.Find("MachineAmbience/Medieval/Path/P3").transform.position;
    List<float> arrivals = new List<float>();
    float first_move = -1f;
    // Records the first frame the butterfly leaves its start. at_end holds the previous frame's
    // state, so an arrival at P3 counts once however many frames the butterfly stays there.
    for (bool at_end = false; Time.time < 25f; Host.step()) {
      if (first_move < 0f && butterfly.position != start) {
        first_move = Time.time;
      }
      if (butterfly.position == end && !at_end) {
        arrivals.Add(Time.time);
      }
      at_end = butterfly.position == end;
    }
    // The delay lies between 2 and 8 s, the path takes 4 s; the second cycle ends by 24 s.
    Assert.InRange(first_move, 2f, 8.1f);
    Assert.True(arrivals.Count >= 2);
    Assert.InRange(arrivals[0] - first_move, 3.9f, 4.1f);
    // Between arrivals come a delay of 2 to 8 s and the 4 s path, so 6 to 12 s, with 0.1 s of
    // slack at each end.
    Assert.InRange(arrivals[1] - arrivals[0], 6f - 0.1f, 12.1f);
    // GetComponentsInChildren includes the butterfly's own transform, so the filter leaves exactly
    // one descendant.
    Assert.Single(butterfly.GetComponentsInChildren<Transform>(), t => t != butterfly);
  }

  [Fact]
  public void drag_holds_for_its_time_then_is_restored_and_the_effect_removed()
  {
    GameRun.start(0f);
    GameObject go = new GameObject("Ball");
    Rigidbody body = go.AddComponent<Rigidbody>();
    body.drag = 0.5f;
    TemporaryDragEffect effect = go.AddComponent<TemporaryDragEffect>();
    effect.play(new TemporaryDragEffect.Options { Drag = 4f, DragDuration = 1f });
    // At 0.9 s the drag is still 4. By 1.1 s it is back to 0.5 and the effect component is gone.
    Host.run(0.9f);
    Assert.Equal(4f, body.drag);
    Host.run(0.2f);
    Assert.Equal(0.5f, body.drag);
    Assert.Null(go.GetComponent<TemporaryDragEffect>());
  }

  [Fact]
  public void spin_turns_a_full_turn_per_duration_and_not_on_finish()
  {
    GameRun.start(0.1f);
    TweenSpin spin = GameObject.Find("MachineAmbience/Spinner").GetComponent<TweenSpin>();
    // Clockwise, duration 2: -360 * (1/30) / 2 every frame, all through each cycle.
    for (int i = 0; i < 90; i++) {
      float z = spin.transform.eulerAngles.z;
      Host.step();
      // Adding 540, taking the remainder by 360 and subtracting 180 wraps the change into [-180,
      // 180). For example, z going from 3 to 357 gives 354 + 540 = 894, 894 % 360 = 174, 174 - 180
      // = -6.
      Assert.Equal(-6f, (spin.transform.eulerAngles.z - z + 540f) % 360f - 180f, 2);
    }
    spin.enabled = false;
    spin.duration = 0f;       // counts as one second
    spin.transform.rotation = Quaternion.identity;
    spin.Sample(0.5f, false);
    // eulerAngles.z lies in [0, 360), so subtracting 360 exposes the negative angle.
    Assert.Equal(-12f, spin.transform.eulerAngles.z - 360f, 3);
    // Sampling with the second argument true leaves the rotation where the previous sample put it.
    spin.Sample(1f, true);
    Assert.Equal(-12f, spin.transform.eulerAngles.z - 360f, 3);
  }

  [Fact]
  public void swap_sets_the_sprites_of_its_type_and_the_later_entry_wins()
  {
    GameRun.start(0f);
    SceneLoader.load_text(@"{ ""objects"": [ { ""name"": ""SwapTest"", ""components"": [ { ""type"": ""SpriteSwapper"", ""fields"": { ""m_swaps"": [
      { ""m_type"": 0, ""m_sprite_renderers"": [""@SwapTest/A"", ""@SwapTest/B""], ""m_replacements"": [""First""] },
      { ""m_type"": 0, ""m_sprite_renderers"": [""@SwapTest/A"", ""@SwapTest/B""], ""m_replacements"": [""Second""] } ] } } ],
      ""children"": [ { ""name"": ""A"", ""components"": [ { ""type"": ""SpriteRenderer"" } ] }, { ""name"": ""B"", ""components"": [ { ""type"": ""SpriteRenderer"" } ] } ] } ] }");
    SpriteSwapper swapper = GameObject.Find("SwapTest").GetComponent<SpriteSwapper>();
    SpriteRenderer a = GameObject.Find("SwapTest/A").GetComponent<SpriteRenderer>();
    SpriteRenderer b = GameObject.Find("SwapTest/B").GetComponent<SpriteRenderer>();
    // No entry has type 1, so the renderers keep their null sprites.
    swapper.perform_swap((SpriteSwapType)1);
    Assert.Null(a.sprite);
    swapper.perform_swap((SpriteSwapType)0);
    // Both type 0 entries are applied in list order, so the later one's sprite is left on A.
    Assert.Equal("Second", a.sprite.name);
    Assert.Null(b.sprite);   // only as many renderers as replacements
  }

  [Fact]
  public void flicker_drifts_each_channel_with_a_delta_above_and_below_its_base_and_rests_while_disabled()
  {
    GameRun.start(0f);
    // The base is the material's starting white; blue has no delta, so it always sits at its target.
    SceneLoader.load_text(@"{ ""objects"": [ { ""name"": ""FlickerTest"", ""components"": [ { ""type"": ""MeshEffectFlicker"", ""fields"": {
      ""m_material"": ""TestGlow"", ""m_base_color"": [1.0, 1.0, 1.0], ""m_delta_r"": 0.2, ""m_delta_g"": 0.2, ""m_delta_b"": 0.0, ""m_dt_min"": 0.1, ""m_dt_max"": 0.4 } } ] } ] }");
    MeshEffectFlicker flicker = GameObject.Find("FlickerTest").GetComponent<MeshEffectFlicker>();
    // m_material is private, so it is read by reflection. Its colour is what the flicker changes.
    Material material = (Material)typeof(MeshEffectFlicker).GetField("m_material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(flicker);
    float min_r = 1f, max_r = 1f;
    // 300 frames are 10 s at 1/30 s per frame.
    for (int i = 0; i < 300; i++) {
      Host.step();
      min_r = Mathf.Min(min_r, material.color.r);
      max_r = Mathf.Max(max_r, material.color.r);
    }
    // A red delta of 0.2 around a base of 1.0 should carry red beyond 0.05 on each side. The
    // message prints both extremes on failure.
    Assert.True(min_r < 0.95f && max_r > 1.05f, min_r + " " + max_r);

    flicker.enabled = false;
    Color rest = material.color;
    Host.run(2f);
    // While disabled, the colour holds for the whole 2 s. Once re-enabled, it moves again.
    Assert.Equal(rest, material.color);
    flicker.enabled = true;
    Host.run(2f);
    Assert.NotEqual(rest, material.color);
  }
}
