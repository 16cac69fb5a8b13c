using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of RewriteOutboundRulePreConditionElement
/// </summary>
internal sealed class RewriteOutboundRulePreConditionCollection : ConfigurationElementCollectionBase<RewriteOutboundRulePreConditionElement>
{
    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">precondition name</param>
    /// <returns>element instance</returns>
    public RewriteOutboundRulePreConditionElement this[string name]
    {
        get
        {
            foreach (RewriteOutboundRulePreConditionElement item in this)
            {
                // Precondition names match ignoring case; returns the first match or null when
                // none matches.
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new precondition to the collection
    /// </summary>
    /// <param name="name">precondition name</param>
    /// <returns>new element</returns>
    public RewriteOutboundRulePreConditionElement Add(string name)
    {
        // Always appends, even when a precondition with the same name exists; look it up with the
        // indexer first to avoid duplicates.
        RewriteOutboundRulePreConditionElement folder = CreateElement();
        folder.Name = name;
        return Add(folder);
    }

    protected sealed override RewriteOutboundRulePreConditionElement CreateNewElement(string elementName)
    {
        return new RewriteOutboundRulePreConditionElement();
    }
}
