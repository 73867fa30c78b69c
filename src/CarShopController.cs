/*
 * Picks one entry of Shops as the current car shop, by its entrance object or its entrance ID, and
 * computes car spawn points around that shop's CarGeneratePoint.
 */
using UnityEngine;
using UnityEngine.Events;

public class CarShopController : MonoBehaviour {
  public CarShopCoordinates[] Shops;
  CarShopCoordinates currentShop;
  int countNPC;

  public static CarShopController Instance { get; private set; }

  void Awake() {
    Instance = this;
  }



  /// <summary>
  /// Clear runs before the search, so if no entry matches, currentShop keeps its cleared entrance
  /// and spawn point.
  /// </summary>
  public void Init(MapInteractiveObject EnterToShop) {
    Clear();
    countNPC = 0;
    foreach (var item in Shops)
    {
      if (item.EnterToShop.Equals(EnterToShop))
      {
        currentShop = item;
        break;
      }
    }
  }

  public void Init(int noShopID) {
    Clear();
    countNPC = 0;
    foreach (CarShopCoordinates item in Shops) {
      if (item.EnterToShop.ID == noShopID) {
        currentShop = item;
        break;
      }
    }
  }

  void Clear() {
    currentShop.EnterToShop = null;
    currentShop.CarGeneratePoint = null;
  }

  public GameObject TryReturnCar(CarsKinds carClass, Vector3 position, Quaternion rotation) {
    return null;
  }

  public void LoadCar(CarsKinds carClass) {

  }

  Vector3 GetPositionForCreateNewCar(float x, float z) {
    // Swapping keeps x at most z for Random.Range; equal bounds are widened by 0.1 each way, so 3
    // and 3 become 2.9 and 3.1.
    if (x > z) { float a = x; x = z; z = a; }
    else if (x == z) { x -= 0.1f; z += 0.1f; }

    return currentShop.CarGeneratePoint.position + new Vector3(Random.Range(x, z), 0, Random.Range(x, z));
  }

  Vector3 GetPositionForCreateNewCar(int countCar) {
    Vector3 pos = currentShop.CarGeneratePoint.position;
    // Offsets follow countCar: 3 gives (0,0,8), 5 gives (4,0,16), and any remainder of 1 gives
    // (4,0,0).
    switch (countCar % 3) {
    case 1: pos += new Vector3(4, 0, 0); break;
    case 2: pos += new Vector3(4, 0, 8 * (countCar / 3 + 1)); break;
    default: pos += new Vector3(0, 0, 8 * (countCar / 3)); break;
    }
    return pos;
  }
}
