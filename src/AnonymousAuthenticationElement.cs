/*
 * Typed wrapper over an anonymous authentication configuration element: each property reads or
 * writes one named attribute through the base element's GetAttributeValue and SetAttributeValue,
 * and each getter casts the stored object to the property type.
 */
using System;
using Microsoft.Web.Administration;

internal sealed class AnonymousAuthenticationElement : ConfigurationElement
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

   /// <summary>
   /// Set-only and typed as the base Enum, so any enum value the caller passes is written as given.
   /// </summary>
   public Enum LogonMethod
   {
      set
      {
         this.SetAttributeValue("logonMethod", value);
      }
   }

   public string Password
   {
      set
      {
         this.SetAttributeValue("password", value);
      }
   }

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
}
