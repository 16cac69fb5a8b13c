/*
 * Collection of custom HTTP error entries, with a lookup by status and substatus pair and an
 * insert that can leave the substatus unset.
 */
using Microsoft.Web.Administration;

internal sealed class HttpErrorCollection : ConfigurationElementCollectionBase<HttpErrorElement>
{
    public HttpErrorElement Get(long statusCode, int subStatusCode)
    {
        foreach (HttpErrorElement element in this)
        {
            if (element.statusCode == statusCode && element.subStatusCode == subStatusCode)
            {
                return element;
            }
        }
        return null;
    }

   public HttpErrorElement Add(long statusCode, int subStatusCode, string path)
   {
      HttpErrorElement element = base.CreateElement();
      element.statusCode = statusCode;
      // A substatus of -1 means the attribute is not written: Add(404, -1, "/e.htm") sets only
      // statusCode and path.
      if (subStatusCode != -1)
      {
         element.subStatusCode = subStatusCode;
      }
      element.path = path;
      return base.Add(element);
   }

   protected sealed override HttpErrorElement CreateNewElement(string elementTagName)
    {
        return new HttpErrorElement();
    }
}
