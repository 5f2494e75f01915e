/*
 * Enum that tells a base-class object (0) from a subclass object (1).
 */
namespace RenleRa.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass = 0,
        SubClass = 1,
    }
}
