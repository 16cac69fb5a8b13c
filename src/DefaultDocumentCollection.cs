/*
 * Collection of default document entries whose CreateNewElement lets the base class build typed
 * items.
 */
using Microsoft.Web.Administration;

internal sealed class DefaultDocumentCollection : ConfigurationElementCollectionBase<DefaultDocumentElement>
{
    /// <summary>
    /// Creates an element, sets its file and appends it, then returns the same instance it created
    /// rather than the value of base.Add.
    /// </summary>
    public DefaultDocumentElement Add(string file)
    {
        DefaultDocumentElement element = base.CreateElement();
        element.file = file;
        base.Add(element);
        return element;
    }

    protected sealed override DefaultDocumentElement CreateNewElement(string elementTagName)
    {
        return new DefaultDocumentElement();
    }
}
