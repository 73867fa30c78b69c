/// <summary>
/// Special effect contract: Init, play, stop, pause, resume, playing query and a TypeSpecialEffect.
/// </summary>
public interface ISpecialEffect
{
	void Init();

	void Play();

	void Stop();

	bool IsPlaying();

	void Pause();

	void Resume();

	TypeSpecialEffect Type { get; }
}
