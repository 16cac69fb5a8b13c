using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of TraceProviderDefinitionAreaElement
/// </summary>
internal sealed class TraceProviderDefinitionAreasCollection : ConfigurationElementCollectionBase<TraceProviderDefinitionAreaElement>
{
    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">area name</param>
    /// <returns>element instance</returns>
    public TraceProviderDefinitionAreaElement this[string name]
    {
        get
        {
            foreach (TraceProviderDefinitionAreaElement item in this)
            {
                // Trace area names match ignoring case; returns the first match, or null when the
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
