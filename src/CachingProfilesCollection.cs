using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of CachingProfileElement
/// </summary>
internal sealed class CachingProfilesCollection : ConfigurationElementCollectionBase<CachingProfileElement>
{
    protected sealed override CachingProfileElement CreateNewElement(string elementName)
    {
        return new CachingProfileElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="ext">file extension</param>
    /// <returns>element instance</returns>
    public CachingProfileElement this[string ext]
    {
        get
        {
            foreach (CachingProfileElement item in this)
            {
                // Extensions compare ignoring case, so ".HTM" finds a profile stored for ".htm";
                // the first match wins, otherwise null.
                if (string.Compare(item.Extension, ext, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new caching profile to the collection
    /// </summary>
    /// <param name="ext">file extension</param>
    /// <returns>new element</returns>
    public CachingProfileElement Add(string ext)
    {
        // Appends without checking for a profile with the same extension; use the indexer first to
        // avoid duplicates.
        CachingProfileElement profile = CreateElement();
        profile.Extension = ext;
        return Add(profile);
    }
}
