/*
 * Chooses the game's language, a country code and a .NET culture for number formatting, and
 * exposes the choice through the static Current. The static constructor sets an initial Current
 * from the build setting or the device language. Detect later replaces it using a locally saved
 * setting, the hub plugin's language and country, or defaults. Every constructor call passes the
 * requested language through SetLanguage, which maps it onto a supported one, so Current may hold
 * a different language than the one asked for.
 */
using UnityEngine;
using System.Globalization;

public class Locale
{
	private Language language;

	/// <summary>
	/// SetLanguage uses this when neither the requested language nor its Chinese counterpart is
	/// supported.
	/// </summary>
	public const Language FallbackLanguage = Language.en;

	/// <summary>
	/// Stays null until the constructor finds a matching culture and otherwise becomes the
	/// invariant culture, so Culture and GetNumberFormat see a value after construction.
	/// </summary>
	private CultureInfo culture = null;

	static Locale()
	{
		// With a fixed build locale the device language is ignored; otherwise a recognised but
		// unsupported system language leaves Current null, and the check after the switch turns
		// that into English.
		if (GameConfig.Build.Locale == Language.System)
		{
			switch (Application.systemLanguage)
			{
			case SystemLanguage.Korean:
				if (IsSupportedLanguage (Language.ko))
				{
					Current = new Locale(Language.ko, Language.ko.ToString(), "KR");
				}			
				break;

			case SystemLanguage.English:
				if (IsSupportedLanguage (Language.en))
				{
					Current = new Locale(Language.en, Language.en.ToString(), "KR");
				}			
				break;

			// Simplified Chinese is tried first, then traditional; the ChineseTraditional case
			// below reverses this order.
			case SystemLanguage.ChineseSimplified:
				if (IsSupportedLanguage (Language.zh_s))
				{
					Current = new Locale(Language.zh_s, Language.zh_s.ToString(), "KR");
				}
				else if (IsSupportedLanguage (Language.zh_t))
				{
					Current = new Locale(Language.zh_t, Language.zh_t.ToString(), "KR");
				}
				break;

			case SystemLanguage.Chinese:
				if (IsSupportedLanguage (Language.zh_s))
				{
					Current = new Locale(Language.zh_s, Language.zh_s.ToString(), "KR");
				}
				else if (IsSupportedLanguage (Language.zh_t))
				{
					Current = new Locale(Language.zh_t, Language.zh_t.ToString(), "KR");
				}
				break;

			case SystemLanguage.ChineseTraditional:
				if (IsSupportedLanguage (Language.zh_t))
				{
					Current = new Locale(Language.zh_t, Language.zh_t.ToString(), "KR");
				}
				else if (IsSupportedLanguage (Language.zh_s))
				{
					Current = new Locale(Language.zh_s, Language.zh_s.ToString(), "KR");
				}
				break;

			case SystemLanguage.Japanese:
				if (IsSupportedLanguage (Language.ja))
				{
					Current = new Locale(Language.ja, Language.ja.ToString(), "KR");
				}			
				break;

			case SystemLanguage.Thai:
				if (IsSupportedLanguage (Language.th))
				{
					Current = new Locale(Language.th, Language.th.ToString(), "KR");
				}			
				break;
			}

			if (Current == null)
			{
				Current = new Locale(Language.en, Language.en.ToString(), "KR");
			}
		}
		else
		{
			Current = new Locale(GameConfig.Build.Locale, GameConfig.Build.Locale.ToString(), "KR");
		}
	}

	public Locale(Language lang, string platformLang, string country = "KR")
	{		
		SetLanguage(lang);
		PlatformLanguage = platformLang.ToLower();
		Country = country.ToLower();
		
		// Both Chinese variants share the zh prefix, so zh_s with country kr gives zh-KR; other
		// languages use the enum name, so en with kr gives en-KR.
		string cultureName = string.Empty;
		if (lang == Language.zh_s || lang == Language.zh_t)
			cultureName = "zh-" + country.ToUpper();
		else
			cultureName = lang + "-" + country.ToUpper();

		// Checking the culture list first means GetCultureInfo is only called with a name this
		// runtime knows; a name missing from the list leaves culture null for the fallback below.
		CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);		
		for (int i = 0; i < cultures.Length; i++)
		{
			if (cultures[i].Name == cultureName)
			{
				culture = CultureInfo.GetCultureInfo(cultureName);
				break;
			}
		}

		if (culture == null)
		{
			culture = CultureInfo.InvariantCulture;
		}
	}

	public static Locale Current { get; set; }
	public string Lang { get { return language.ToString(); } }
	public string PlatformLanguage { get; private set; }
	public string Country { get; private set; }
	public CultureInfo Culture { get { return culture; } }

	/// <summary>
	/// Precedence is a fixed build locale, then a saved Setting_Locale value, then the platform
	/// language, then the country, then English. Only with UseCylarixHub does the hub plugin supply
	/// language and country; otherwise the country is KR and only the saved setting is consulted.
	/// </summary>
	public static void Detect()
	{		
		if (GameConfig.Build.Locale != Language.System)
		{
			if (GameConfig.Build.UseCylarixHub)
				Current = new Locale(GameConfig.Build.Locale, GameConfig.Build.Locale.ToString(), CylarixHubPlugin.GetCountry());
			else
				Current = new Locale(GameConfig.Build.Locale, GameConfig.Build.Locale.ToString(), "KR");
			
			PrintLocale();
			return;
		}

		if (GameConfig.Build.UseCylarixHub)
		{
			string platformLang = CylarixHubPlugin.GetLanguage();			
			string country = CylarixHubPlugin.GetCountry();
			
			// 로컬에 저장된 언어 설정이 있으면 그 것을 사용
			string settingLocale = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_Locale, string.Empty);
			if (!string.IsNullOrEmpty(settingLocale))
			{
				// Enum.Parse throws on a name that is not a Language member; the empty catch lets
				// detection go on with the platform language.
				try
				{
					Language lang = (Language)System.Enum.Parse(typeof(Language), settingLocale);					
					if (IsSupportedLanguage(lang))
					{
						Current = new Locale(lang, lang.ToString(), country);
						
						PrintLocale();
						return;
					}
					else
					{						
						// Making an unsupported saved language the build locale means
						// IsSupportedLanguage accepts exactly that language, so SetLanguage keeps
						// it instead of falling back.
						GameConfig.Build.Locale = lang;
						Current = new Locale(lang, lang.ToString(), country);
						
						PrintLocale();
						return;
					}
				}
				catch (System.Exception ex)
				{					
				}
			}
			
			if (!string.IsNullOrEmpty(platformLang))
			{			
				Language lang = Language.System;
				// Any platform tag starting with ko, such as ko-KR, counts as Korean; Chinese tags
				// are matched whole and ignoring case, with zh-CN and bare zh preferring
				// simplified and the HK, TW, SG and MO tags preferring traditional.
				if (platformLang.ToLower().StartsWith(Language.ko.ToString()))
				{												
					lang = Language.ko;
				}
				else if (string.Compare(platformLang, "zh-CN", true) == 0)
				{
					if (IsSupportedLanguage(Language.zh_s))
						lang = Language.zh_s;
					else if (IsSupportedLanguage(Language.zh_t))
						lang = Language.zh_t;
				}
				else if (string.Compare(platformLang, "zh-HK", true) == 0 || string.Compare(platformLang, "zh-TW", true) == 0 ||
					string.Compare(platformLang, "zh-SG", true) == 0 || string.Compare(platformLang, "zh-MO", true) == 0)
				{
					if (IsSupportedLanguage(Language.zh_t))
						lang = Language.zh_t;
					else if (IsSupportedLanguage(Language.zh_s))
						lang = Language.zh_s;
				}
				else if (string.Compare(platformLang, "zh", true) == 0)
				{
					if (IsSupportedLanguage(Language.zh_s))
						lang = Language.zh_s;
					else if (IsSupportedLanguage(Language.zh_t))
						lang = Language.zh_t;
				}
				
				if (lang == Language.System)
				{
					// 언어를 해석하지 못했지만 국가 정보가 있다면 국가로 언어를 판단한다
					if (string.Compare(country, "kr", true) == 0)
					{
						if (IsSupportedLanguage(Language.ko))
							lang = Language.ko;
					}
					else if (string.Compare(country, "hk", true) == 0 || string.Compare(country, "tw", true) == 0 || 
						string.Compare(country, "mo", true) == 0 || string.Compare(country, "sg", true) == 0)
					{
						if (IsSupportedLanguage(Language.zh_t))
							lang = Language.zh_t;
						else if (IsSupportedLanguage(Language.zh_s))
							lang = Language.zh_s;
					}
				}
				
				if (lang != Language.System)
				{					
					Current = new Locale(lang, lang.ToString(), country);
				}
				else
				{					
					// The unrecognised platform tag is still kept as PlatformLanguage while the
					// language itself becomes English.
					Current = new Locale(Language.en, platformLang, country);
				}
			}
			else
			{								
				Current = new Locale(Language.en, Language.en.ToString(), country);
			}
		}
		else
		{
			string settingLocale = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_Locale, string.Empty);
			if (!string.IsNullOrEmpty(settingLocale))
			{
				// When parsing fails here, Current keeps the value it already had, which the
				// static constructor always sets.
				try
				{
					Language lang = (Language)System.Enum.Parse(typeof(Language), settingLocale);					
					if (IsSupportedLanguage(lang))
					{
						Current = new Locale(lang, lang.ToString(), "KR");
					}
					else
					{
						GameConfig.Build.Locale = lang;
						Current = new Locale(lang, lang.ToString(), "KR");
						
						PrintLocale();
						return;
					}
				}
				catch (System.Exception ex)
				{
				}
			}
			else
			{
				Current = new Locale(Language.en, Language.en.ToString(), "KR");
			}
		}
		
		PrintLocale();
	}

	private static void PrintLocale()
	{
	}

	//
	// 지원언어를 확인한다
	//
	public static bool IsSupportedLanguage(Language lang)
	{
		// A fixed build locale makes that single language the only supported one; otherwise only
		// entries of the list below pass, and the list holds English alone.
		if (GameConfig.Build.Locale != Language.System)
		{
			return GameConfig.Build.Locale == lang;
		}
		
		Language[] supportLanguages = new Language[]
		{
			Language.en
		};

		for (int i = 0; i < supportLanguages.Length; i++)
		{
			if (supportLanguages[i] == lang)
				return true;
		}
		
		return false;
	}

	//
	// 언어를 세팅
	//
	void SetLanguage(Language lang)
	{
		if (IsSupportedLanguage(lang))
		{
			language = lang;
		}
		else
		{			
			Language alternativeLang = Language.System;
			// Only the two Chinese variants have an alternative: an unsupported zh_s becomes zh_t
			// if that is supported, and otherwise English.
			switch (lang)
			{
			case Language.zh_s:
				alternativeLang = Language.zh_t;
				break;
			case Language.zh_t:
				alternativeLang = Language.zh_s;
				break;
			}

			if (alternativeLang != Language.System && IsSupportedLanguage(alternativeLang))
			{
				language = alternativeLang;
			}
			else
			{
				language = Locale.FallbackLanguage;
			}
		}
	}

	public Language GetLanguage()
	{
		return language;
	}

	/// <summary>
	/// The Chinese variants become the zh-CN and zh-HK region tags; any other language returns its
	/// enum name.
	/// </summary>
	public string GetCylarixHubLanguage()
	{
		if (language == Language.zh_s)
			return "zh-CN";
		else if (language == Language.zh_t)
			return "zh-HK";
		return language.ToString();
	}

	public System.IFormatProvider GetNumberFormat()
	{
		return culture.NumberFormat;
	}
}
