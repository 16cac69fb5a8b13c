/*
 * Collection of FastCGI entries identified by a full path plus arguments; lookups scan the list in
 * order.
 */
using Microsoft.Web.Administration;

internal sealed class FastCgiCollection : ConfigurationElementCollectionBase<FastCgiElement>
{
   /// <summary>
   /// Returns the first element whose isEqual accepts the pair, or null when none does, so a later
   /// entry with the same pair is never returned here.
   /// </summary>
   public FastCgiElement Get(string fullPath, string arguments)
   {
      for (int index = 0; index < base.Count; index++)
      {
          FastCgiElement element = base[index];
          if (element.isEqual(fullPath, arguments))
          {
              return element;
          }
      }
      return null;
   }

   public FastCgiElement Add(string fullPath, string arguments)
   {
      FastCgiElement element = base.CreateElement();
      element.FullPath = fullPath;
      element.Arguments = arguments;
      return base.Add(element);
   }

   protected sealed override FastCgiElement CreateNewElement(string elementTagName)
   {
      return new FastCgiElement();
   }
}
