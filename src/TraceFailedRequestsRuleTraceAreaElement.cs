/*
 * Typed wrapper over one trace area entry of a rule: the provider name, the areas string and a
 * verbosity cast to TraceAreaVerbosityType, each reading and writing the attribute of the same
 * name.
 */
using Microsoft.Web.Administration;

internal sealed class TraceFailedRequestsRuleTraceAreaElement : ConfigurationElement
{
   public string Provider
   {
      get
      {
         return (string)this.GetAttributeValue("provider");
      }
      set
      {
         this.SetAttributeValue("provider", value);
      }
   }
   
   public string Areas
   {
      get
      {
         return (string)this.GetAttributeValue("areas");
      }
      set
      {
         this.SetAttributeValue("areas", value);
      }
   }
   
   public TraceAreaVerbosityType Verbosity
   {
      get
      {
         return (TraceAreaVerbosityType)this.GetAttributeValue("verbosity");
      }
      set
      {
         this.SetAttributeValue("verbosity", value);
      }
   }
}
