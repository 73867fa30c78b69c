/*
 * Traffic light colours red, yellow and green, plus NoLights as a fourth value.
 */
namespace TrafficLightSpace
{
    public enum TrafficLightType
    {
        Red,
        Yellow,
        Green,
        NoLights
    }
}
