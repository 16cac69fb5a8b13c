/*
 * Typed wrapper over a basic authentication configuration element that maps properties onto the
 * enabled, defaultLogonDomain and logonMethod attributes; the getters cast the stored object, so a
 * value of another type makes the read throw.
 */
using System;
using Microsoft.Web.Administration;

internal sealed class BasicAuthenticationElement : ConfigurationElement
{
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
   
   public string DefaultLogonDomain
   {
      get
      {
         return (string)this.GetAttributeValue("defaultLogonDomain");
      }
      set
      {
         this.SetAttributeValue("defaultLogonDomain", value);
      }
   }

   public Enum LogonMethod
   {
      set
      {
         this.SetAttributeValue("logonMethod", value);
      }
   }
}
