/// <summary>
/// The talk lines of the characters, in the player's language, read from Resources
/// "Blueprint/Dialog" like the design tables; Reset drops them so they are read again (after a
/// change of language).
/// </summary>
public class DialogStorage : MetaDataManager
{
	private static DialogStorage instance;

	public static DialogStorage Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DialogStorage();
			}
			return instance;
		}
	}

	private DialogStorage() : base("Blueprint/Dialog")
	{
	}
}
