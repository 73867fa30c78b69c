/*
 * Options for one user dialog: text, sprites and labels for the main, accept and cancel parts,
 * plus ad and cancel-style flags.
 */
using UnityEngine;

namespace UserMessages
{
  public class UserMessageUIParams : DefaultUserMessageUIParams
  {
    public bool IgnoreMainOnly;
    public bool IsADS;
    public string main;
    public string cancel;
    public string accept;
    public Sprite mainSprite;
    public Sprite cancelSprite;
    public Sprite acceptSprite;
    public bool isAccept; // true - "принять"  false - "отменить"
    public TypeSpriteButton TypeCancel;
  }
}
