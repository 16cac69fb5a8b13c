/*
 * Typed wrapper over one failed-request tracing rule: a path attribute, a failure definitions
 * child element and a collection of trace areas. The two child accessors fetch from the base
 * element on first read and reuse the cached object afterwards.
 */
using Microsoft.Web.Administration;

internal sealed class TraceFailedRequestsRuleElement : ConfigurationElement
{
   public string Path
   {
      get
      {
         return (string)this.GetAttributeValue("path");
      }
      set
      {
         this.SetAttributeValue("path", value);
      }
   }

   private TraceFailedRequestsRuleFailureDefinitionsElement m_failureDefinitions;
   public TraceFailedRequestsRuleFailureDefinitionsElement FailureDefinitions
   {
      get
      {
         if (null == this.m_failureDefinitions)
         {
            this.m_failureDefinitions = (TraceFailedRequestsRuleFailureDefinitionsElement)(this.GetChildElement("failureDefinitions", typeof(TraceFailedRequestsRuleFailureDefinitionsElement)));
         }
         return this.m_failureDefinitions;
      }
   }

   private TraceFailedRequestsRuleTraceAreasCollection m_areas;
   public TraceFailedRequestsRuleTraceAreasCollection Areas
   {
      get
      {
         if (null == this.m_areas)
         {
            // The collection is read from the child named "traceAreas", although the property is
            // called Areas.
            this.m_areas = (TraceFailedRequestsRuleTraceAreasCollection)(this.GetCollection("traceAreas", typeof(TraceFailedRequestsRuleTraceAreasCollection)));
         }
         return this.m_areas;
      }
   }
}
