/*
 * Exposes the static content section's MIME map collection and its clientCache child element. Each
 * is fetched on first access and cached in its own field, so later reads return the same instance.
 */
using Microsoft.Web.Administration;

/// <summary>
/// Represents the static content configuration section
/// </summary>
internal class StaticContentSection : ConfigurationSection
{
    private MimeMapCollection _mimeMaps;
    private ClientCacheElement _clientCache;

    public MimeMapCollection mimeMaps
    {
        get
        {
            if (_mimeMaps == null)
            {
                // The MIME map collection is requested by type alone, with no element name.
                _mimeMaps = (MimeMapCollection)GetCollection(typeof(MimeMapCollection));
            }
            return _mimeMaps;
        }
    }

    public ClientCacheElement clientCache
    {
        get
        {
            if (_clientCache == null)
            {
                // The child element is requested by the name "clientCache" and cast to
                // ClientCacheElement.
                _clientCache = (ClientCacheElement)GetChildElement("clientCache", typeof(ClientCacheElement));
            }
            return _clientCache;
        }
    }
}
