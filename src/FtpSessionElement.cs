/*
 * Typed view of one FTP session: byte counters, client address, current and previous commands,
 * error status, identifiers and user name, each mapped to the attribute of the same camel-case
 * name. Terminate runs the element's Terminate configuration method through a new method instance.
 * Times are kept as strings and never parsed.
 */
using Microsoft.Web.Administration;

internal sealed class FtpSessionElement : ConfigurationElement
{
   /// <summary>
   /// Byte counters are read as long; the unboxing cast throws if the stored value is boxed as any
   /// other numeric type, such as an int.
   /// </summary>
   public long bytesReceived
   {
      get
      {
         return (long)this.GetAttributeValue("bytesReceived");
      }
      set
      {
         this.SetAttributeValue("bytesReceived", value);
      }
   }
   
   public long bytesSent
   {
      get
      {
         return (long)this.GetAttributeValue("bytesSent");
      }
      set
      {
         this.SetAttributeValue("bytesSent", value);
      }
   }

   public string clientIp
   {
      get
      {
         return (string)this.GetAttributeValue("clientIp");
      }
      set
      {
         this.SetAttributeValue("clientIp", value);
      }
   }
   
   /// <summary>
   /// Start times come back as the raw string the attribute holds; a caller that needs a DateTime
   /// must parse it itself.
   /// </summary>
   public string commandStartTime
   {
      get
      {
         return (string)this.GetAttributeValue("commandStartTime");
      }
      set
      {
         this.SetAttributeValue("commandStartTime", value);
      }
   }
   
   public string currentCommand
   {
      get
      {
         return (string)this.GetAttributeValue("currentCommand");
      }
      set
      {
         this.SetAttributeValue("currentCommand", value);
      }
   }
   
   /// <summary>
   /// Read as uint, so the unboxing cast needs the stored value to be exactly that type.
   /// </summary>
   public uint lastErrorStatus
   {
      get
      {
         return (uint)this.GetAttributeValue("lastErrorStatus");
      }
      set
      {
         this.SetAttributeValue("lastErrorStatus", value);
      }
   }
   
   public string previousCommand
   {
      get
      {
         return (string)this.GetAttributeValue("previousCommand");
      }
      set
      {
         this.SetAttributeValue("previousCommand", value);
      }
   }
   
   public string sessionId
   {
      get
      {
         return (string)this.GetAttributeValue("sessionId");
      }
      set
      {
         this.SetAttributeValue("sessionId", value);
      }
   }
   
   public string sessionStartTime
   {
      get
      {
         return (string)this.GetAttributeValue("sessionStartTime");
      }
      set
      {
         this.SetAttributeValue("sessionStartTime", value);
      }
   }
   
   public string userName
   {
      get
      {
         return (string)this.GetAttributeValue("userName");
      }
      set
      {
         this.SetAttributeValue("userName", value);
      }
   }

   public void Terminate()
   {
      this.Methods["Terminate"].CreateInstance().Execute();
   }
}
