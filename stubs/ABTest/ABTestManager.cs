// Stand-in for the A/B test service: it serves no overrides, so every variable keeps its default; states are logged and user attributes kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ABTestManager {
  public static event Action OnDownloadsFinished;

  public Dictionary<string, object> user_attributes { get; set; }

  public static void advance_to_state(string state) {
    Debug.Log("ABTEST state " + state);
  }
}

public class ABVariable<T> {
  public ABVariable(string name, T default_value) {
    Name = name;
    Value = default_value;
  }

  public string Name { get; private set; }
  public T Value { get; private set; }
}

public class ABVariableString : ABVariable<string> {
  public ABVariableString(string name, string default_value) : base(name, default_value) {
  }
}
