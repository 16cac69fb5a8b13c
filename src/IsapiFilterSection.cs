/*
 * Exposes the section's ISAPI filter list, looked up by type on first access and cached in
 * _filters so every later read returns the same object.
 */
using Microsoft.Web.Administration;

/// <summary>
/// Represents the ISAPI filters configuration section
/// </summary>
internal sealed class IsapiFilterSection : ConfigurationSection
{
    private IsapiFilterCollection _filters;

    public IsapiFilterCollection IsapiFilters
    {
        get
        {
            if (_filters == null)
            {
                _filters = (IsapiFilterCollection)GetCollection(typeof(IsapiFilterCollection));
            }
            return _filters;
        }
    }
}
