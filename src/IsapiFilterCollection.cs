/*
 * Collection of ISAPI filter entries with a name indexer and an insert taking name and path.
 */
using Microsoft.Web.Administration;

internal sealed class IsapiFilterCollection : ConfigurationElementCollectionBase<IsapiFilterElement>
{
   public IsapiFilterElement this[string name]
   {
       get
       {
           for (int index = 0; index < base.Count; index++)
           {
               IsapiFilterElement element = base[index];
               // Null slots are skipped and names compare ordinally and case-sensitively, unlike
               // the path lookup of the CGI restriction collection; the first match wins and null
               // means none.
               if (null != element && element.Name == name)
               {
                   return element;
               }
           }
           return null;
       }
    }

   public IsapiFilterElement Add(string name, string path)
   {
      IsapiFilterElement element = base.CreateElement();
      element.Name = name;
      element.Path = path;
      return base.Add(element);
   }

   protected sealed override IsapiFilterElement CreateNewElement(string elementTagName)
   {
      return new IsapiFilterElement();
   }
}
