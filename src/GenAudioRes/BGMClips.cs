namespace GenAudioRes
{
	/// <summary>
	/// BGM. SoundManager plays each from Sounds/BGM/ by its name.
	/// </summary>
	public enum BGMClips
	{
		MainMenu,
		ADVJoyful,
		Battle,
		BossBattle,
		GetItem,
		Remodel,
		Sally,
		SallyMagma,
	}
}
