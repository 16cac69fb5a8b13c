/*
 * Collection of MIME map entries pairing a file extension with a MIME type, with an insert and a
 * snapshot as a dictionary.
 */
using System.Collections.Generic;
using Microsoft.Web.Administration;

internal sealed class MimeMapCollection : ConfigurationElementCollectionBase<MimeTypeElement>
{
    public MimeTypeElement Add(string fileExtension, string mimeType)
    {
        MimeTypeElement element = base.CreateElement();
        element.fileExtension = fileExtension;
        element.mimeType = mimeType;
        return base.Add(element);
    }

   public Dictionary<string, MimeTypeElement> getAsDictionary()
   {
      Dictionary<string, MimeTypeElement> dictionary = new Dictionary<string, MimeTypeElement>();
      foreach (MimeTypeElement element in this)
      {
          // Keys are lower-cased, so ".TXT" and ".txt" collapse into one ".txt" key holding
          // whichever entry comes later in the list.
          dictionary[element.fileExtension.ToLower()] = element;
      }
      return dictionary;
   }

    protected sealed override MimeTypeElement CreateNewElement(string elementTagName)
    {
        return new MimeTypeElement();
    }
}
