/*
 * Gives typed access to the basic and anonymous authentication child elements; each property read
 * asks the base element for the named child again rather than keeping it in a field.
 */
using Microsoft.Web.Administration;

internal sealed class AuthenticationElement : ConfigurationElement
{
   public BasicAuthenticationElement BasicAuthentication
   {
      get
      {
         return (BasicAuthenticationElement)(this.GetChildElement("basicAuthentication", typeof(BasicAuthenticationElement)));
      }
   }

   public AnonymousAuthenticationElement AnonymousAuthentication
   {
      get
      {
         return (AnonymousAuthenticationElement)(this.GetChildElement("anonymousAuthentication", typeof(AnonymousAuthenticationElement)));
      }
   }
}
