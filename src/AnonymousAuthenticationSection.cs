/*
 * Exposes the anonymous authentication section's enabled flag, user name and password as typed
 * properties. Each getter casts the value read through the attribute indexer, and each setter
 * writes back under the same attribute key.
 */
using Microsoft.Web.Administration;

/// <summary>
/// Represents the anonymous authentication configuration section
/// </summary>
internal class AnonymousAuthenticationSection : ConfigurationSection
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

    public string userName
    {
        get
        {
            return (string)this["userName"];
        }

        set
        {
            this["userName"] = value;
        }
    }

    public string password
    {
        get
        {
            return (string)this["password"];
        }

        set
        {
            this["password"] = value;
        }
    }
}
