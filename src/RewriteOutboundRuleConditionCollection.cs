/*
 * Holds outbound rewrite conditions together with the collection's own logicalGrouping and
 * trackAllCaptures attributes. Get searches for a condition equal in all five fields. Add builds
 * one from the same five fields and adds it without searching, so avoiding duplicates is left to a
 * prior Get.
 */
using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of RewriteOutboundRuleConditionElement
/// </summary>
internal sealed class RewriteOutboundRuleConditionCollection : ConfigurationElementCollectionBase<RewriteOutboundRuleConditionElement>
{
    public RewriteRuleConditionsLogicalGrouping LogicalGrouping
    {
        get
        {
            // The collection itself carries attributes, read through its own indexer; the stored
            // value is cast to the logical grouping enum.
            return (RewriteRuleConditionsLogicalGrouping)this["logicalGrouping"];
        }

        set
        {
            this["logicalGrouping"] = value;
        }
    }

    public bool TrackAllCaptures
    {
        get
        {
            return (bool)this["trackAllCaptures"];
        }

        set
        {
            this["trackAllCaptures"] = value;
        }
    }

    public RewriteOutboundRuleConditionElement Get(string input, string pattern, RewriteOutboundRuleConditionMatchType matchType, bool ignoreCase, bool negate)
    {
        foreach (RewriteOutboundRuleConditionElement element in this)
        {
            // Input and pattern compare ignoring case, while match type and both flags must be
            // exactly equal; e.g. "{HTTP_HOST}" matches "{http_host}" only if ignoreCase and
            // negate also agree. The first hit is returned, or null when none matches.
            if (string.Compare(element.Input, input, true) == 0 && string.Compare(element.Pattern, pattern, true) == 0 && element.MatchType == matchType && element.IgnoreCase == ignoreCase && element.Negate == negate)
            {
                return element;
            }
        }
        return null;
    }

    public RewriteOutboundRuleConditionElement Add(string input, string pattern, RewriteOutboundRuleConditionMatchType matchType, bool ignoreCase, bool negate)
    {
        // All five fields are set on the fresh element before it is added, so the stored condition
        // is complete when Add returns it.
        RewriteOutboundRuleConditionElement element = CreateElement();
        element.Input = input;
        element.Pattern = pattern;
        element.MatchType = matchType;
        element.IgnoreCase = ignoreCase;
        element.Negate = negate;
        return Add(element);
    }

    protected sealed override RewriteOutboundRuleConditionElement CreateNewElement(string elementName)
    {
        return new RewriteOutboundRuleConditionElement();
    }
}
