/*
 * Typed wrapper over FTP SSL settings: control- and data-channel policies cast to their own enum
 * types, and the server certificate named by a hash string and a certificate store name.
 */
using Microsoft.Web.Administration;

internal sealed class FtpSslElement : ConfigurationElement
{
   public ControlChannelPolicyType ControlChannelPolicy
   {
      get
      {
         return (ControlChannelPolicyType)this.GetAttributeValue("controlChannelPolicy");
      }
      set
      {
         this.SetAttributeValue("controlChannelPolicy", value);
      }
   }

   public DataChannelPolicyType DataChannelPolicy
   {
      get
      {
         return (DataChannelPolicyType)this.GetAttributeValue("dataChannelPolicy");
      }
      set
      {
         this.SetAttributeValue("dataChannelPolicy", value);
      }
   }

   /// <summary>
   /// The hash and store name are plain strings written as given; nothing here checks that such a
   /// certificate exists in that store.
   /// </summary>
   public string ServerCertHash
   {
      get
      {
         return (string)this.GetAttributeValue("serverCertHash");
      }
      set
      {
         this.SetAttributeValue("serverCertHash", value);
      }
   }

   public string ServerCertStoreName
   {
      get
      {
         return (string)this.GetAttributeValue("serverCertStoreName");
      }
      set
      {
         this.SetAttributeValue("serverCertStoreName", value);
      }
   }
}
