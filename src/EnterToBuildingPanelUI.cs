/*
 * An empty subclass of IPanelElementUI that adds no members of its own.
 */
using UnityEngine;

public class EnterToBuildingPanelUI : IPanelElementUI
{

}
