/*
 * Holds custom header elements, each a name and value pair, letting a header be found by name or a
 * new one be created and appended.
 */
using Microsoft.Web.Administration;

internal sealed class CustomHeaderCollection : ConfigurationElementCollectionBase<CustomHeaderElement>
{
    protected sealed override CustomHeaderElement CreateNewElement(string elementName)
    {
        return new CustomHeaderElement();
    }

    public CustomHeaderElement this[string name]
    {
        get
        {
            using (var enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var header = enumerator.Current;
                    // Plain string equality is used, so the match is ordinal and case-sensitive:
                    // "X-Test" will not find "x-test". The using block disposes the enumerator
                    // even on the early return.
                    if (header.Name == name)
                        return header;
                }
            }
            return null;
        }
    }

    public CustomHeaderElement Add(string name, string val)
    {
        // Name and value are set on the new element before it is added; no existing header with
        // the same name is looked for.
        var customHeader = CreateElement();
        customHeader.Name = name;
        customHeader.Value = val;
        return Add(customHeader);
    }
}
