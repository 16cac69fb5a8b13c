/*
 * Collection of handler entries with bulk insertion and a lookup by name.
 */
using System.Collections.Generic;
using Microsoft.Web.Administration;

internal sealed class HandlerCollection : ConfigurationElementCollectionBase<HandlerElement>
{
   /// <summary>
   /// Appends each handler in list order through base.Add; if one add throws, the ones before it
   /// stay added.
   /// </summary>
   public void AddRange(List<HandlerElement> handlers)
   {
      foreach (HandlerElement handler in handlers)
      {
         base.Add(handler);
      }
   }

   /// <summary>
   /// Uses ordinal, case-sensitive equality, so "PageHandler" does not match "pagehandler".
   /// </summary>
   public bool exists(string name)
   {
       foreach (HandlerElement element in this)
       {
           if (element.Name == name)
           {
               return true;
           }
       }
       return false;
   }

   protected sealed override HandlerElement CreateNewElement(string elementTagName)
   {
      return new HandlerElement();
   }
}
