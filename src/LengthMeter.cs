namespace Carton.Database.StagePiece
{
	// lengthMeter of a boss StageElement (Stage.loadStagePiece stops loading there)
	public enum LengthMeter
	{
		/// <summary>
		/// The values are the lengths themselves, not ordinals, so a new member needs its own
		/// explicit value.
		/// </summary>
		boss20 = 20,
		boss50 = 50,
	}
}
