/*
 * Typed wrapper over one outbound rewrite rule: scalar attributes for the name, precondition name,
 * pattern syntax and stop flag, plus the match element, the conditions collection and the action
 * element beneath it. The three child accessors fetch their object from the base element on first
 * use and keep it in a private field, so later calls return the same instance.
 */
using Microsoft.Web.Administration;

internal sealed class RewriteOutboundRuleElement : ConfigurationElement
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

   /// <summary>
   /// Holds a precondition name as a plain string; nothing here resolves it to a precondition
   /// element.
   /// </summary>
   public string PreCondition
   {
      get
      {
         return (string)this.GetAttributeValue("preCondition");
      }
      set
      {
         this.SetAttributeValue("preCondition", value);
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

   public bool StopProcessing
   {
      get
      {
         return (bool)this.GetAttributeValue("stopProcessing");
      }
      set
      {
         this.SetAttributeValue("stopProcessing", value);
      }
   }

   private RewriteOutboundRuleMatchElement m_match;
   public RewriteOutboundRuleMatchElement Match
   {
      get
      {
         // The field stays null until the first read and is never cleared afterwards, so this
         // wrapper keeps returning the first child object it obtained.
         if (null == this.m_match)
         {
            this.m_match = (RewriteOutboundRuleMatchElement)(this.GetChildElement("match", typeof(RewriteOutboundRuleMatchElement)));
         }
         return this.m_match;
      }
   }

   private RewriteOutboundRuleConditionCollection m_conditions;
   public RewriteOutboundRuleConditionCollection Conditions
   {
      get
      {
         if (null == this.m_conditions)
         {
            this.m_conditions = ((RewriteOutboundRuleConditionCollection)(this.GetCollection("conditions", typeof(RewriteOutboundRuleConditionCollection))));
         }
         return this.m_conditions;
      }
   }

   private RewriteOutboundRuleActionElement m_action;
   public RewriteOutboundRuleActionElement Action
   {
      get
      {
         if (null == this.m_action)
         {
            this.m_action = (RewriteOutboundRuleActionElement)(this.GetChildElement("action", typeof(RewriteOutboundRuleActionElement)));
         }
         return this.m_action;
      }
   }
}
