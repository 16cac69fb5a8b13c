/*
 * Sets the serverAutoStart attribute; the property is write-only.
 */
using Microsoft.Web.Administration;

internal sealed class FtpServerElement : ConfigurationElement
{
   public bool ServerAutoStart
   {
      set
      {
         this.SetAttributeValue("serverAutoStart", value);
      }
   }
}
