/// <summary>
/// Adds no members; it only links AnalyticsManager to AnalyticsManagerUserInitialization.
/// </summary>
public class AnalyticsManagerUnityLog : AnalyticsManagerUserInitialization
{
}
