/// <summary>
/// The outcome of a question prompt: yes, no, cancel or none.
/// </summary>
public enum QuestionResult
{
	None,
	Yes,
	No,
	Cancel,
}
