/// <summary>
/// The panel buttons in an attack button's group (ButtonAttack), by their ids there: the sniper's
/// aim (the second attack button, shown in the scope) and the jump.
/// </summary>
public enum TabPanelButtons
{
    Aim = 1,
    Jump = 2
}
