/*
 * Typed wrapper over an outbound rewrite rule's action: its type cast to
 * RewriteOutboundRuleActionType and a string value stored as given.
 */
using Microsoft.Web.Administration;

internal sealed class RewriteOutboundRuleActionElement : ConfigurationElement
{
   public RewriteOutboundRuleActionType Type
   {
      get
      {
         return (RewriteOutboundRuleActionType)this.GetAttributeValue("type");
      }
      set
      {
         this.SetAttributeValue("type", value);
      }
   }
   
   public string Value
   {
      get
      {
         return (string)this.GetAttributeValue("value");
      }
      set
      {
         this.SetAttributeValue("value", value);
      }
   }
}
