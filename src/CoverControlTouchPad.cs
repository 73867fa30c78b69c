/*
 * Subclasses TouchPad for cover controls and adds no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoverControlTouchPad : TouchPad 
{
}
