/*
 * Holds authorization rule scopes keyed by folder path. It finds scopes by path, either singly or
 * together with their child scopes, and it matches paths without regard to case.
 */
using System.Collections.Generic;

using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of AuthorizationRuleScopeElement
/// </summary>
internal sealed class AuthorizationRuleCollection : ConfigurationElementCollectionBase<AuthorizationRuleScopeElement>
{
    protected sealed override AuthorizationRuleScopeElement CreateNewElement(string elementName)
    {
        return new AuthorizationRuleScopeElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="path">folder path</param>
    /// <returns>element instance</returns>
    public AuthorizationRuleScopeElement this[string path]
    {
        get
        {
            // A linear scan: the first element whose path matches, ignoring case, is returned, and
            // null comes back when none matches, so callers must check for null.
            foreach (AuthorizationRuleScopeElement item in this)
            {
                if (string.Compare(item.Path, path, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    public List<AuthorizationRuleScopeElement> getWithChildren(string scope) {
        List<AuthorizationRuleScopeElement> rules = new List<AuthorizationRuleScopeElement>();
        foreach (AuthorizationRuleScopeElement item in this) {
            // Collects the scope itself plus every element that IsChildOf reports as under it, in
            // collection order; nothing matching yields an empty list, never null.
            if (string.Compare(item.Path, scope, true) == 0 || item.IsChildOf(scope)) {
                rules.Add(item);
            }
        }
        return rules;
    }

    /// <summary>
    /// Add new folder to the collection
    /// </summary>
    /// <param name="path">folder path</param>
    /// <returns>new element</returns>
    public AuthorizationRuleScopeElement Add(string path)
    {
        // The path is set on the freshly created element before Add, so the stored element already
        // carries its key; no lookup for an existing scope with the same path is made first.
        AuthorizationRuleScopeElement folder = CreateElement();
        folder.Path = path;
        return Add(folder);
    }
}
