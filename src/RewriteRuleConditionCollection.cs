/*
 * Holds rewrite rule conditions plus the collection's own logicalGrouping and trackAllCaptures
 * attributes. The five-argument Add refuses duplicates and only reports whether it added anything.
 * The parameterless Add appends a blank condition that the caller fills in afterwards.
 */
using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of RewriteRuleConditionElement
/// </summary>
internal sealed class RewriteRuleConditionCollection : ConfigurationElementCollectionBase<RewriteRuleConditionElement>
{
    public RewriteRuleConditionsLogicalGrouping LogicalGrouping
    {
        get
        {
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

    /// <summary>
    /// Add new condition to the collection unless an equal one exists
    /// </summary>
    /// <param name="input">condition input</param>
    /// <param name="pattern">condition pattern</param>
    /// <param name="matchType">match type</param>
    /// <param name="ignoreCase">ignore case</param>
    /// <param name="negate">negate</param>
    /// <returns>true if the condition was added</returns>
    public bool Add(string input, string pattern, RewriteRuleConditionMatchType matchType, bool ignoreCase, bool negate)
    {
        foreach (RewriteRuleConditionElement element in this)
        {
            // A duplicate means input and pattern match ignoring case while match type, ignoreCase
            // and negate are identical; e.g. adding input "{URL}" with pattern "^a" twice with the
            // same flags gives true, then false.
            if (string.Compare(element.Input, input, true) == 0 && string.Compare(element.Pattern, pattern, true) == 0 && element.MatchType == matchType && element.IgnoreCase == ignoreCase && element.Negate == negate)
            {
                return false;
            }
        }

        // Reached only when no equal condition exists; every field is set on the fresh element
        // before it is stored.
        RewriteRuleConditionElement newElement = CreateElement();
        newElement.Input = input;
        newElement.Pattern = pattern;
        newElement.MatchType = matchType;
        newElement.IgnoreCase = ignoreCase;
        newElement.Negate = negate;
        // The element returned by the base Add is discarded, so callers that need the new
        // condition must find it again by enumerating the collection.
        Add(newElement);
        return true;
    }

    /// <summary>
    /// No duplicate check happens here: every call adds a new empty condition and returns it for
    /// the caller to populate.
    /// </summary>
    public RewriteRuleConditionElement Add()
    {
        RewriteRuleConditionElement newElement = CreateElement();
        return Add(newElement);
    }

    protected sealed override RewriteRuleConditionElement CreateNewElement(string elementName)
    {
        return new RewriteRuleConditionElement();
    }
}
