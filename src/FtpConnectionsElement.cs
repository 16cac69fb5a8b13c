/*
 * Typed access to the FTP maxConnections limit as an unsigned integer, with a way to delete the
 * attribute instead of writing a value.
 */
using Microsoft.Web.Administration;

internal sealed class FtpConnectionsElement : ConfigurationElement
{
   public uint MaxConnections
   {
      get
      {
         return (uint)this.GetAttributeValue("maxConnections");
      }
      set
      {
         this.SetAttributeValue("maxConnections", value);
      }
   }

   public void RemoveMaxConnectionsAttribute()
   {
      this.GetAttribute("maxConnections").Delete();
   }
}
