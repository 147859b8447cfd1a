/// <summary>
/// The advert letter box that the town drops on a free cell.
/// </summary>
public class LetterAdvertController : AdvertController<LetterAdvertObject>
{
	public LetterAdvertController(GridPos gridPos)
		: base(IdentifierType.LetterAdvert, "LetterAdvert", gridPos)
	{
	}
}
