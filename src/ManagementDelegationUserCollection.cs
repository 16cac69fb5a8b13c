using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of ManagementDelegationUserElement
/// </summary>
internal sealed class ManagementDelegationUserCollection : ConfigurationElementCollectionBase<ManagementDelegationUserElement>
{

    protected sealed override ManagementDelegationUserElement CreateNewElement(string elementName)
    {
        return new ManagementDelegationUserElement();
    }


    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">user name</param>
    /// <returns>element instance</returns>
    public ManagementDelegationUserElement this[string name]
    {
        get
        {
            // Linear, case-insensitive scan over the delegated users; returns the first match or
            // null.
            foreach (ManagementDelegationUserElement item in this)
            {
                // User names differing only in letter case resolve to the same element.
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new user to the collection
    /// </summary>
    /// <param name="name">user name</param>
    /// <returns>new element</returns>
    public ManagementDelegationUserElement Add(string name)
    {
        // Always appends a new user element even when the name already exists; look it up first to
        // avoid duplicates.
        ManagementDelegationUserElement element = CreateElement();
        element.Name = name;
        return Add(element);
    }
}
