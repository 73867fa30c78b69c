/// <summary>
/// Takes a CharacterInfo through InitContainer but ignores it entirely.
/// </summary>
public class CharacterAnim : ImprovedLifeControl, IContainerInit<CharacterInfo>
{
    public void InitContainer(CharacterInfo container) { }

}
