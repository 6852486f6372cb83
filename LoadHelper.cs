using System;

// Rebuilds an objective or reward of the kind that its save() wrote under save_key + "Type".
public static class LoadHelper {
  public static ObjectiveBase load_objective(string save_key) {
    return load<ObjectiveBase>(save_key, (x, key) => x.load(key));
  }

  public static RewardBase load_reward(string save_key) {
    return load<RewardBase>(save_key, (x, key) => x.load(key));
  }

  private static T load<T>(string save_key, Action<T, string> load_action) where T : class {
    Type type = Type.GetType(SaveSystem.get_string(save_key + "Type", string.Empty));
    if (type == null) {
      return null;
    }
    T loaded = (T)Activator.CreateInstance(type);
    load_action(loaded, save_key);
    return loaded;
  }
}
