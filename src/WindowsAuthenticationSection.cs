using Microsoft.Web.Administration;

/// <summary>
/// Represents the Windows authentication configuration section
/// </summary>
internal class WindowsAuthenticationSection : ConfigurationSection
{
    public bool enabled
    {
        // Cast to bool fails at run time if the attribute holds a different type.
        get
        {
            return (bool)this["enabled"];
        }

        set
        {
            this["enabled"] = value;
        }
    }
}
