using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of TraceFailedRequestsRuleElement
/// </summary>
internal sealed class TraceFailedRequestsRulesCollection : ConfigurationElementCollectionBase<TraceFailedRequestsRuleElement>
{
    protected sealed override TraceFailedRequestsRuleElement CreateNewElement(string elementName)
    {
        return new TraceFailedRequestsRuleElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="path">content path</param>
    /// <returns>element instance</returns>
    public TraceFailedRequestsRuleElement this[string path]
    {
        get
        {
            foreach (TraceFailedRequestsRuleElement item in this)
            {
                // Content paths compare ignoring case, so the first rule for an equal path is
                // returned, or null if none.
                if (string.Compare(item.Path, path, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new rule to the collection
    /// </summary>
    /// <param name="path">content path</param>
    /// <returns>new element</returns>
    public TraceFailedRequestsRuleElement Add(string path)
    {
        // No uniqueness check; a second rule for an existing path can be added alongside the
        // first.
        TraceFailedRequestsRuleElement rule = CreateElement();
        rule.Path = path;
        return Add(rule);
    }
}
