/*
 * Runs the element's Flush configuration method through a freshly created method instance.
 */
using Microsoft.Web.Administration;

internal sealed class FtpCredentialsCacheElement : ConfigurationElement
{
   public void Flush()
   {
      this.Methods["Flush"].CreateInstance().Execute();
   }
}
