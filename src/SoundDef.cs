/// <summary>
/// 編成画面のSE定義. UnitOrganizationSoundManager.SEClipsの並び順の番号.
/// </summary>
public static class SoundDef
{
	#region Definition
	/// <summary>
	/// SEの番号.
	/// </summary>
	public static class SEType
	{
		/// <summary>
		/// 決定.
		/// </summary>
		public const int SE_DETERMINATION = 3;
	}
	#endregion // Definition
}
