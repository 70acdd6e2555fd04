/*
 * Drives an options screen whose buttons and slider edit the shared player data in AppController
 * and the static mute flags in NBSoundManager. Start fills every label once from that state: mute
 * sprites, control mode, current language, player ID, build, rank and XP progress. Each button
 * handler flips one setting and refreshes only its own label. A language change reloads the whole
 * scene, so Start repopulates and relocalizes everything. Only ControlsPressed saves explicitly
 * here.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsController : MonoBehaviour
{
	public RectTransform sensHandleRT;

	public Slider slider;

	public Text langLbl;
	public Text controlsLbl;
	public Text curLvl;
	public Text xpToLvl;
	public Text fcodeLbl;
	public Text buildLbl;
	public Image musicImg;
	public Image sfxImg;

	/// <summary>
	/// Position of the active language in langCodes. It stays 0 if the current code matches none of
	/// them, and it is the base that NextLang and PrevLang step from.
	/// </summary>
	private int langIndex;

	/// <summary>
	/// Parallel arrays: entry i of langNames is the label shown for code i, so both must keep the
	/// same order and length.
	/// </summary>
	static string[] langCodes = new string[] { "EN", "FR", "IT", "DE", "ES", "ZH", "JA" };
	static string[] langNames = new string[] { "english".ToUpper(), "français".ToUpper(), "italiano".ToUpper(), "Deutsche".ToUpper(), "español".ToUpper(), "中国".ToUpper(), "日本語".ToUpper() };

	// Use this for initialization
	void Start()
	{
		// Fix the handle size for the slider
		PlayerData pData = AppController.appInstance.playerData;

		float handleSize = sensHandleRT.rect.height;
		// Moves the handle's left and right edges out by half its height each way and zeroes the
		// vertical offsets, so the handle gains a width equal to its height, centred on its
		// horizontal anchors.
		sensHandleRT.offsetMin = new Vector2(-handleSize/2f, 0f);
		sensHandleRT.offsetMax = new Vector2(handleSize/2f, 0f);

		// Set the slider value
		slider.value = AppController.appInstance.playerData.tiltSense;
		// The listener is added after the stored value is assigned, so loading the saved
		// sensitivity does not call NewSensValue.
		slider.onValueChanged.AddListener(NewSensValue);

		AppNavigation.LocalizeTexts(gameObject, true);


		// The off sprites are applied only when muted; otherwise the sprite already set on each
		// Image is left as is.
		if (NBSoundManager.isMusicMuted)
		{
			musicImg.overrideSprite = Resources.Load<Sprite>("Sprites/button_music_off");
		}
		if (NBSoundManager.isSFXMuted)
		{
			sfxImg.overrideSprite = Resources.Load<Sprite>("Sprites/button_sound_off");
		}


		// Update controls label
		controlsLbl.text = Language.Get((pData.touchControls == 0) ? "BTNLBL_CONTROLSTILT" : "BTNLBL_CONTROLSTOUCH");

		// Update language label
		string lang = Language.CurrentLanguage().ToString();
		// There is no break, so a later match would overwrite an earlier one; with no match,
		// langLbl keeps its existing text and langIndex stays 0.
		for (int i = 0; i < langCodes.Length; i++)
		{
			if (lang == langCodes[i])
			{
				Log.Out("Found cur lang: " + lang);
				langIndex = i;
				langLbl.text = langNames[i];
			}
		}

		// F-CODE
		if (pData.playerID == null)
			fcodeLbl.text = string.Empty;
		else
			fcodeLbl.text = pData.playerID;

		// BUILD
		buildLbl.text = AppUtil.VersionString();

		//Level
		curLvl.text += " " + pData.playerRank;

		// XP
		long cXP = pData.totalCentsEarned;
		int lvl = pData.playerRank;
		int nLvl = lvl + 1;
		// Progress within the current rank. With 25,000 cents earned, CentsForLvl(lvl) at 20,000
		// and CentsForLvl(lvl+1) at 30,000, the label reads "50/300". Integer division by 100
		// drops leftover cents, and N0 adds group separators.
		long cLvlXp = cXP - AppController.CentsForLvl(lvl);
		long nLvlXp = AppController.CentsForLvl(nLvl);
		xpToLvl.text = (cLvlXp/100L).ToString("N0") + "/" + (nLvlXp/100L).ToString("N0");
	}

	public void MusicPressed()
	{
		NBSoundManager.isMusicMuted = !NBSoundManager.isMusicMuted;
		musicImg.overrideSprite = Resources.Load<Sprite>(NBSoundManager.isMusicMuted ? "Sprites/button_music_off" : "Sprites/button_music_on");
			
	}

	public void SfxPressed()
	{
		NBSoundManager.isSFXMuted = !NBSoundManager.isSFXMuted;
		sfxImg.overrideSprite = Resources.Load<Sprite>(NBSoundManager.isSFXMuted ? "Sprites/button_sound_off" : "Sprites/button_sound_on");
	}

	public void ControlsPressed()
	{
		PlayerData pData = AppController.appInstance.playerData;
		// Any value other than 0 becomes 0, so the mode alternates between 0 (tilt label) and 1
		// (touch label).
		pData.touchControls = (pData.touchControls == 0) ? 1 : 0;

		// Update controls label
		controlsLbl.text = Language.Get((pData.touchControls == 0) ? "BTNLBL_CONTROLSTILT" : "BTNLBL_CONTROLSTOUCH");

		// Saved immediately, unlike the sensitivity, which NewSensValue only writes into player
		// data.
		AppController.appInstance.SaveGame();
	}

	public void NewSensValue(float value)
	{
		AppController.appInstance.playerData.tiltSense = value;
	}

	public void NextLang()
	{
		changeLang(1);
	}
	public void PrevLang()
	{
		changeLang(-1);
	}

	void changeLang(int dir)
	{
		// Wraps at both ends: stepping back from 0 gives 6, and stepping forward from 6 gives 0.
		langIndex += dir;
		if (langIndex < 0)
		{
			langIndex = langCodes.Length - 1;
		}
		else if (langIndex > langCodes.Length - 1)
		{
			langIndex = 0;
		}
	
		// The scene reload that follows reruns Start on every object, which relocalizes the texts
		// and rereads langIndex from the newly selected language.
		Language.SwitchLanguage(langCodes[langIndex]);

		// Reload scene
		Application.LoadLevel(Application.loadedLevel);
	}

	public void GameCenterPressed()
	{
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
	}

	public void MoreGamesPressed()
	{
		Debug.Log("More Games!");

		Application.OpenURL("http://www.moregames.example/moregames.php?platform=" + Application.platform.ToString());
	}

	public void ResetGame()
	{
		Log.Out("RESET GAME");
		// Preferences are emptied before LoadGame, so the reload cannot read old values.
		PlayerPrefs.DeleteAll();
		AppController.appInstance.LoadGame();
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public void AuthenticateFB()
	{
		// Toggles the Facebook session: logs out when already logged in, otherwise starts a login
		// with no callback.
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			NBFB.Logout();
		}
		else 
		{
			NBFB.Login(null);
		}

	}
}
