/*
 * Serializable tutorial step: the element to highlight, its animation type, a byte subtype, and
 * RuEn strings.
 */
using UnityEngine;

[System.Serializable]
public struct TutorialStep
{
    public TutorialElement HighlightedElement;
    public AnimationsInCanvas.TypeAnimation ElementAnimationType;
    public byte SubType;
    public string[] RuEn;
}
