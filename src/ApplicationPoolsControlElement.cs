/*
 * Exposes one action that runs the element's FlushTokenCache configuration method by creating a
 * method instance and executing it.
 */
using Microsoft.Web.Administration;

internal sealed class ApplicationPoolsControlElement : ConfigurationElement
{
   public void FlushTokenCache()
   {
       this.Methods["FlushTokenCache"].CreateInstance().Execute();
   }
}
