/*
 * Wraps the default document section: an enabled flag read and written through the attribute
 * indexer, and the files child collection fetched lazily.
 */
using Microsoft.Web.Administration;

/// <summary>
/// Represents the default document configuration section
/// </summary>
internal class DefaultDocumentSection : ConfigurationSection
{
    private DefaultDocumentCollection _files;

    public bool enabled
    {
        get
        {
            return (bool)this["enabled"];
        }

        set
        {
            this["enabled"] = value;
        }
    }

    public DefaultDocumentCollection files
    {
        get
        {
            // The collection is fetched by name once with GetCollection and cached in _files, so
            // later reads return that same instance.
            if (_files == null)
            {
                _files = (DefaultDocumentCollection)GetCollection("files", typeof(DefaultDocumentCollection));
            }
            return _files;
        }
    }
}
