using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// A name plate of the town: an artifact with a text written on it.
/// </summary>
public class NamePlateData : ArtifactData
{
    public string NamePlateDesc { get; private set; }

    /// <summary>
    /// The plate's number as a field decoration.
    /// </summary>
    public long ArtifactID
    {
        get { return FieldDecoID; }
    }

    public void SetNamePlateDesc(string text)
    {
        NamePlateDesc = text;
    }
}
