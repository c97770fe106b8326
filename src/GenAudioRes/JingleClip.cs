namespace GenAudioRes
{
	/// <summary>
	/// ジングル. SoundManager plays each from Sounds/JINGLE/ by its name.
	/// </summary>
	public enum JingleClip
	{
		AbilityLvUp,
		ClassUp,
		ExpeditionFailed,
		GetBaseGirl,
		GetUnit,
		RaidLose,
		RaidWin,
	}
}
