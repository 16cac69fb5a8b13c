/*
 * Typed wrapper over one condition of an outbound rewrite rule: the input, the match type, a
 * pattern, and the ignoreCase and negate flags, each mapped to the attribute of the same
 * camel-case name.
 */
using Microsoft.Web.Administration;

internal sealed class RewriteOutboundRuleConditionElement : ConfigurationElement
{
   public string Input
   {
      get
      {
         return (string)this.GetAttributeValue("input");
      }
      set
      {
         this.SetAttributeValue("input", value);
      }
   }

   public RewriteOutboundRuleConditionMatchType MatchType
   {
      get
      {
         return (RewriteOutboundRuleConditionMatchType)this.GetAttributeValue("matchType");
      }
      set
      {
         this.SetAttributeValue("matchType", value);
      }
   }

   public string Pattern
   {
      get
      {
         return (string)this.GetAttributeValue("pattern");
      }
      set
      {
         this.SetAttributeValue("pattern", value);
      }
   }

   /// <summary>
   /// The boolean getters unbox directly, so a stored value that is not a bool makes the read
   /// throw.
   /// </summary>
   public bool IgnoreCase
   {
      get
      {
         return (bool)this.GetAttributeValue("ignoreCase");
      }
      set
      {
         this.SetAttributeValue("ignoreCase", value);
      }
   }

   public bool Negate
   {
      get
      {
         return (bool)this.GetAttributeValue("negate");
      }
      set
      {
         this.SetAttributeValue("negate", value);
      }
   }
}
