/*
 * Typed wrapper over the match part of an outbound rewrite rule: a tag filter, a server variable,
 * a pattern, and the ignoreCase and negate flags, each mapped to the attribute of the same name.
 */
using Microsoft.Web.Administration;

internal sealed class RewriteOutboundRuleMatchElement : ConfigurationElement
{
   public RewriteOutboundRuleFilterByTagsMatchType FilterByTags
   {
      get
      {
         return (RewriteOutboundRuleFilterByTagsMatchType)this.GetAttributeValue("filterByTags");
      }
      set
      {
         this.SetAttributeValue("filterByTags", value);
      }
   }

   /// <summary>
   /// ServerVariable and Pattern are plain strings written as given; no syntax check happens here.
   /// </summary>
   public string ServerVariable
   {
      get
      {
         return (string)this.GetAttributeValue("serverVariable");
      }
      set
      {
         this.SetAttributeValue("serverVariable", value);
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
