public partial class CharacterBase
{
	/// <summary>
	/// Returns hpPercent unchanged; no scaling or clamping happens here.
	/// </summary>
	public float GetHpRatio()
	{
		return hpPercent;
	}
}
