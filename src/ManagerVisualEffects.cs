using UnityEngine;

///<summary> Менеджер быстргого вызова визуальных эффектов</summary>
public class ManagerVisualEffects : MonoBehaviour
{
    
}
