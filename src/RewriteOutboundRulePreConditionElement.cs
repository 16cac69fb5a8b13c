/*
 * Typed wrapper over one named precondition for outbound rewrite rules: its name, how its
 * conditions are grouped, the pattern syntax and the conditions collection.
 */
using Microsoft.Web.Administration;

internal sealed class RewriteOutboundRulePreConditionElement : ConfigurationElement
{
   public string Name
   {
      get
      {
         return (string)this.GetAttributeValue("name");
      }
      set
      {
         this.SetAttributeValue("name", value);
      }
   }

   public RewriteRuleConditionsLogicalGrouping LogicalGrouping
   {
      get
      {
         return (RewriteRuleConditionsLogicalGrouping)this.GetAttributeValue("logicalGrouping");
      }
      set
      {
         this.SetAttributeValue("logicalGrouping", value);
      }
   }

   public RewriteRulePatternSyntax PatternSyntax
   {
      get
      {
         return (RewriteRulePatternSyntax)this.GetAttributeValue("patternSyntax");
      }
      set
      {
         this.SetAttributeValue("patternSyntax", value);
      }
   }

   private RewriteOutboundRulePreConditionConditionCollection m_conditions;
   public RewriteOutboundRulePreConditionConditionCollection Conditions
   {
      get
      {
          if (null == this.m_conditions)
         {
            // Uses the GetCollection overload that takes only a type, so the conditions come from
            // this element's default collection rather than from a named child as in the rule
            // element; the result is cached in the field after the first read.
            this.m_conditions = ((RewriteOutboundRulePreConditionConditionCollection)(this.GetCollection(typeof(RewriteOutboundRulePreConditionConditionCollection))));
         }
         return this.m_conditions;
      }
   }
}
