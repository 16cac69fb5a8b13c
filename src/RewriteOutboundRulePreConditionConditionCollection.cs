using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of RewriteOutboundRuleConditionElement
/// </summary>
internal sealed class RewriteOutboundRulePreConditionConditionCollection : ConfigurationElementCollectionBase<RewriteOutboundRuleConditionElement>
{
    /// <summary>
    /// Add new condition to the collection
    /// </summary>
    /// <param name="input">condition input</param>
    /// <param name="pattern">condition pattern</param>
    /// <returns>new element</returns>
    public RewriteOutboundRuleConditionElement Add(string input, string pattern)
    {
        // Only input and pattern are set; every other condition attribute keeps its default value.
        RewriteOutboundRuleConditionElement element = CreateElement();
        element.Input = input;
        element.Pattern = pattern;
        // Appends without checking whether an identical condition already exists.
        return Add(element);
    }

    protected sealed override RewriteOutboundRuleConditionElement CreateNewElement(string elementName)
    {
        return new RewriteOutboundRuleConditionElement();
    }
}
