/*
 * Shows a health slider for one car at a time. Set subscribes to the car's CarLife Change and
 * OnDeath events and fills in the slider's starting value. ProcessCarChange updates the slider on
 * each health change, and Clear unsubscribes and hides the bar when the car dies, goes inactive or
 * is replaced. The car references are static, so every instance shares them, while only the first
 * instance that has a slider becomes Instance. Each frame the slider is shown only while the
 * vehicle returned by the player's car control is the tracked car.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarHPBar : MonoBehaviour
{

    public static CarHPBar Instance;

    [SerializeField] private Slider carHPSlider;

    private static GameObject car;
    private static CarLife carLife;
    private static VehicleInfo carInfo;
    private static IPassengers carPasInterface;

    void Awake()
    {
        // Without a slider the component disables itself before it can claim Instance.
        if (!carHPSlider)
        {
            enabled = false;
            return;
        }

        if (!Instance)
            Instance = this;
        else
        {
            enabled = false;
            return;
        }

        // The bar stays hidden until Set gives it a car.
        gameObject.SetActive(false);
    }

    void Update()
    {
        DrawFriend();
    }

    void DrawFriend()
    {
        if (!car || !car.activeSelf)
            Clear();

        if (Player.Info.GetCarControl.AAAAAAAAAAAAAApo() != carInfo)
        {
            if (carHPSlider.gameObject.activeSelf)
                carHPSlider.gameObject.SetActive(false);
        }
        else
        {
            if (!carHPSlider.gameObject.activeSelf)
                carHPSlider.gameObject.SetActive(true);
        }
    }

    public void Set(GameObject _car)
    {
        if (car != _car)
        {
            // Clearing first detaches the handlers from the old CarLife, so that car no longer
            // moves this slider.
            if (car || carLife)
                Clear();

            car = _car;
            carLife = GetCarLife();
            carInfo = GetCarNetObj();
            carLife.Change += ProcessCarChange;
            carLife.OnDeath += ProcessCarDeath;
            if (carHPSlider)
                carHPSlider.value = carLife.HealthPoints / carLife.MaxLifes;


            gameObject.SetActive(true);
        }
    }

    public CarLife GetCarLife()
    {
        if (car)
            return car.GetComponent<CarLife>();
        return null;
    }

    public VehicleInfo GetCarNetObj()
    {
        if (car)
            return car.GetComponent<VehicleInfo>();
        return null;
    }

    void ProcessCarDeath(GameObject obj)
    {
        Clear();
    }

    public void Clear()
    {
        if (carLife)
        {
            carLife.Change -= ProcessCarChange;
            carLife.OnDeath -= ProcessCarDeath;
            carLife = null;
            carInfo = null;
        }

        if (car)
            car = null;

        // Deactivating the object also stops Update, so nothing runs until Set activates it again.
        gameObject.SetActive(false);
    }

    void ProcessCarChange(object p1, LifeArgs p2)
    {
        if (carHPSlider)
            carHPSlider.value = p2.Health.Value / p2.Health.Max;
    }
}
