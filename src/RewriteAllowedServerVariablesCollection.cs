using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of RewriteAllowedServerVariablesElement
/// </summary>
internal sealed class RewriteAllowedServerVariablesCollection : ConfigurationElementCollectionBase<RewriteAllowedServerVariablesElement>
{
    protected sealed override RewriteAllowedServerVariablesElement CreateNewElement(string elementName)
    {
        return new RewriteAllowedServerVariablesElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">server variable name</param>
    /// <returns>element instance</returns>
    public RewriteAllowedServerVariablesElement this[string name]
    {
        get
        {
            // Returns the first allowed server variable whose name matches ignoring case, or null
            // when absent.
            foreach (RewriteAllowedServerVariablesElement item in this)
            {
                // Case-insensitive, so server variable names differing only in case resolve to one
                // element.
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new server variable to the collection
    /// </summary>
    /// <param name="name">server variable name</param>
    /// <returns>new element</returns>
    public RewriteAllowedServerVariablesElement Add(string name)
    {
        // Appends unconditionally; unlike the rule server variable collection, this Add does not
        // check for an existing name first.
        RewriteAllowedServerVariablesElement folder = CreateElement();
        folder.Name = name;
        return Add(folder);
    }
}
