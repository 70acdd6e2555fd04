/*
 * Prepares the main menu in Start. It localizes the texts, swaps in a ZH or JA title sprite when
 * one exists, shows the customize badge with its count or hides it at zero, starts the sync
 * services and restores the system sleep timeout. Update quits the app on Escape, and
 * CloudDataChange refreshes the truck, female and male looks.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour {
    public GameObject pgo;
    public Image titleImg;
    public Female female;
    public Male male;
    public Truck truck;
    public Animator charAnimator;
    public GameObject customizeBadge;

    // Use this for initialization
    public void Start() {
        Log.Out("MAINMENUCONTROLLER START...");
        AppNavigation.LocalizeTexts(gameObject, true);

        // override sprite if needed
        string curLang = Language.CurrentLanguage().ToString();
        // For other languages, or when the localized sprite is missing, the default title image
        // stays.
        if (curLang == "ZH" || curLang == "JA") {
            Sprite localTitle = Resources.Load<Sprite>("Sprites/MenuTitle_" + curLang);
            Log.Out("localTitle: " + localTitle);

            if (localTitle != null) {
                titleImg.overrideSprite = localTitle;
            }
            else {
                Log.Out("Localized title not found for lang: " + curLang);
            }
        }
        int newTotalCount = AppController.appInstance.GetCustomTotalBadgeCount();
        // A zero count hides the badge; otherwise the count goes into its child Text.
        if (newTotalCount == 0) {
            customizeBadge.SetActive(false);
        }
        else {
            customizeBadge.GetComponentInChildren<Text>().text = newTotalCount.ToString();
        }

        NBSync.Init();
        NBSync.getPlayerIDIfNeeded();

        SBSyncItems.Init();

        // Hands screen dimming back to the device's own setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

    private void CloudDataChange() {
        Log.Out("MainMenu CloudDataChange!");

        truck.UpdateLook();
        female.UpdateLook();
        male.UpdateLook();
    }

    public void AuthenticateFB() {
        NBFB.Login(null);
    }

    // Update is called once per frame
    public void Update() {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }
}
