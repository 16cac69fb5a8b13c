using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of AuthorizationRuleScopeAccountElement
/// </summary>
internal sealed class AuthorizationRuleScopeAccountCollection : ConfigurationElementCollectionBase<AuthorizationRuleScopeAccountElement>
{
    protected sealed override AuthorizationRuleScopeAccountElement CreateNewElement(string elementName)
    {
	return new AuthorizationRuleScopeAccountElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="name">account name</param>
    /// <returns>element instance</returns>
    public AuthorizationRuleScopeAccountElement this[string name]
    {
        get
        {
            // Returns the first account whose name matches ignoring case; null when none matches
            // or the collection is empty.
            foreach (AuthorizationRuleScopeAccountElement item in this)
            {
                // The third argument true makes the comparison case-insensitive, so account names
                // differing only in case are treated as the same account.
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new account to the collection
    /// </summary>
    /// <param name="name">account name</param>
    /// <returns>new element</returns>
    public AuthorizationRuleScopeAccountElement Add(string name)
    {
        // Appends without checking for an existing account of the same name; callers needing
        // uniqueness should check the indexer first.
        AuthorizationRuleScopeAccountElement element = CreateElement();
        element.Name = name;
        return Add(element);
    }
}
