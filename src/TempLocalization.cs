/*
 * Holds EN and RU strings and yields RU when StaticData.RUL is true, otherwise EN, also through
 * implicit string conversion.
 */
using System;

[Serializable]
public class TempLocalization
{
    public string EN;
    public string RU;

    public static implicit operator string(TempLocalization text)
    {
        return text.Get;
    }

    public string Get
    {
        get
        {
            return StaticData.RUL ? RU : EN;
        }
    }
}
