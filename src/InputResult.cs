/// <summary>
/// What a UI state did with an input: Fallback lets the default handling run, Override takes it,
/// OverrideAndReturn takes it and stops the input manager from looking further this frame.
/// </summary>
public enum InputResult
{
	Fallback,
	Override,
	OverrideAndReturn,
}
