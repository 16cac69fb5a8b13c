/*
 * Tests the static helpers of Module1 that need no configuration: turning a prefix length into a
 * mask, converting host names to ASCII, building exception text, and joining, trimming and
 * comparing virtual and physical paths. The assembly attribute in this file turns off parallel
 * test runs for the whole test assembly, so the tests from every file run one at a time.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ModuleTests
{
    [Fact]
    public unsafe void PrefixLengthBecomesMaskOfTheAddressFamily()
    {
        // A prefix length becomes a mask of the address's family: 20 bits are two full octets of
        // 255 plus four bits in the third, 11110000, which is 240.
        Assert.Equal("255.255.240.0", Module1.ConvertMaskToAddress(null, "10.0.0.1", "20"));
        Assert.Equal("255.255.255.255", Module1.ConvertMaskToAddress(null, "10.0.0.1", "32"));
        Assert.Equal("0.0.0.0", Module1.ConvertMaskToAddress(null, "10.0.0.1", "0"));
        // For IPv6 the same rule works in 16-bit groups: 57 bits are three full ffff groups and
        // nine bits more, 1111111110000000, which is ff80.
        Assert.Equal("ffff:ffff:ffff:ff80::", Module1.ConvertMaskToAddress(null, "fe80::1", "57"));
        Assert.Equal("::", Module1.ConvertMaskToAddress(null, "fe80::1", "0"));
    }

    [Fact]
    public unsafe void MaskThatIsNoValidPrefixComesBackUnchanged()
    {
        // Lengths above the family's bit count, negative lengths, a mask already in address form
        // and an address that does not parse all come back unchanged.
        Assert.Equal("33", Module1.ConvertMaskToAddress(null, "10.0.0.1", "33"));
        Assert.Equal("129", Module1.ConvertMaskToAddress(null, "fe80::1", "129"));
        Assert.Equal("-1", Module1.ConvertMaskToAddress(null, "10.0.0.1", "-1"));
        Assert.Equal("255.255.0.0", Module1.ConvertMaskToAddress(null, "10.0.0.1", "255.255.0.0"));
        Assert.Equal("16", Module1.ConvertMaskToAddress(null, "not-an-ip", "16"));
        Assert.Equal("255.255.0.0", Module1.ReturnMask(null, "10.0.0.1", "255.255.0.0"));
    }

    [Fact]
    public void HostNamesAreConvertedToAscii()
    {
        Assert.Equal("xn--bcher-kva.example", Module1.NormalizeHostName("bücher.example"));
        Assert.Equal("www.example.com", Module1.NormalizeHostName("www.example.com"));
        // The wildcard, the empty string and null all give an empty string.
        Assert.Equal("", Module1.NormalizeHostName("*"));
        Assert.Equal("", Module1.NormalizeHostName(""));
        Assert.Equal("", Module1.NormalizeHostName(null));
        // A name beginning with (default) is returned as it is, without ASCII conversion.
        Assert.Equal("(default)bücher", Module1.NormalizeHostName("(default)bücher"));
    }

    [Fact]
    public void ExceptionTextJoinsInnerMessagesOutermostFirst()
    {
        Exception e;
        try
        {
            throw new InvalidOperationException("outer", new ArgumentException("inner", new Exception("innermost")));
        }
        catch (Exception ex)
        {
            e = ex;
        }
        string text = Module1.getExceptionMessage(e);
        // Messages are joined outermost first with CRLF; the module name and exception type follow
        // on LF-ended lines, and the thrown exception's stack trace supplies the test method name.
        Assert.StartsWith("outer\r\ninner\r\ninnermost\nIn Program.Tests module \nException type: System.InvalidOperationException\n", text);
        Assert.Contains(nameof(ExceptionTextJoinsInnerMessagesOutermostFirst), text);
        // An exception that was never thrown has no module, so the module name is empty.
        Assert.StartsWith("alone\nIn  module", Module1.getExceptionMessage(new Exception("alone")));
    }

    [Fact]
    public void VirtualPathsAreNormalizedAndJoined()
    {
        // Backslashes become slashes and a trailing slash is dropped, while a path of only slashes
        // becomes /.
        Assert.Equal("/a/b", Module1.normalizeVirtualPath("\\a\\b\\"));
        Assert.Equal("/", Module1.normalizeVirtualPath("//"));
        Assert.Equal("Site/a/b", Module1.makeLocation("Site", "/a/b/"));
        Assert.Equal("Site", Module1.makeLocation("Site", "/"));
        // An empty site name gives an empty location whatever the path.
        Assert.Equal("", Module1.makeLocation("", "/a"));
        Assert.Equal("app/dir", Module1.getChildVirtualDirectoryPath("/app/", "\\dir"));
        Assert.Equal("", Module1.getChildVirtualDirectoryPath("/", "/"));
    }

    [Fact]
    public void RelativeVirtualPathIsNullOutsideTheParent()
    {
        // The parent prefix is matched without regard to case.
        Assert.Equal("/b/c", Module1.getRelativeVirtualDirectoryPath("/A", "/a/b/c"));
        Assert.Equal("/", Module1.getRelativeVirtualDirectoryPath("/a", "/a/"));
        Assert.Equal("/a", Module1.getRelativeVirtualDirectoryPath("/", "/a"));
        // /app is a text prefix of /application but not a parent segment, so the result is null.
        Assert.Null(Module1.getRelativeVirtualDirectoryPath("/app", "/application"));
    }

    [Fact]
    public void RelativePhysicalPathIsNullOutsideTheParent()
    {
        // Case, slash direction and a trailing separator are ignored; the result uses backslashes
        // and is empty when both paths are the same directory.
        Assert.Equal("sub\\dir", Module1.getRelativePhysicalDirectoryPath("C:\\www", "c:/WWW/sub/dir/"));
        Assert.Equal("", Module1.getRelativePhysicalDirectoryPath("C:\\www", "C:\\www"));
        Assert.Null(Module1.getRelativePhysicalDirectoryPath("C:\\www", "C:\\www2"));
    }

    [Fact]
    public void ParentPathAndOneLevelDeeper()
    {
        Assert.Equal("/a", Module1.getVirtualDirectoryParentPath("/a/b/"));
        Assert.Equal("/", Module1.getVirtualDirectoryParentPath("/a"));
        // The root has no parent, and neither has null.
        Assert.Null(Module1.getVirtualDirectoryParentPath("/"));
        Assert.Null(Module1.getVirtualDirectoryParentPath(null));
        Assert.True(Module1.isPathOneLevelDeeper("/a", "/a/b"));
        Assert.False(Module1.isPathOneLevelDeeper("/a", "/a"));
        // Only a direct child counts; equal paths and grandchildren do not.
        Assert.False(Module1.isPathOneLevelDeeper("/a", "/a/b/c"));
        Assert.False(Module1.isPathOneLevelDeeper("/a", "/b/c"));
    }
}
