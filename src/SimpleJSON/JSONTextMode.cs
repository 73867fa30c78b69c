/*
 * JSON text layout, compact or indented. Compact is the default.
 */
namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
