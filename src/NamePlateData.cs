using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// A name plate of the town: an artifact with a text written on it.
/// </summary>
public class NamePlateData : ArtifactData
{
    public string Desc { get; private set; }

    public void SetNamePlateDesc(string text)
    {
        Desc = text;
    }
}
