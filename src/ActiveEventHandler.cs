/// <summary>
/// Event handler delegate that takes a sender and ActiveEventArgs and returns nothing.
/// </summary>
public delegate void ActiveEventHandler(object sender, ActiveEventArgs args);
