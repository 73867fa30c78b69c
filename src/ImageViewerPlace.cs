/// <summary>
/// Image viewer places: before the game panel, after the game panel, or after the pause panel.
/// </summary>
public enum ImageViewerPlace
{
	BeforeGamePanel,
	AfterGamePanel,
	AfterPausePanel
}
