/*
 * Collection of IP security restriction entries with a lookup and an insert by address and subnet
 * mask.
 */
using Microsoft.Web.Administration;

internal sealed class IpSecurityRestrictionCollection : ConfigurationElementCollectionBase<IpSecurityRestrictionElement>
{
    public IpSecurityRestrictionElement Get(string ipAddress, string subnetMask)
    {
        foreach (IpSecurityRestrictionElement element in this)
        {
            // Both comparisons ignore case, and entries that carry a domain name are skipped, so
            // only address-based rules match; with several matches the first in list order wins.
            if ((((string.Compare(element.IpAddress, ipAddress, true) == 0) && (string.Compare(element.SubnetMask, subnetMask, true) == 0)) && (string.IsNullOrEmpty(element.DomainName))))
            {
                return element;
            }
        }
        return null;
    }

   public IpSecurityRestrictionElement Add(string ipAddress, string subnetMask)
   {
      IpSecurityRestrictionElement element = base.CreateElement();
      element.IpAddress = ipAddress;
      element.SubnetMask = subnetMask;
      return base.Add(element);
   }

   protected sealed override IpSecurityRestrictionElement CreateNewElement(string elementTagName)
   {
      return new IpSecurityRestrictionElement();
   }
}
