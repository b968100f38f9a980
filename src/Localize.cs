/*
 * Picks the game's display language, fills a fixed set of UI Text labels from the localization
 * table, and runs a power-saving toggle. On Start it restores the language saved under
 * "playersLang" or falls back to the device culture, restores the saved energy setting, and then
 * fills the labels. Each language button switches the language, refills the labels, saves the code
 * and toggles the language canvas. The flask bonus key is remembered so later refills keep the
 * current bonus text.
 */
using UnityEngine; 
using UnityEngine.UI; 
using SmartLocalization; 
public class Localize : MonoBehaviour 
{ 
	public Text CH_Title;
	public Text CH_pay;
	public Text pause_energy;
	public Text pause_share;
	public Text pause_rate;
	public Text pause_continue;
	public Text pause_sounds;
	public Text rest_hero;
	public Text rest_open;
	public Text rest_free;
	public Text open_title;
	public Text open_get10;
	public Text open_get1;
	public Text open_open;
	public Text open_no;
	public Text start_change;
	public Text start_tap;
	public Text god_continue;
	public Text god_ad;
	public Text god_star;
    public Text energyON;
    public Text energyOFF;
    public Text bonus;
    public Text congrat;
    public Text bCaptain;
    public Text oneK;
    public Canvas lang;
    /// <summary>
    /// True means power-saving mode: 30 fps with the ON label shown. It is persisted as "energy" 1
    /// or 0.
    /// </summary>
    bool energy_safe;

    /// <summary>
    /// Key used for the bonus label in UpdateNames. TranslateFlaskBonus replaces it, so a later
    /// language change translates the current bonus rather than this default.
    /// </summary>
    private string bonusNameDef = "bonus";

    /// <summary>
    /// Reads every label from the language currently loaded, so it must run after ChangeLanguage or
    /// the text stays in the old language. Each Text field must be assigned in the Inspector; an
    /// unassigned one throws at that line and leaves the later labels untranslated.
    /// </summary>
    private void UpdateNames()
    {
        CH_Title.text = LanguageManager.Instance.GetTextValue ("bChangeHero");
        CH_pay.text = LanguageManager.Instance.GetTextValue ("bBuyCharacter");
        pause_energy.text = LanguageManager.Instance.GetTextValue("tEnergy");
        pause_share.text = LanguageManager.Instance.GetTextValue("bShare");
        pause_rate.text = LanguageManager.Instance.GetTextValue("bRateGame");
        pause_continue.text = LanguageManager.Instance.GetTextValue("bContinue");
        pause_sounds.text = LanguageManager.Instance.GetTextValue("sounds");

        rest_hero.text = LanguageManager.Instance.GetTextValue("bChangeHero");
        rest_open.text = LanguageManager.Instance.GetTextValue("bOpenChests");
        rest_free.text = LanguageManager.Instance.GetTextValue("bGetFreeStars");
        
        open_title.text = LanguageManager.Instance.GetTextValue("bOpenChests");
        open_get10.text = LanguageManager.Instance.GetTextValue("bGet10");
        open_get1.text = LanguageManager.Instance.GetTextValue("bGet1");
        open_open.text = LanguageManager.Instance.GetTextValue("bOpen");
        open_no.text = LanguageManager.Instance.GetTextValue("noChest");
        
        start_change.text = LanguageManager.Instance.GetTextValue("bChangeHero");
        start_tap.text = LanguageManager.Instance.GetTextValue("bTap");
       
        god_continue.text = LanguageManager.Instance.GetTextValue("tContinue");
        god_ad.text = LanguageManager.Instance.GetTextValue("bWatchAd");
        god_star.text = LanguageManager.Instance.GetTextValue("bPayStars");

        energyON.text = LanguageManager.Instance.GetTextValue("bON");
        energyOFF.text = LanguageManager.Instance.GetTextValue("bOFF");

        bonus.text = LanguageManager.Instance.GetTextValue(bonusNameDef);
        congrat.text = LanguageManager.Instance.GetTextValue("tCongrats");
        bCaptain.text = LanguageManager.Instance.GetTextValue("get5");
        oneK.text = LanguageManager.Instance.GetTextValue("g1000");
    }

	void Start () 
    {
        // With no saved choice, an unsupported device culture (null) changes nothing and saves
        // nothing, so the next start tries the device culture again.
        if (!PlayerPrefs.HasKey("playersLang"))
        {
            var culture = LanguageManager.Instance.GetDeviceCultureIfSupported();
            if (culture != null)
            {
                LanguageManager.Instance.ChangeLanguage(culture);
                PlayerPrefs.SetString("playersLang", culture.languageCode);
            }
        }
        else 
            LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetString("playersLang","en"));
        

        // Keeps the language manager alive across scene loads so the chosen language persists.
        LanguageManager.SetDontDestroyOnLoad();

        // Any stored value above zero counts as on. This only switches the mode on; when it is
        // off, the labels keep the enabled state set in the scene.
        if (PlayerPrefs.GetInt("energy",0) > 0)
        {
            energy_safe = true;
            Application.targetFrameRate = 30;
            energyOFF.enabled = false;
            energyON.enabled = true;
        }
        
        
        // Runs last so the labels use the language chosen above.
        UpdateNames();
	}
    
    /// <summary>
    /// bonusName is a localization key, not display text. enable shows or hides the label.
    /// </summary>
    public void TranslateFlaskBonus(string bonusName, bool enable)
    {
        bonus.text = LanguageManager.Instance.GetTextValue(bonusName);
        bonusNameDef = bonusName;
        bonus.enabled = enable;
    }

    

    /// <summary>
    /// The language changes before UpdateNames so the labels pick up the new table. Toggling lang
    /// closes the picker that LangPressed opened.
    /// </summary>
    public void ButtonEnglishPressed()
    {
        LanguageManager.Instance.ChangeLanguage("en");
        UpdateNames();
        PlayerPrefs.SetString("playersLang", "en");
        lang.enabled = !lang.enabled;
    }

    /// <summary>
    /// Follows the same order as the English button; the Debug.Log calls only echo the saved value.
    /// </summary>
    public void ButtonRussianPressed()
    {
        LanguageManager.Instance.ChangeLanguage("ru");
        UpdateNames();

        PlayerPrefs.SetString("playersLang", "ru");
        Debug.Log("russian");
        Debug.Log(PlayerPrefs.GetString("playersLang", "нет ключа"));

        lang.enabled = !lang.enabled;
    }

    public void ButtonEsPressed()
    {
        LanguageManager.Instance.ChangeLanguage("es");
        UpdateNames();

        PlayerPrefs.SetString("playersLang", "es");
        Debug.Log("spanish");
        Debug.Log(PlayerPrefs.GetString("playersLang", "нихуя нет ключа"));

        lang.enabled = !lang.enabled;
    }

    public void ButtonDePressed()
    {
        LanguageManager.Instance.ChangeLanguage("de");
        UpdateNames();

        PlayerPrefs.SetString("playersLang", "de");
        Debug.Log("deutch");
        Debug.Log(PlayerPrefs.GetString("playersLang", "нихуя нет ключа"));

        lang.enabled = !lang.enabled;
    }

    public void ButtonJaPressed()
    {
        LanguageManager.Instance.ChangeLanguage("ja");
        UpdateNames();

        PlayerPrefs.SetString("playersLang", "ja");
        Debug.Log("deutch");
        Debug.Log(PlayerPrefs.GetString("playersLang", "нихуя нет ключа"));

        lang.enabled = !lang.enabled;
    }

    public void ButtonUkPressed()
    {
        LanguageManager.Instance.ChangeLanguage("uk");
        UpdateNames();

        PlayerPrefs.SetString("playersLang", "uk");
        Debug.Log("deutch");
        Debug.Log(PlayerPrefs.GetString("playersLang", "нет ключа"));

        lang.enabled = !lang.enabled;
    }

    /// <summary>
    /// Flips the mode and applies it. From off, it becomes true, sets 30 fps, shows ON and saves 1;
    /// pressing again sets 60 fps, shows OFF and saves 0.
    /// </summary>
    public void ShadowTurning()
    {
        energy_safe = !energy_safe;
        if (energy_safe)
        {
            Application.targetFrameRate = 30;
            
        }
        else
        {
            Application.targetFrameRate = 60;
        }

        if (energy_safe)
        {
            energyOFF.enabled = false;
            energyON.enabled = true;
            PlayerPrefs.SetInt("energy", 1);
        }
        else
        {
            energyOFF.enabled = true;
            energyON.enabled = false;
            PlayerPrefs.SetInt("energy", 0);
        }
    }
    
    /// <summary>
    /// Opens or closes the language picker; each language button toggles it back.
    /// </summary>
    public void LangPressed()
    {
        lang.enabled = !lang.enabled;
    }
} 
