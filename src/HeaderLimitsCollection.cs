using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of HeaderLimitElement
/// </summary>
internal sealed class HeaderLimitsCollection : ConfigurationElementCollectionBase<HeaderLimitElement>
{
    protected sealed override HeaderLimitElement CreateNewElement(string elementName)
    {
        return new HeaderLimitElement();
    }

    /// <summary>
    /// Get element
    /// </summary>
    /// <param name="header">header name</param>
    /// <returns>element instance</returns>
    public HeaderLimitElement this[string header]
    {
        get
        {
            foreach (HeaderLimitElement item in this)
            {
                // Header names compare ignoring case; the first limit for the header is returned,
                // or null when none exists.
                if (string.Compare(item.Header, header, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Add new header limit to the collection
    /// </summary>
    /// <param name="header">header name</param>
    /// <param name="sizeLimit">size limit</param>
    /// <returns>new element</returns>
    public HeaderLimitElement Add(string header, long sizeLimit)
    {
        // Appends without a duplicate check, even when a limit for this header already exists.
        HeaderLimitElement limit = CreateElement();
        limit.Header = header;
        limit.SizeLimit = sizeLimit;
        return Add(limit);
    }
}
