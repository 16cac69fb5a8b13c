/*
 * Read-only name of a trace provider definition plus its areas collection, which is fetched from
 * the "areas" child on first read and then kept in a field.
 */
using Microsoft.Web.Administration;

internal sealed class TraceProviderDefinitionElement : ConfigurationElement
{
   public string Name
   {
      get
      {
         return (string)this.GetAttributeValue("name");
      }
   }

   private TraceProviderDefinitionAreasCollection m_areas;
   public TraceProviderDefinitionAreasCollection Areas
   {
      get
      {
         if (null == this.m_areas)
         {
            this.m_areas = (TraceProviderDefinitionAreasCollection)(this.GetCollection("areas", typeof(TraceProviderDefinitionAreasCollection)));
         }
         return this.m_areas;
      }
   }
}
