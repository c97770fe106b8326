namespace GenAudioRes
{
	/// <summary>
	/// 効果音. SoundManager plays each from Sounds/SE/ by its name.
	/// </summary>
	public enum SEClips
	{
		DecideNormal,
		Cancel,
		NGAct,
		Invest,
		ScoreUP,
		ScoreUPEnd,
	}
}
