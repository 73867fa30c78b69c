/*
 * Holds vehicle-entry prompt strings in static fields, which stay null until LangChanged fills
 * them with Russian or English text chosen by StaticData.RUL.
 */
using UnityEngine;

public class ConstStrings
{
    public static string GetInCar;
    public static string GetInMoto;
    public static string GetInVeh;
    public static void LangChanged()
    {
        GetInCar = StaticData.RUL ? "Сядь в тачку" : "Get in the car";
        GetInMoto = StaticData.RUL ? "Сядь на мотоцикл" : "Get on the motorcycle";
        GetInVeh = StaticData.RUL ? "Сядь в траспорт" : "Get in the vehicle";
    }
}
