/// <summary>
/// A bed or the like: a character lies on it.
/// </summary>
public class TraitPropActionPointLie : TraitPropActionPoint
{
}
