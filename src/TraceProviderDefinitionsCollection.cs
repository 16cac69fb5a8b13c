using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of TraceProviderDefinitionElement
/// </summary>
internal sealed class TraceProviderDefinitionsCollection : ConfigurationElementCollectionBase<TraceProviderDefinitionElement>
{
    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">provider name</param>
    /// <returns>element instance</returns>
    public TraceProviderDefinitionElement this[string name]
    {
        get
        {
            foreach (TraceProviderDefinitionElement item in this)
            {
                // Provider names match ignoring case; returns the first match, or null when the
                // collection holds none.
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
