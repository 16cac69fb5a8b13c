using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of RewriteRuleServerVariableElement
/// </summary>
internal sealed class RewriteRuleServerVariableCollection : ConfigurationElementCollectionBase<RewriteRuleServerVariableElement>
{
    protected sealed override RewriteRuleServerVariableElement CreateNewElement(string elementName)
    {
        return new RewriteRuleServerVariableElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">server variable name</param>
    /// <returns>element instance</returns>
    public RewriteRuleServerVariableElement this[string name]
    {
        get
        {
            foreach (RewriteRuleServerVariableElement item in this)
            {
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new server variable to the collection unless it exists
    /// </summary>
    /// <param name="name">server variable name</param>
    /// <param name="value">server variable value</param>
    /// <returns>new or existing element</returns>
    public RewriteRuleServerVariableElement Add(string name, string value)
    {
        // Reuses an existing variable found by case-insensitive name; the value passed is then
        // ignored and the existing value kept.
        if (null == this[name])
        {
            RewriteRuleServerVariableElement folder = CreateElement();
            folder.Name = name;
            folder.Value = value;
            return Add(folder);
        }
        // Looks the name up a second time, so this is another linear scan of the collection.
        return this[name];
    }
}
