using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of RewriteOutboundRuleElement
/// </summary>
internal sealed class RewriteOutboundRuleCollection : ConfigurationElementCollectionBase<RewriteOutboundRuleElement>
{
    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">rule name</param>
    /// <returns>element instance</returns>
    public RewriteOutboundRuleElement this[string name]
    {
        get
        {
            foreach (RewriteOutboundRuleElement item in this)
            {
                // Returns the first outbound rule whose name matches ignoring case, or null when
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
    /// Add new rule to the collection
    /// </summary>
    /// <param name="name">rule name</param>
    /// <returns>new element</returns>
    public RewriteOutboundRuleElement Add(string name)
    {
        // Always appends the new rule at the end with no duplicate name check; unlike inbound
        // rules, there is no option to insert at the top.
        RewriteOutboundRuleElement rule = CreateElement();
        rule.Name = name;
        return this.Add(rule);
    }

    protected sealed override RewriteOutboundRuleElement CreateNewElement(string elementName)
    {
        return new RewriteOutboundRuleElement();
    }
}
