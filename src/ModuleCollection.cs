using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of ModuleElement
/// </summary>
internal sealed class ModuleCollection : ConfigurationElementCollectionBase<ModuleElement>
{
    protected sealed override ModuleElement CreateNewElement(string elementName)
    {
        return new ModuleElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">module name</param>
    /// <returns>element instance</returns>
    public ModuleElement this[string name]
    {
        get
        {
            // Linear scan returning the first module whose name matches exactly, with
            // case-sensitive ordinal comparison.
            foreach (ModuleElement item in this)
            {
                // Case-sensitive, so a module differing only in letter case from an existing one
                // is treated as absent.
                if (item.Name == name)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new module to the collection
    /// </summary>
    /// <param name="name">module name</param>
    /// <returns>new element</returns>
    public ModuleElement Add(string name)
    {
        // No duplicate check here; the caller must look up by name first if duplicates are
        // unwanted.
        ModuleElement file = CreateElement();
        file.Name = name;
        return Add(file);
    }
}
