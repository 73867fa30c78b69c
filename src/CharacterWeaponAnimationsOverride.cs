using UnityEngine;

/// <summary>
/// дополнительные анимации, привязанные к оружию.
/// </summary>
public class CharacterWeaponAnimationsOverride : MonoBehaviour
{
}
