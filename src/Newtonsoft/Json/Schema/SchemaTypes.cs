/*
 * Options for filling a missing schema id, and a handler for validation events.
 */
namespace Newtonsoft.Json.Schema
{
    public enum UndefinedSchemaIdHandling
    {
        None = 0,
        UseTypeName = 1,
        UseAssemblyQualifiedName = 2,
    }

    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
