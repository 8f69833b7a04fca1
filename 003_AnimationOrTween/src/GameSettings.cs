/*
 * Holds the game's tuning constants, colours, language tables and service keys, and keeps the
 * player's options in one shared instance that is created on first access. The instance getter
 * loads the options hashtable from the "game_options" player pref as JSON and fills in any missing
 * SOUND_MUTE, MUSIC_MUTE and CAMERA_FOLLOW_ON_ACTION entries. Each Set*Option call then stores the
 * value, broadcasts "OnOptionChanged" and writes the whole table back as JSON. Option keys are the
 * enum member names, so both the table and the stored JSON are keyed by strings. Other helpers
 * open web pages in the chosen language, switch screen mode and report text direction.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;
using System.Globalization;

public class GameSettings
{
	/// <summary>
	/// Keys in the options table are these names through ToString(), e.g. "SOUND_MUTE", not their
	/// numbers, so renaming a member stops lookups from finding its stored value.
	/// </summary>
	public enum Options {
		SOUND_MUTE = 1,
		MUSIC_MUTE = 2,
		LANGUAGE = 3,
		CAMERA_FOLLOW_ON_ACTION = 4
	}
	
    public const string GUIDE_PAGE_URI = "guide";
    public const string NEWS_PAGE_URI = "news";
	public const string RESET_PASSWORD_PAGE_URI = "reset-password-request";
    public const string LANGUAGE_SUFFIX = "/?lang=";

    public readonly float WAIT_LIMIT_IN_TURN_SEC = 15.0f;
    public readonly float TURN_TIME_SEC = 50;
    public readonly int TURN_TIME_MINUTES = 30;
    public readonly int QUICKGAME_TURN_TIME_MINUTES = 5;
    public readonly float DELAY_BEFORE_UNIT_DEATH_SEC = 5;
    public readonly float DELAY_BEFORE_UNIT_RESPAWN_SEC = 10;
    public readonly float MOVE_UNIT_TIME_SEC = 5;
    public readonly float MOVE_UNIT_TIME_SEC_BLIND = 60;
    public readonly float SHOW_DEBUG_UI_PERIOD_SEC = 60;

    public readonly float[] MUTE_MUSIC_DURATIONS = { 10.0f, 30.0f, 365.0f };

    public readonly float POSITIVE_INDICATOR_FLOAT_TIME = 1.0f;
    public readonly float NEGATIVE_INDICATOR_FLOAT_TIME = 1.0f;
    public readonly int POSITIVE_INDICATOR_FONTSIZE = 3;
    public readonly int NEGATIVE_INDICATOR_FONTSIZE = 6;
    public readonly int NEUTRAL_INDICATOR_FONTSIZE = 5;
    public readonly int MAX_ARTIFACTS = 100;

    public readonly float REPLAY_SCROLL_ACTION_VELOCITY_BASE_SEC = 0.4f;
    public readonly float REPLAY_SCROLL_ACTION_VELOCITY_ARTIFACT_SEC = 15.0f;

    public static readonly float FEEDBACK_DELAY = 1.0f;
    public static readonly float NOTIFICATION_SERVICE_DELAY = 1.0f;
    public static readonly Dictionary<string, int> DEVELOPMENT_WEB_PORTS = new Dictionary<string, int> ()
    {
        {
            "ko", 10
        },
        {
            "tr",  6
        }
    };

	public static readonly string APP_URL = "http://www.gamesite.example/";
	
    public static readonly int MAX_SUMMONERS = 15;
    public static readonly int MAX_DECKS = 20;
    public static readonly int MIN_SUMMONERS_PER_DECK = 60;
    public static readonly int MAX_DAILY_UNDOS = 600;
    public static readonly float PING_MSG_REFRESH_TIME = 30.0f;
	
    public readonly float MUTE_MUSIC_DURATION = 0;
    public static readonly string TRACKING_KEY = TrackingServicesConfig.TRACKING_KEY;
    public static readonly string APPSFLYER_KEY = "YOUR_APPSFLYER_KEY";
    public static readonly string APPSFLYER_ID_IOS = "YOUR_APPSFLYER_IOS_APP_ID";
    public static readonly string APPSFLYER_ID_GP = "YOUR_APPSFLYER_GOOGLE_PLAY_APP_ID";

    public string LANGUAGE = "en";
    
    public bool SHOW_PATH_GRAPH_FOR_DEBUG = false;
    public bool SHOW_LEGACY_POINTS = false;
    public bool SHOW_RESPAWN_TIMER = false;
    public bool SHOW_DEBUG_INFO = false;

    /// <summary>
    /// Starts as true; the instance getter replaces it with the stored pref, whose own default is
    /// 1.
    /// </summary>
    private bool _showAcceptMoveBlitz = true;
    private static GameSettings _instance;
    /// <summary>
    /// Maps option names to string or bool values; the instance getter replaces it wholesale with
    /// the table parsed from the stored JSON.
    /// </summary>
    private Hashtable _options = new Hashtable();
    private bool _specialModeEnabled;
    private string _directionality;

    public bool ShowAcceptMoveBlitz {
        get {
            return _showAcceptMoveBlitz;
        }
        set {
            // The pref is written and saved only on a real change, so assigning the current value
            // costs no disk write.
            if (_showAcceptMoveBlitz != value) {
                _showAcceptMoveBlitz = value;
                PlayerPrefsExt.SetInt ("show_accept_move_blitz", _showAcceptMoveBlitz ? 1 : 0);
                PlayerPrefsExt.Save ();
            }
        }
    }

    /// <summary>
    /// Built once and then reused. Defaults placed in the table here are not saved until a later
    /// Set*Option call writes the whole table.
    /// </summary>
    public static GameSettings instance {
        get {
            if (_instance == null) {
                _instance = new GameSettings();
                // A missing pref yields "{}", so a first run starts from an empty table that the
                // checks below fill.
                _instance._options = MiniJsonExtensions.hashtableFromJson(PlayerPrefsExt.GetString("game_options", "{}"));
                // Goes through the setter: a stored 0 flips the field and writes 0 back, while a
                // stored 1 matches the field's starting value and writes nothing.
                _instance.ShowAcceptMoveBlitz = PlayerPrefsExt.GetInt("show_accept_move_blitz", 1) == 1;
                // The language is seeded only when ShouldStoreDefaultLanguage allows it and no
                // choice is stored; otherwise GetLanguage returns empty until a language is set.
                if (_instance.ShouldStoreDefaultLanguage() && !_instance._options.Contains(Options.LANGUAGE.ToString())) {
                    _instance._options[Options.LANGUAGE.ToString()] = _instance.LANGUAGE;
                }
                // Each default is added only when its key is absent, so stored player choices
                // survive: sound and music start unmuted, and camera following starts on.
                if (!_instance._options.Contains(Options.SOUND_MUTE.ToString())) {
                    _instance._options[Options.SOUND_MUTE.ToString()] = false;
                }
                if (!_instance._options.Contains(Options.MUSIC_MUTE.ToString())) {
                    _instance._options[Options.MUSIC_MUTE.ToString()] = false;
                }
                if (!_instance._options.Contains(Options.CAMERA_FOLLOW_ON_ACTION.ToString())) {
                    _instance._options[Options.CAMERA_FOLLOW_ON_ACTION.ToString()] = true;
                }
            }
            return _instance;
        }
    }
    
    public readonly Color32 HEALTH_INDICATOR_HIGH = new Color32(0x3B, 0xD5, 0x55, 255);
    public readonly Color32 HEALTH_INDICATOR_MEDIUM = new Color32(255, 233, 0, 255);
    public readonly Color32 HEALTH_INDICATOR_LOW = new Color32(0xFC, 0x50, 0x50, 255);

    public readonly Color32 ENERGY_INDICATOR_HIGH = new Color32(255, 238, 188, 255);
    public readonly Color32 ENERGY_INDICATOR_LOW = new Color32(208, 206, 200, 255);

    //  card costs
    public readonly Color32 COST_HERO_NOT_ENOUGH = new Color32(65, 153, 185, 255);
    public readonly Color32 COST_GAZNITZ_COST_ZERO = new Color32(160, 160, 160, 255);

    /// <summary>
    /// Language codes the game accepts, each paired with its name in that language; the private
    /// SetDefaultLanguage accepts only codes listed here.
    /// </summary>
    public readonly Dictionary<string, string> LANGUAGES = new Dictionary<string, string>()
    {
        { "en", "English" },
        { "de", "Deutsch" },
        { "es", "Español" },
        { "fr", "Français" },
        { "pt", "Português" },
        { "ru", "Русский" },
        { "uk", "Українська" },
        { "tr", "Türkçe" },
        { "ar", "العربية" },
        { "zh-cn", "简体字" },
        { "zh-tw", "正體中文" },
        { "ko", "한국어" },
        { "ja", "日本語" }
    };

    /// <summary>
    /// Maps Unity's system language to a game code. Unlisted languages, e.g. Italian, make
    /// SetDefaultLanguage() return false, and Chinese maps to the traditional-script code.
    /// </summary>
    public readonly Dictionary<SystemLanguage, string> SYSTEM_LANGUAGE_TO_LANGUAGE = new Dictionary<SystemLanguage, string>()
    {
        { SystemLanguage.English, "en" },
        { SystemLanguage.Russian, "ru" },
        { SystemLanguage.German, "de" },
        { SystemLanguage.French, "fr" },
        { SystemLanguage.Portuguese, "pt" },
        { SystemLanguage.Ukrainian, "uk" },
        { SystemLanguage.Spanish, "es" },
        { SystemLanguage.Arabic, "ar" },
        { SystemLanguage.Chinese, "zh-tw" },
        { SystemLanguage.Korean, "ko" },
        { SystemLanguage.Japanese, "ja" },
        { SystemLanguage.Turkish, "tr" }
    };

    /// <summary>
    /// A two-letter name is used as is, while a longer one goes through CultureInfo to its parent
    /// culture, e.g. "de-DE" gives "de". An unknown culture makes GetCultureInfo throw, which
    /// yields false, and so does a code missing from LANGUAGES; in both cases LANGUAGE stays
    /// unchanged.
    /// </summary>
    private bool SetDefaultLanguage(string cultureName)
    {
        string languageCode;
        if (cultureName.Length == 2)
        {
            languageCode = cultureName;
        }
        else
        {
            try
            {
                languageCode = CultureInfo.GetCultureInfo(cultureName).Parent.Name;
            }
            catch
            {
                return false;
            }
        }

        if (LANGUAGES.ContainsKey(languageCode))
        {
            LANGUAGE = languageCode;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets LANGUAGE from the device language but seeds the stored option only when none exists, so
    /// a player's earlier choice still wins in GetLanguage. It writes through _instance, so the
    /// shared instance must already exist, which calling it via instance ensures. Nothing is saved
    /// here.
    /// </summary>
    public bool SetDefaultLanguage() {
        SystemLanguage systemLanguage = Application.systemLanguage;

        if (SYSTEM_LANGUAGE_TO_LANGUAGE.ContainsKey(systemLanguage))
        {
            LANGUAGE = SYSTEM_LANGUAGE_TO_LANGUAGE[systemLanguage];
            if (!_instance._options.Contains(Options.LANGUAGE.ToString()))
            {
                _instance._options[Options.LANGUAGE.ToString()] = _instance.LANGUAGE;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns an empty string when the option was never stored; Language() turns that into the
    /// LANGUAGE fallback.
    /// </summary>
    public string GetStringOption(Options option)
    {
        if (_options.Contains(option.ToString()))
        {
            // The cast assumes the stored value is a string.
            return (string)_options[option.ToString()];
        }
        return string.Empty;
    }

    /// <summary>
    /// The value is stored before the broadcast, so listeners that read the option see the new
    /// value; the whole table is saved afterwards.
    /// </summary>
    public void SetStringOption(Options option, string value)
    {
        _options[option.ToString()] = value;
        NotifyOptionChanged(option, value);
        SaveOptions();
    }

    /// <summary>
    /// A missing option reads as false; the instance getter keeps the three flag options present.
    /// </summary>
    public bool GetBoolOption(Options option)
    {
        if (_options.Contains(option.ToString()))
        {
            return (bool)_options[option.ToString()];
        }
        return false;
    }

    public void SetBoolOption(Options option, bool value)
    {
        _options[option.ToString()] = value;
        NotifyOptionChanged(option, value);
        SaveOptions();
    }

    /// <summary>
    /// Listeners receive the enum member and the boxed new value.
    /// </summary>
    private void NotifyOptionChanged(Options option, object value)
    {
        Messenger.Broadcast<Options, object>("OnOptionChanged", option, value);
    }

    /// <summary>
    /// Serialises the whole table, not just the changed entry, and saves prefs at once.
    /// </summary>
    private void SaveOptions()
    {
        PlayerPrefsExt.SetString("game_options", MiniJsonExtensions.toJson(_options));
        PlayerPrefsExt.Save();
    }

    public bool IsSpecialModeEnabled
    {
        get
        {
            return _specialModeEnabled;
        }
        set
        {
            if (_specialModeEnabled != value)
            {
                _specialModeEnabled = value;
            }
        }
    }

    public string GetLanguage()
    {
        return GetStringOption(Options.LANGUAGE);
    }

	private string _appURL = "http://www.gamesite.example/";
    public bool featureFlag1 = false;
    public bool featureFlag2 = false;


    /// <summary>
    /// Full screen takes the last entry of Screen.GetResolution, which must hold at least one.
    /// Windowed mode keeps 1024x768 unless either side exceeds that entry, and then uses 80% of
    /// both sides: a 1280x720 maximum gives 1024x576, while a 1920x1080 one keeps 1024x768.
    /// </summary>
    public void SetFullScreen(bool fullScreen) {
        int width = 1024, height = 768;
		Resolution maxResolution = Screen.GetResolution [Screen.GetResolution.Length - 1];
		if (!fullScreen) {
			if (width > maxResolution.width || height > maxResolution.height) {
				width = (int)((float)maxResolution.width * 0.8f);
				height = (int)((float)maxResolution.height * 0.8f);
			}
		}
		else
		{
			width = maxResolution.width;
			height = maxResolution.height;
		}
		Screen.SetResolution(width, height, fullScreen);
        // The broadcast comes after the resolution request, so listeners can lay out again for the
        // new mode.
        Messenger.Broadcast<bool>("OnFullScreen", fullScreen);
    }

    public void OpenNewsPage()
    {
        // Yields the site root plus "news/?lang=fr" for a stored "fr"; with no stored language,
        // the query value is empty. The two page methods below follow the same pattern.
        string url = _appURL + "news/?lang=" + GetStringOption(Options.LANGUAGE);
        Application.OpenURL(url);
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    public void OpenResetPasswordPage()
    {
		string url = _appURL + "reset-password-request/?lang=" + GetStringOption(Options.LANGUAGE);
        Application.OpenURL(url);
    }

    public void OpenGuidePage()
    {
		string url = _appURL + "guide/?lang=" + GetStringOption(Options.LANGUAGE);
        Application.OpenURL(url);
    }

    public void SetupDevelopmentServer(string webSubdomain, int fallbackPort) {
    }

    public const string GOOGLE_PLAY_STORE_URL = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
    public const string APP_STORE_URL = "https://itunes.apple.com/app/epic-arena/idYOUR_APP_ID?ls=1&mt=8";
    
    public void OpenGooglePlayStorePage()
    {
        Application.OpenURL(GOOGLE_PLAY_STORE_URL);
    }

	public const string INVITE_URL = "http://www.gamesite.example/email-invite";

    public void SendInviteEmail()
    {
        // Subject and body are percent-escaped for the mailto URI; INVITE_URL is appended
        // unescaped after the body, so the link ends the mail text.
        string subject = Uri.EscapeDataString(Localization.Get("const_EmailSubject"));
        string body = Uri.EscapeDataString(Localization.Get("const_EmailBody"));
		string emailURI = "mailto:?subject=" + subject + "&body=" + body + INVITE_URL;
        Application.OpenURL(emailURI);
    }

    private bool ShouldStoreDefaultLanguage() {
        return false;
    }

    /// <summary>
    /// True when the device language is Arabic or the _directionality field equals "ar"; it reads
    /// through _instance, so the shared instance must exist.
    /// </summary>
    public bool IsRightToLeft () {
        return Application.systemLanguage == SystemLanguage.Arabic
               || _instance._directionality == "ar";
    }
    // ---- Tuning values, service keys and option helpers the rest of the game reads ----

    /// <summary>Seconds between lobby list fetches that the network layer never goes below.</summary>
    public static class Config {
        public const float FETCH_OVERLOAD_NECESSARY_TIME = 5.0f;
    }

    /// <summary>Random delay range (seconds) before a win or loss animation starts.</summary>
    public class ResultAnimationDelay {
        public float minSeconds = 0.0f;
        public float maxSeconds = 0.5f;
    }
    /// <summary>
    /// One shared object with public mutable fields, so a change made by any caller is seen by all
    /// readers.
    /// </summary>
    public static readonly ResultAnimationDelay RESULT_ANIMATION_DELAY = new ResultAnimationDelay();

    public const string NOOB_COMPLETE_TAPJOY_ACTION_ID = "noob_complete";
    public const string CHALLENGE_COMPLETE_TAPJOY_ACTION_ID = "challenge_complete";
    public const string tapjoyTutorialNodeSuccessfullyCompletedEvent = "tutorial_node_completed";
    public const string tapjoyMagnolotStoryCompletedEvent = "story_completed";

    // Analytics keys: none is configured in this build.
    public static readonly Kontagent.KontagentMode kontagentMode = Kontagent.KontagentMode.Test;
    public static readonly string kontagentKey = string.Empty;
    public static readonly string kongregateAPIKey = string.Empty;
    public static readonly string FlurryID = string.Empty;

    /// <summary>Blitz timing in seconds: a turn, the wait for a first-priority opponent, then for anyone.</summary>
    public static int blitzTurnTime = 60;
    public static int blitzFirstPriorityTime = 30;
    public static int blitzFallbackTime = 60;
    /// <summary>Seconds a blitz challenge waits for an answer when the game does not say.</summary>
    public static int defaultBlitzWaitTimer = 60;
    public static int challengeHasBeenMadeScreenLifetimeSecs = 60;

    /// <summary>Text scale of Arabic labels when a label sets none.</summary>
    public static readonly float DEFAULT_SCALE_TEXT_SMALL = 0.8f;
    public static readonly float DEFAULT_SCALE_TEXT_LARGE = 1.0f;

    /// <summary>Match rules: actions a player may do in a turn, cards drawn into the hand.</summary>
    public int actionsPerTurn = 3;
    public int turnRestrictionCount = 3;
    public int MaxActionPointsOnTurn = 3;
    public int RealTimeCp = 3;
    public int cardsInHand = 3;
    public int initialCardsInHand = 3;
    /// <summary>On a setup draw the hand is filled with units until it holds this many.</summary>
    public int handLimit = 3;
    /// <summary>Cards a blitz carousel holds at most.</summary>
    public int MaxCards = 5;
    /// <summary>Turns an undo costs.</summary>
    public int likeCost = 1;
    public bool needMoveConfirmation = false;

    /// <summary>Seconds between polls: chat while open / closed, game list, lobby, turn notifications.</summary>
    public float chatPingTimeWhenActivChatSec = 5.0f;
    /// <summary>
    /// PING_MSG_REFRESH_TIME is static and already set when any instance is built, so this starts
    /// at 30 seconds.
    /// </summary>
    public float chatPingTimeWhenNotActivChatSec = PING_MSG_REFRESH_TIME;
    public float gameListCheckInterval = 30.0f;
    public float autorefreshTime = 30.0f;
    public float ClientGetNotificationDelay = 30.0f;

    /// <summary>Idle animation: seconds until a unit falls asleep, and the pause range between idles.</summary>
    public float timeToCharacterSleep = 20.0f;
    public float minTimeToRepeatIdle = 5.0f;
    public float maxTimeToRepeatIdle = 10.0f;

    /// <summary>Days after which the rate-us question comes back, one entry per refusal.</summary>
    public float[] CancelationIntervals = { 1.0f, 3.0f, 7.0f };

    public float MUSIC_VOLUME = 1.0f;

    public bool CameraFollowMove = true;
    public bool CameraFollowSpawn = true;
    public bool CameraFollowTeleport = true;
    public bool CameraFollowAttack = true;
    public bool CameraFollowHealing = true;
    public bool CameraFollowCustomAction = true;

    public Color VictoryNormalText = new Color32(255, 238, 188, 255);
    public Color DefeatNormalText = new Color32(208, 206, 200, 255);
    /// <summary>
    /// HEALTH_INDICATOR_COLORS is static, so it is filled before any instance field initialiser
    /// runs, even though it is declared below; each Color32 converts implicitly to Color. Indexes 0
    /// to 2 give the high, medium and low colours, matching the HEALTH_INDICATOR_* fields.
    /// </summary>
    public Color greatHPBarColor = HEALTH_INDICATOR_COLORS[0];
    public Color mediumHPBarColor = HEALTH_INDICATOR_COLORS[1];
    public Color lowHPBarColor = HEALTH_INDICATOR_COLORS[2];
    public Color colorGreenChallenge = new Color32(0x3B, 0xD5, 0x55, 255);
    static readonly Color32[] HEALTH_INDICATOR_COLORS = {
        new Color32(0x3B, 0xD5, 0x55, 255), new Color32(255, 233, 0, 255), new Color32(0xFC, 0x50, 0x50, 255) };

    /// <summary>The full-screen choice, kept between runs.</summary>
    public bool fullscreen {
        // A missing pref reads as windowed.
        get { return PlayerPrefsExt.GetInt("fullscreen", 0) == 1; }
        set { PlayerPrefsExt.SetInt("fullscreen", value ? 1 : 0); }
    }

    /// <summary>
    /// Records the choice first, then applies it.
    /// </summary>
    public void ChangeScreenMode(bool fullScreen) {
        fullscreen = fullScreen;
        SetFullScreen(fullScreen);
    }

    /// <summary>The language code in use: the stored option, else the built-in default ("en").</summary>
    public string Language() {
        string language = GetLanguage();
        return string.IsNullOrEmpty(language) ? LANGUAGE : language;
    }

    /// <summary>
    /// Looks only at the device language, unlike IsRightToLeft.
    /// </summary>
    public bool IsArabicDevice() {
        return Application.systemLanguage == SystemLanguage.Arabic;
    }

    /// <summary>Analytics: a mission level was started.</summary>
    public void TrackLevelStarted(string levelName, int packIndex) {
        // Only writes a log line here.
        Debug.Log("Level started: " + levelName + " (pack " + packIndex + ")");
    }
}
