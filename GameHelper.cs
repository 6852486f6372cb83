/*
 * Static helpers for gameplay code. They run distance queries over world objects by collider
 * centers and look up loot across capsules and prizes. They split spawned objects into busy and
 * idle, and provide timed coroutines, screen mapping and resource totals. The idle list is the
 * spawned list minus the busy list, which collects objects held by the claw grip, magnet, random
 * acquisition and tornado.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GameHelper
{
	/// <summary>
	/// Returns the nearest non-null object within max_distance (inclusive) of origin's center, or
	/// null if none qualifies. On a tie the earlier entry wins, since only a strictly smaller
	/// distance replaces it.
	/// </summary>
	public static WorldObject calculate_closest_collision(Collider origin, List<WorldObject> list, float max_distance)
	{
		float closest_distance = Mathf.Infinity;
		WorldObject closest_object = null;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == null)
			{
				continue;
			}

			float object_distance = Vector3.Distance(list[i].Collider.bounds.center, origin.bounds.center);
			if (object_distance > max_distance)
			{
				continue;
			}

			if (object_distance < closest_distance)
			{
				closest_distance = object_distance;
				closest_object = list[i];
			}
		}

		return closest_object;
	}

	/// <summary>
	/// Unlike calculate_closest_collision, the bound here is exclusive: an object exactly
	/// max_distance away is left out. The input order is kept.
	/// </summary>
	public static List<WorldObject> get_close_objects(Collider origin, List<WorldObject> list, float max_distance)
	{
		List<WorldObject> close_objects = new List<WorldObject>();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == null)
			{
				continue;
			}

			float object_distance = Vector3.Distance(list[i].Collider.bounds.center, origin.bounds.center);
			if (object_distance >= max_distance)
			{
				continue;
			}

			close_objects.Add(list[i]);
		}

		return close_objects;
	}

	public static LootBase get_loot(string id)
	{
		// Capsules are searched first, so an id known to both managers resolves to the capsule.
		LootBase loot = CapsuleManager.Instance.get_capsule(id);

		if (loot == null)
		{
			loot = PrizeManager.Instance.get_prize(id);
		}

		return loot;
	}

	public static List<WorldObject> get_idle_world_objects(bool include_claw_collisions)
	{
		List<WorldObject> busy_objects = get_busy_world_objects(include_claw_collisions);

		List<WorldObject> idle_objects = new List<WorldObject>(WorldObjectFactory.Instance.SpawnedObjects);
		// Each busy entry removes its first match from a new list built from the factory's
		// objects, so the factory's own list is not changed.
		busy_objects.ForEach(x => idle_objects.Remove(x));

		return idle_objects;
	}

	public static List<WorldObject> get_busy_world_objects(bool include_claw_collisions)
	{
		List<WorldObject> busy_objects = new List<WorldObject>();

		// When set, objects the claw's grip detector is touching also count as busy.
		if (include_claw_collisions)
		{
			busy_objects.AddRange(ClawManager.Current.GripDetector.Collisions);
		}

		busy_objects.AddRange(ClawManager.Current.EffectMagnet.PulledObjects);

		PowerAcquisitionRandom power_acquisition = (PowerManager.Instance.get_power(PowerType.AcquisitionRandom) as PowerAcquisitionRandom);
		busy_objects.AddRange(power_acquisition.Targets);

		PowerTornado power_tornado = (PowerManager.Instance.get_power(PowerType.Tornado) as PowerTornado);
		busy_objects.AddRange(power_tornado.PulledObjects);

		return busy_objects;
	}

	public static IEnumerator lerp_position_coroutine(Transform target, Vector3 start_position, Vector3 end_position, float duration)
	{
		// A null target or a duration of zero or less ends at once without moving anything.
		if (target == null || duration <= 0f)
		{
			yield break;
		}
		float time = 0f;
		float t = 0f;

		// Time advances only while the world is not paused. The last step lerps at t of 1 or more,
		// so the target ends at end_position.
		while (t < 1f)
		{
			if (!Main.IsWorldPaused)
			{
				// Stops early if the target is destroyed or inactive, leaving it part way along
				// the path.
				if (target == null || !target.gameObject.activeInHierarchy)
				{
					yield break;
				}
				time += Time.deltaTime;
				// With duration 2 and deltaTime 0.5, t runs 0.25, 0.5, 0.75, 1.0 over four
				// unpaused frames.
				t = time / duration;
				target.localPosition = Vector3.Lerp(start_position, end_position, t);
			}

			yield return new WaitForEndOfFrame();
		}
	}

	public static Vector2 screen_position(this Transform transform, Vector3 offset)
	{
		// Projects the offset world point through the game camera, then back through the UI
		// camera, giving a UI-space position with z dropped.
		Vector3 off_pos = transform.position + offset;
		Vector3 sc_pos = Main.Camera.WorldToScreenPoint(off_pos);
		return UICamera.mainCamera.ScreenToWorldPoint(sc_pos);
	}

	/// <summary>
	/// Adds ChangeAmount only for entries of the given type; an empty list gives 0.
	/// </summary>
	public static int total_change_amount(this IList<PlayerResourceChangeData> data, PlayerResourceType resource_type)
	{
		int total = 0;

		foreach (PlayerResourceChangeData resource_data in data)
		{
			if (resource_data.ResourceType == resource_type)
			{
				total += resource_data.ChangeAmount;
			}
		}

		return total;
	}

	public static WebRedirectSource LastWebRedirectSource;

	public static WebRedirectDestination LastWebRedirectDestination;

	public static TapjoyEntrySource LastClickedBeforeOfferwall;

	private const int DATE_REFRESH_HOUR = 11; // The 11 AM constant.

	public static DateTime convert_to_check_in_date(DateTime date)
	{
		// default(DateTime) passes through unchanged; any other date is floored with
		// MathHelper.floor_to_time at 11:00:00.
		return date == default(DateTime) ? date : MathHelper.floor_to_time(date, DATE_REFRESH_HOUR, 0, 0);
	}

	/// <summary>
	/// Calls action on host after delay seconds of game time (0: on the next frame).
	/// </summary>
	public static void wait_to_call(MonoBehaviour host, Action action, float delay = 0f)
	{
		host.StartCoroutine(wait_to_call_coroutine(action, delay));
	}

	private static IEnumerator wait_to_call_coroutine(Action action, float delay)
	{
		// A delay of zero or less waits one frame. WaitForSeconds uses scaled time, so the delay
		// follows the game's time scale.
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		else
		{
			yield return null;
		}
		action();
	}

	public static T get_random_entry<T>(IList<T> list)
	{
		// Random.Range with ints excludes the upper bound, so the index spans 0 to Count-1. A null
		// or empty list gives default(T).
		return list == null || list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static void add_child_to_parent(Transform child, Transform parent)
	{
		child.parent = parent;
	}
}
