/// <summary>
/// The avatar's coins, hearts and crystals, and the amounts the HUD shows (the Fx values follow
/// the real ones when the flying icons have landed).
/// </summary>
public class AvatarMoneyData
{
	public int Coin { get; set; }
	public int Heart { get; set; }
	public int Crystal { get; set; }

	public int FxCoin { get; set; }
	public int FxHeart { get; set; }
	public int FxCrystal { get; set; }

	public void ResetFX()
	{
		FxCoin = Coin;
		FxHeart = Heart;
		FxCrystal = Crystal;
	}
}
