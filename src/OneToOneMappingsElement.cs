/*
 * Typed wrapper over a one-to-one mapping holding a user name, a certificate string and an enabled
 * flag.
 */
using Microsoft.Web.Administration;

internal sealed class OneToOneMappingsElement : ConfigurationElement
{
   public string UserName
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

   public string Certificate
   {
      get
      {
         return (string)this.GetAttributeValue("certificate");
      }
      set
      {
         this.SetAttributeValue("certificate", value);
      }
   }

   /// <summary>
   /// Set-only: the value is written to the password attribute and no property reads it back.
   /// </summary>
   public string Password
   {
      set
      {
         this.SetAttributeValue("password", value);
      }
   }

   public bool Enabled
   {
      get
      {
         return (bool)this.GetAttributeValue("enabled");
      }
      set
      {
         this.SetAttributeValue("enabled", value);
      }
   }
}
