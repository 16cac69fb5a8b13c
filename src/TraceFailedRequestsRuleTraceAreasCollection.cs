using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of TraceFailedRequestsRuleTraceAreaElement
/// </summary>
internal sealed class TraceFailedRequestsRuleTraceAreasCollection : ConfigurationElementCollectionBase<TraceFailedRequestsRuleTraceAreaElement>
{
    protected sealed override TraceFailedRequestsRuleTraceAreaElement CreateNewElement(string elementName)
    {
        return new TraceFailedRequestsRuleTraceAreaElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="provider">trace provider name</param>
    /// <returns>element instance</returns>
    public TraceFailedRequestsRuleTraceAreaElement this[string provider]
    {
        get
        {
            // Trace areas are keyed by provider name, not area name; lookup ignores case and
            // returns the first match.
            foreach (TraceFailedRequestsRuleTraceAreaElement item in this)
            {
                if (string.Compare(item.Provider, provider, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new trace area to the collection
    /// </summary>
    /// <param name="provider">trace provider name</param>
    /// <returns>new element</returns>
    public TraceFailedRequestsRuleTraceAreaElement Add(string provider)
    {
        // Appends a new trace area for the provider without checking whether one already exists
        // for it.
        TraceFailedRequestsRuleTraceAreaElement area = CreateElement();
        area.Provider = provider;
        return Add(area);
    }
}
