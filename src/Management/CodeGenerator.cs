/*
 * Returns a new code made of a fixed prefix and a GUID's 32 hyphen-free hex digits.
 */
namespace PublisherBackend.LinksGenerator.Group.Management;

public static class CodeGenerator
{
    public static string GenerateCode()
    {
        return "blq_" + Guid.NewGuid().ToString("N");
    }
}
