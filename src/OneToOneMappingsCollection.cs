using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of OneToOneMappingsElement
/// </summary>
internal sealed class OneToOneMappingsCollection : ConfigurationElementCollectionBase<OneToOneMappingsElement>
{
    protected sealed override OneToOneMappingsElement CreateNewElement(string elementName)
    {
        return new OneToOneMappingsElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="certificate">client certificate</param>
    /// <returns>element instance</returns>
    public OneToOneMappingsElement this[string certificate]
    {
        get
        {
            foreach (OneToOneMappingsElement item in this)
            {
                // The false argument makes this match case-sensitive, unlike the other lookups, so
                // certificate strings must match exactly.
                if (string.Compare(item.Certificate, certificate, false) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new mapping to the collection
    /// </summary>
    /// <param name="certificate">client certificate</param>
    /// <returns>new element</returns>
    public OneToOneMappingsElement Add(string certificate)
    {
        // Appends a mapping without checking for an existing mapping of the same certificate.
        OneToOneMappingsElement mapping = CreateElement();
        mapping.Certificate = certificate;
        return Add(mapping);
    }
}
