/// <summary>
/// Data for a scroll-view entry: widget id, name, icon and deal flags.
/// </summary>
public interface IScrollViewData {
  ResourceID WidgetID { get; }
  string DisplayName { get; }
  bool BestDeal { get; }
  bool MostPopular { get; }
  string IconName { get; }
}
