/*
 * Typed wrapper over a caching profile entry that holds an extension, a kernel cache policy and a
 * duration; values are stored as given, and on read Duration comes back as a TimeSpan and
 * KernelCachePolicy as the CachePolicyType enum.
 */
using System;
using Microsoft.Web.Administration;

internal sealed class CachingProfileElement : ConfigurationElement
{
    public string Extension
    {
      get
      {
         return (string)this.GetAttributeValue("extension");
      }
      set
      {
         this.SetAttributeValue("extension", value);
      }
    }

    public CachePolicyType KernelCachePolicy
    {
      get
      {
         return (CachePolicyType)this.GetAttributeValue("kernelCachePolicy");
      }
      set
      {
         this.SetAttributeValue("kernelCachePolicy", value);
      }
    }

    public TimeSpan Duration
    {
      get
      {
         return (TimeSpan)this.GetAttributeValue("duration");
      }
      set
      {
         this.SetAttributeValue("duration", value);
      }
    }
}
