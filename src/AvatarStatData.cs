/// <summary>
/// The avatar's experience in its level and the experience the level needs, with the values the
/// HUD shows (the Fx values follow when the flying exp icons have landed).
/// </summary>
public class AvatarStatData
{
	public int Exp { get; set; }
	public int MaxExp { get; set; }

	public int FxExp { get; set; }
	public int FxMaxExp { get; set; }

	public void ResetFX()
	{
		FxExp = Exp;
		FxMaxExp = MaxExp;
	}
}
