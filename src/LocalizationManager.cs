using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives every text in the current language, read from StreamingAssets/Languages/<identifier>.txt,
/// one KEY=text a line.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	public LanguageInformation currentLanguage;
	public string chosenLanguage;
	private Dictionary<string, string> texts=new Dictionary<string, string>();
	
	public void Start(){
		// The language saved by the language choice, else the first one offered.
		MainMenu mainMenu=(MainMenu)GameObject.Find("Main Camera").GetComponent(typeof(MainMenu));
		string savedLanguage=EasySave.loadString("language");
		LanguageInformation language=(savedLanguage!=null)? mainMenu.getLanguage(savedLanguage) : null;
		if(language==null)
			language=mainMenu.getLanguage(mainMenu.languages[0].identifier);
		setCurrentLanguage(language);
	}
	
	public void setCurrentLanguage(LanguageInformation language){
		currentLanguage=language;
		chosenLanguage=language.identifier;
		texts.Clear();
		foreach(string line in System.IO.File.ReadAllLines(System.IO.Path.Combine(Application.streamingAssetsPath, "Languages", language.identifier+".txt"))){
			int separator=line.IndexOf('=');
			if(separator>0)
				texts[line.Substring(0, separator)]=line.Substring(separator+1);
		}
	}
	
	/// <summary>
	/// A key that the texts lack gives back the key itself.
	/// </summary>
	public string GetText(string key){
		string text;
		return texts.TryGetValue(key, out text)? text : key;
	}
}
