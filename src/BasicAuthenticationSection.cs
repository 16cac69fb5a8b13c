/*
 * Maps the basic authentication section's enabled flag and default logon domain to typed
 * properties, casting values read through the attribute indexer and writing setter values back
 * under the same keys.
 */
using Microsoft.Web.Administration;

/// <summary>
/// Represents the basic authentication configuration section
/// </summary>
internal class BasicAuthenticationSection : ConfigurationSection
{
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

    public string defaultLogonDomain
    {
        get
        {
            return (string)this["defaultLogonDomain"];
        }

        set
        {
            this["defaultLogonDomain"] = value;
        }
    }
}
