namespace DBModel
{
    /// <summary>
    /// Declares no members, so it serializes as an empty JSON object.
    /// </summary>
    public class DayliOrderSummary
    {
    }
}
