/// <summary>
/// Selects the local save backend. Assigning Type immediately calls ApplyType, which passes
/// StaticData.ChangeLocalDataSave a new SaveLoadGoogle as the loader only, a new SaveLoadApple as
/// both loader and saver, or two nulls for Default. Every assignment builds a fresh backend, even
/// when the value does not change. The static field starts as Default, but this class applies
/// nothing until Type is set.
/// </summary>
public class SaveLoadWrapper
{
    public enum TypeSaveLoad
    {
        Default,
        Google,
        Apple
    }

    private static TypeSaveLoad type;

    public static TypeSaveLoad Type
    {
        get { return type; }
        set
        {
            type = value;
            OnTypeChanged();
        }
    }

    private static void OnTypeChanged()
    {
        ApplyType();
    }

    private static void UseGoogle()
    {
        Type = TypeSaveLoad.Google;
    }

    private static void ApplyType()
    {
        switch (type)
        {
            case TypeSaveLoad.Default:
                SetDefault();
                break;
            case TypeSaveLoad.Google:
                SetGoogle();
                break;
            case TypeSaveLoad.Apple:
                SetApple();
                break;
        }
    }

    private static void SetDefault()
    {
        StaticData.ChangeLocalDataSave(null, null);
    }

    private static void SetGoogle()
    {
        var saveLoadGoogle = new SaveLoadGoogle();
        StaticData.ChangeLocalDataSave(saveLoadGoogle, null);
    }

    private static void SetApple()
    {
        var saveLoadApple = new SaveLoadApple();
        StaticData.ChangeLocalDataSave(saveLoadApple, saveLoadApple);
    }
}
