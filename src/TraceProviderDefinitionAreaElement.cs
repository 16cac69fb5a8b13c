/*
 * Read-only view of a trace provider area that exposes only its name.
 */
using Microsoft.Web.Administration;

internal sealed class TraceProviderDefinitionAreaElement : ConfigurationElement
{
    public string Name
    {
      get
      {
          return (string)this.GetAttributeValue("name");
      }
    }
}
