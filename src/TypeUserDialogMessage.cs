/// <summary>
/// Dialog message layouts: empty or with an image. Empty is the default.
/// </summary>
public enum TypeUserDialogMessage
{
    Empty,
    WithImage
}
