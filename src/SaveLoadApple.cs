/*
 * Implements the local load and save interfaces with empty bodies: Get returns null, Set stores
 * nothing, and DeleteElement passes an empty value to Set.
 */
using UnityEngine;

public class SaveLoadApple : ILocalLoad<string, string>, ILocalSave<string>
{
    public SaveLoadApple()
    {
        StaticData.EndSavePD -= OnEndSave;
        StaticData.EndSavePD += OnEndSave;
    }

    public void DeleteElement(string key)
    {
        Set(key, string.Empty);
    }

    private void OnEndSave()
    {
    }

    public string Get(string key, string defaultValue)
    {
        return null;
    }

    public void Set(string key, string value)
    {
    }
}
