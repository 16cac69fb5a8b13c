using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of RewriteRuleElement
/// </summary>
internal sealed class RewriteRuleCollection : ConfigurationElementCollectionBase<RewriteRuleElement>
{
    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">rule name</param>
    /// <returns>element instance</returns>
    public RewriteRuleElement this[string name]
    {
        get
        {
            foreach (RewriteRuleElement item in this)
            {
                // Rule names match ignoring case; the first matching rule is returned, or null.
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
    /// <param name="toTop">insert at the beginning</param>
    /// <returns>new element</returns>
    public RewriteRuleElement Add(string name, bool toTop)
    {
        // No duplicate check; a second rule with the same name can be created.
        RewriteRuleElement rule = CreateElement();
        rule.Name = name;

        RewriteRuleElement added;
        // Rule order matters here, so toTop puts the rule first with AddAt(0) instead of appending
        // it last.
        if (toTop) {
            added = AddAt(0, rule);
        } else {
            added = Add(rule);
        }
        return added;
    }

    protected sealed override RewriteRuleElement CreateNewElement(string elementName)
    {
        return new RewriteRuleElement();
    }
}
