/// <summary>
/// Plain holder for one subtitle entry: its start time, its end time and its text.
/// </summary>
public class SubtitleItem
{
    public double StartTime { get; set; }
    public double EndTime { get; set; }
    public string text { get; set; }
}
