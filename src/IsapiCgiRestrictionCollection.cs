/*
 * Collection of ISAPI and CGI restriction entries, indexed by path and extended by path.
 */
using Microsoft.Web.Administration;

internal sealed class IsapiCgiRestrictionCollection : ConfigurationElementCollectionBase<IsapiCgiRestrictionElement>
{
   public IsapiCgiRestrictionElement this[string name]
   {
       get
       {
           foreach (IsapiCgiRestrictionElement element in this)
           {
               // The comparison ignores case, so "C:\App\x.dll" finds an entry stored as
               // "c:\app\x.dll"; the first such entry is returned, and null means no match.
               if (string.Compare(element.Path, name, true) == 0)
               {
                   return element;
               }
           }
           return null;
       }
   }

   public IsapiCgiRestrictionElement Add(string path)
   {
      IsapiCgiRestrictionElement element = base.CreateElement();
      element.Path = path;
      return base.Add(element);
   }

   protected sealed override IsapiCgiRestrictionElement CreateNewElement(string elementTagName)
   {
      return new IsapiCgiRestrictionElement();
   }
}
