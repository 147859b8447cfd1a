/// <summary>
/// The pond-fishing alerts that FloatingPondMessage shows; CutCoil is the line snapping.
/// </summary>
public enum PondAlertMessageType
{
	None,
	CutCoil,
}
