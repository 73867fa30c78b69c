/*
 * Serves saved key-value strings from a dictionary that OnDataLoaded fills by parsing bytes
 * through StaticData.UploadLiveData before it calls StaticData.LoadPD. The constructor registers
 * the end-of-save and load callbacks on StaticData.
 */
using System.Collections.Generic;

public class SaveLoadGoogle : ILocalLoad<string, string>
{
    private Dictionary<string, string> data;

    public SaveLoadGoogle()
    {
        StaticData.EndSavePD -= OnEndSave;
        StaticData.EndSavePD += OnEndSave;
        StaticData.AddActionForLoad(OnLoad);
    }

    private void OnEndSave()
    {
    }

    private void OnLoad()
    {
    }

    private void OnDataLoaded(byte[] bytes)
    {
        data = StaticData.UploadLiveData(bytes);
        StaticData.LoadPD();
    }

    public void DeleteElement(string key)
    {
        data.Remove(key);
    }

    /// <summary>
    /// Returns defaultValue for any key that is not in the loaded data.
    /// </summary>
    public string Get(string key, string defaultValue)
    {
        string value;
        return data.TryGetValue(key, out value) ? value : defaultValue;
    }
}
