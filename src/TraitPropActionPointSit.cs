/// <summary>
/// A seat: a character sits on it.
/// </summary>
public class TraitPropActionPointSit : TraitPropActionPoint
{
}
