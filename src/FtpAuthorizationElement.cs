/*
 * Typed wrapper over one FTP authorization rule with its access type, roles, users and
 * permissions; the two enum-typed properties cast the stored attribute value to FtpAccessType and
 * FtpPermissions on read and pass the enum through unchanged on write, while roles and users stay
 * plain strings.
 */
using Microsoft.Web.Administration;

internal sealed class FtpAuthorizationElement : ConfigurationElement
{
   public FtpAccessType AccessType
   {
      get
      {
         return (FtpAccessType)this.GetAttributeValue("accessType");
      }
      set
      {
         this.SetAttributeValue("accessType", value);
      }
   }

   public string Roles
   {
      get
      {
         return (string)this.GetAttributeValue("roles");
      }
      set
      {
         this.SetAttributeValue("roles", value);
      }
   }

   public string Users
   {
      get
      {
         return (string)this.GetAttributeValue("users");
      }
      set
      {
         this.SetAttributeValue("users", value);
      }
   }

   public FtpPermissions Permissions
   {
      get
      {
         return (FtpPermissions)this.GetAttributeValue("permissions");
      }
      set
      {
         this.SetAttributeValue("permissions", value);
      }
   }
}
