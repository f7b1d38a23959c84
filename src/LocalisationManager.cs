/*
 * Picks the UI language from the system language and rewrites the localised texts when the
 * language changes. Hungarian and German system codes switch the language; any other code keeps
 * the default language. On each change, every child of localisedItemParent gets its translated
 * text plus its suffix, and Hungarian or German font sizes where they apply.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LocalisationManager : MonoBehaviour
{
	public Transform localisedItemParent;
	private enum CurrentLanguage { English, Hungarian, German};
	private CurrentLanguage currentLanguage;
	private static LocalisationManager instance;
	private LanguageManager languageManager;
	
	public static LocalisationManager Instance
	{
		get
		{
			// The instance is found lazily in the scene on first access.
			if (!instance)
			{
				instance = FindObjectOfType(typeof(LocalisationManager)) as LocalisationManager;
			}
			return instance;
		}
	}

	public void Initialise()
	{
		languageManager = LanguageManager.Instance;
		// The handler is attached before any ChangeLanguage call so it is already in place when
		// the switch happens.
		languageManager.OnChangeLanguage += OnChangeLanguage;

		var systemLanguageCode = languageManager.GetSupportedSystemLanguageCode();
		if (systemLanguageCode == "hu" || systemLanguageCode == "hu-HU")
		{
			// currentLanguage is set before ChangeLanguage so the handler sees the new language
			// when it picks font sizes.
			currentLanguage = CurrentLanguage.Hungarian;
			languageManager.ChangeLanguage("hu");
		}
		else if (systemLanguageCode == "de" || systemLanguageCode.StartsWith("de-"))
		{
			currentLanguage = CurrentLanguage.German;
			languageManager.ChangeLanguage("de");
		}
	}

	private void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		foreach (Transform i in localisedItemParent)
		{
			// Every child must carry a LocalisedItem; English leaves the font size unchanged.
			LocalisedItem l = i.GetComponent<LocalisedItem>();
			l.targetText.text = languageManager.GetTextValue(l.localisationID) + l.extraCharacter;
			if (currentLanguage == CurrentLanguage.Hungarian)
			{
				l.targetText.fontSize = l.hunSize;
			}
			else if(currentLanguage == CurrentLanguage.German)
			{
				l.targetText.fontSize = l.gerSize;
			}
		}
	}

	public string GetLocalisedString(string id)
	{
		return languageManager.GetTextValue(id);
	}
}
