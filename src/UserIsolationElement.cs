/*
 * Reads and writes the user isolation mode as a UserIsolationMode enum.
 */
using Microsoft.Web.Administration;

internal sealed class UserIsolationElement : ConfigurationElement
{
   public UserIsolationMode Mode
   {
      get
      {
         return (UserIsolationMode)this.GetAttributeValue("mode");
      }
      set
      {
         this.SetAttributeValue("mode", value);
      }
   }
}
