/*
 * Four splash tutorial kinds: car driving, car seat, moving and the plus button.
 */
namespace PrilaVan
{
    public enum SplashTutorialType
    {
        CarDrive,
        CarSeat,
        Moving,
        PlusButton
    }
}
