/*
 * Gives typed access to the HTTP redirect section's enabled flag, destination, exactDestination
 * flag and response status. Each property casts the indexer value on read and writes back under
 * the same attribute key.
 */
using Microsoft.Web.Administration;

/// <summary>
/// Represents the HTTP redirect configuration section
/// </summary>
internal class HttpRedirectSection : ConfigurationSection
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

    public string destination
    {
        get
        {
            return (string)this["destination"];
        }

        set
        {
            this["destination"] = value;
        }
    }

    public bool exactDestination
    {
        get
        {
            return (bool)this["exactDestination"];
        }

        set
        {
            this["exactDestination"] = value;
        }
    }

    public HttpRedirectResponseStatusAttribute httpResponseStatus
    {
        get
        {
            // Unboxing to the enum only succeeds if the stored value is boxed as that enum or its
            // underlying integer type; otherwise the cast throws InvalidCastException.
            return (HttpRedirectResponseStatusAttribute)this["httpResponseStatus"];
        }

        set
        {
            this["httpResponseStatus"] = value;
        }
    }
}
