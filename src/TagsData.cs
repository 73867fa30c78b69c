/*
 * String constants for Unity object tags: the player, wrecks and three surface materials.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class TagsData
{
    //Теги
    public const string PlayerTag = "Player";
    public const string WreckTag = "Wreck";
    public const string Concrete = "Concrete";
    public const string Metal = "Metal";
    public const string Wood = "Wood";
}
