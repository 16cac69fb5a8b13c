/*
 * Exposes a rule's failure definitions as a single statusCodes string, read and written without
 * parsing.
 */
using Microsoft.Web.Administration;

internal sealed class TraceFailedRequestsRuleFailureDefinitionsElement : ConfigurationElement
{
    public string StatusCodes
    {
      get
      {
         return (string)this.GetAttributeValue("statusCodes");
      }
      set
      {
         this.SetAttributeValue("statusCodes", value);
      }
    }
}
