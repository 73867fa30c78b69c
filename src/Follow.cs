using UnityEngine;
using System;

/// <summary>
/// Класс определяющий поведение System.Single X, Y, Z
/// </summary>
[System.Serializable]
public class Follow
{
    private const float DefaultLerp = 1.0f;
    private const float DefaultError = 0.001f;

    public bool FullLock; // лочим по всем ооям
    public bool X; // координаты оси X будут синхронизированны
    public bool Y; // координаты оси Y будут синхронизированны
    public bool Z; // координаты оси Z будут синхронизированны

    public bool HardFollow = true; // Остановка lerp-ом, цель уровня точности движения 

    public float LerpX = DefaultLerp; // Ускорение (по умолчанию зависит от HardFollow)
    public float LerpY = DefaultLerp; // Ускорение (по умолчанию зависит от HardFollow)
    public float LerpZ = DefaultLerp; // Ускорение (по умолчанию зависит от HardFollow)

    public float Error = DefaultError; // минимальная дистанция за один кадр, для определения относится это к понятию lerp или новому "перемещения на считаных расст" (актуально если HardFollow == true)

    /// <summary>
    /// Puts the enabled axes of vec1 into res, or with HardFollow off moves them from vec2 toward
    /// vec1 by LerpX/Y/Z; returns false with no change when the squared distance is below Error.
    /// </summary>
    public bool Check(ref Vector3 vec1, ref Vector3 vec2, ref Vector3 res)
    {
        // расстояние между двумя точками
        Vector3 l = new Vector3(vec1.x - vec2.x, vec1.y - vec2.y, vec1.z - vec2.z);

        // квадрат расстояния между точками за один кадр
        float f = (l.x * l.x + l.y * l.y + l.z * l.z);

        // если расстояние мало, ничего не меняем
        if (f < Error)
        {
            return false;
        }

        // если смещение является полным
        if (HardFollow)
        {
            // полная синхронизация координат
            if (X)
                res.x = vec1.x;

            if (Y)
                res.y = vec1.y;

            if (Z)
                res.z = vec1.z;
        }
        // если смещение плавное используем Lerp
        else
        {
            // смещаемся
            if (X)
                res.x = vec2.x + l.x * LerpX;

            if (Y)
                res.y = vec2.y + l.y * LerpY;

            if (Z)
                res.z = vec2.z + l.z * LerpZ;
        }

        return true;
    }
}
