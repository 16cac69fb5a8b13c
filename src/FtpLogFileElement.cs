/*
 * Typed wrapper over FTP log file settings: the directory as a string and the extended log field
 * flags cast to LogExtFileFlagsType.
 */
using Microsoft.Web.Administration;

internal sealed class FtpLogFileElement : ConfigurationElement
{
   public string Directory
   {
      get
      {
         return (string)this.GetAttributeValue("directory");
      }
      set
      {
         this.SetAttributeValue("directory", value);
      }
   }

   public LogExtFileFlagsType LogExtFileFlags
   {
      get
      {
         return (LogExtFileFlagsType)this.GetAttributeValue("logExtFileFlags");
      }
      set
      {
         this.SetAttributeValue("logExtFileFlags", value);
      }
   }
}
