// Stand-in for the analytics SDK's event: name, primary/secondary/tertiary types, a value (int.MaxValue = none) and extra data.
using System.Collections.Generic;

public class MetricEventData {
  public MetricEventData(string event_name, string primary_type) : this(event_name, primary_type, null, null) {
  }

  public MetricEventData(string event_name, string primary_type, string secondary_type) : this(event_name, primary_type, secondary_type, null) {
  }

  public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data) : this(event_name, primary_type, null, additional_data) {
  }

  public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> additional_data) {
    EventName = event_name;
    PrimaryType = primary_type;
    SecondaryType = secondary_type;
    AdditionalData = additional_data;
  }

  public string EventName { get; private set; }
  public int Value { get; private set; } = int.MaxValue;
  public string PrimaryType { get; private set; }
  public string SecondaryType { get; private set; }
  public string TertiaryType { get; private set; }
  public Dictionary<string, string> AdditionalData { get; private set; }
}
