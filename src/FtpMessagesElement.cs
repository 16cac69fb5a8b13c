/*
 * Writes the FTP greeting message, which this class cannot read back, or deletes that attribute
 * altogether.
 */
using Microsoft.Web.Administration;

internal sealed class FtpMessagesElement : ConfigurationElement
{
   public string GreetingMessage
   {
      set
      {
         this.SetAttributeValue("greetingMessage", value);
      }
   }

   public void RemoveGreetingMessageAttribute()
   {
      this.GetAttribute("greetingMessage").Delete();
   }
}
