/*
 * Get returns null for any key without reading the text table.
 */
using System.Collections;

public class LocalizationText
{
    private readonly Hashtable texts = new Hashtable(1000);

    public static string Get(string key)
    {
        return null;
    }

    private void Load()
    {
    }
}
