namespace PrilaVan
{
    /// <summary>
    /// Marks a script that CopyScriptsToPrefab leaves on its own object instead of copying it.
    /// </summary>
    public interface INonCopybleScript
    {
    }
}
