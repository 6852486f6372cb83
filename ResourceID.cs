/// <summary>
/// An enum with no members, so it has only the default value.
/// </summary>
public enum ResourceID {
}
