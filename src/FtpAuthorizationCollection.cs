using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of FtpAuthorizationElement
/// </summary>
internal sealed class FtpAuthorizationCollection : ConfigurationElementCollectionBase<FtpAuthorizationElement>
{
    /// <summary>
    /// Add new authorization element to the collection
    /// </summary>
    /// <param name="type">FtpAccessType</param>
    /// <param name="users">allowed users</param>
    /// <param name="roles">allowed roles</param>
    /// <param name="permissions">FtpPermissions</param>
    /// <returns>new element</returns>
    public FtpAuthorizationElement Add(FtpAccessType type, string users, string roles, FtpPermissions permissions)
    {
        // Appends a rule with every field set at once and no check for an equal existing rule.
        FtpAuthorizationElement element = CreateElement();
        element.AccessType = type;
        element.Users = users;
        element.Roles = roles;
        element.Permissions = permissions;
        // Users and roles are stored exactly as given; this method neither splits, trims nor
        // validates them.
        return Add(element);
    }

    protected sealed override FtpAuthorizationElement CreateNewElement(string elementName)
    {
        return new FtpAuthorizationElement();
    }
}
