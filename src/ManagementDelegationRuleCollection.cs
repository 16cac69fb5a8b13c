using Microsoft.Web.Administration;


/// <summary>
/// Represents collection of ManagementDelegationRuleElement
/// </summary>
internal sealed class ManagementDelegationRuleCollection : ConfigurationElementCollectionBase<ManagementDelegationRuleElement>
{
    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="providers">providers</param>
    /// <param name="actions">actions</param>
    /// <param name="path">folder path</param>
    /// <returns>element instance</returns>
    public ManagementDelegationRuleElement Get(string providers, string actions, string path)
    {
        // A rule matches only when providers, actions and path all equal the arguments, each
        // ignoring case.
        foreach (ManagementDelegationRuleElement item in this)
        {
            // Strings are compared whole, so the same providers listed in a different order do not
            // match.
            if (
                string.Compare(item.Providers, providers, true) == 0 &&
                string.Compare(item.Actions, actions, true) == 0 &&
                string.Compare(item.Path, path, true) == 0
                )
            {
                return item;
            }
        }

        return null;
    }
}
