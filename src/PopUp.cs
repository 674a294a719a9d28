/// <summary>
/// None, or one of five pop-ups from Help to ChooseLanguage.
/// </summary>
public enum PopUp
{
	None,
	Help,
	Credits,
	Options,
	Gallery,
	ChooseLanguage
}
