/*
 * Interactive building that exposes an icon and a welcome message and is activated by an integer
 * ID.
 */
using UnityEngine;

public interface IBuildingInteractive
{
    Sprite Icon { get; }
    string WelcomeMessage { get; }
    void ActiveByID(int ID);
}
