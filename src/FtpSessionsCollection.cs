using Microsoft.Web.Administration;

/// <summary>
/// Represents collection of FtpSessionElement
/// </summary>
internal sealed class FtpSessionsCollection : ConfigurationElementCollectionBase<FtpSessionElement>
{
}
