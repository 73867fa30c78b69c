/*
 * Serializable spawn zone whose rotation is built from Rotation's Euler angles on the first Qua
 * read, then cached.
 */
using UnityEngine;

[System.Serializable]
public class InteractiveCreateZone {
  bool isQua;
  Quaternion qua;

  public Quaternion Qua
  {
    get {
      if (!isQua) { SetQua(); }
      return qua;
    }
  }

  public int ID;
  public Vector3 PositionTriggerZone, Position;
  public Vector3 Center, HalfSize, Rotation;

  public void SetQua() {
    isQua = true;
    qua = Quaternion.Euler(Rotation);
  }
}
