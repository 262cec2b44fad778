/*
 * Loads the game's UI texts and language fonts from tab-separated files and exposes them through a
 * static singleton. Start calls CheckFiles, which reads a language config (name, font, size) and
 * picks a text file: a translation for the device language, or English otherwise. Files in
 * persistent data are preferred over bundled Resources assets. LoadData then fills the shared
 * static dictionary, sets the font materials, stores language prefs and collects the hints. Reload
 * switches between English and the local language, rebuilds the data the same way and raises
 * languageChangedEvent so listeners can refresh.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

public class TextsData : MonoBehaviour {

	/// <summary>
	/// english means the English file is loaded; local means a translation for the device language
	/// is loaded. LoadData stores this in PlayerPrefs under "language" as "english" or "local".
	/// </summary>
	public enum Lang
	{
		english,
		local
	}

	/// <summary>
	/// Each member has an explicit value that is a multiple of ten. GetText itself takes a string
	/// key, so this enum plays no part in the lookup code shown here.
	/// </summary>
	public enum textId
	{
		loading = 10, 
		button_race = 20, 
		button_menu_video = 40,
		button_leaderboards = 50,
		button_achievements = 60, 
		button_customize = 70,
		button_garage = 80, 
		button_daily_time = 100, 
		options_steering = 110,
		options_sensitivity = 120, 
		options_sound = 130, 
		options_music = 140, 
		button_change = 150, 
		steering_buttons_man_acc = 160, 
		steering_buttons_man_acc_desc = 170, 
		steering_tilt_man_acc = 180, 
		steering_tilt_man_acc_desc = 190,
		steering_pad_man_acc = 200, 
		steering_pad_man_acc_desc = 210, 
		steering_pad_auto_acc = 220, 
		steering_pad_auto_acc_desc = 230,
		steering_buttons_auto_acc = 240, 
		steering_buttons_auto_acc_desc = 250, 
		steering_tilt_auto_acc = 260, 
		steering_tilt_auto_acc_desc = 270, 
		button_select = 280, 
		button_selected = 290, 
		button_shop_cash = 300, 
		button_shop_gold = 310,
		shop_gold = 320, 
		shop_gold_desc = 330, 
		shop_cash = 340, 
		shop_cash_desc = 350, 
		purch_double_cash = 360, 
		purchDesc_double_cash = 370, 
		purch_gold_pack = 380, 
		purch_modest_gold_pack = 390, 
		purch_super_gold_pack = 400, 
		purch_mega_gold_pack = 410,
		purch_extra_gold_pack = 420, 
		purch_ultra_gold_pack = 430, 
		shop_best_offer = 440, 
		achiev_1 = 450, 
		achievDesc_1 = 460, 
		achiev_2 = 470, 
		achievDesc_2 = 480,
		achiev_3 = 490, 
		achievDesc_3 = 500, 
		achiev_4 = 510, 
		achievDesc_4 = 520, 
		achiev_5 = 530, 
		achievDesc_5 = 540, 
		achiev_6 = 550, 
		achievDesc_6 = 560,
		achiev_7 = 570, 
		achievDesc_7 = 580, 
		achiev_8 = 590, 
		achievDesc_8 = 600, 
		achiev_9 = 610, 
		achievDesc_9 = 620, 
		achiev_10 = 630, 
		achievDesc_10 = 640, 
		achiev_11 = 650, 
		achievDesc_11 = 660, 
		achiev_12 = 670, 
		achievDesc_12 = 680, 
		achiev_13 = 690, 
		achievDesc_13 = 700, 
		achiev_14 = 710, 
		achievDesc_14 = 720,
		achiev_15 = 730, 
		achievDesc_15 = 740, 
		achiev_16 = 750, 
		achievDesc_16 = 760, 
		achiev_17 = 770, 
		achievDesc_17 = 780, 
		achiev_18 = 790, 
		achievDesc_18 = 800,
		achiev_19 = 810, 
		achievDesc_19 = 820, 
		achiev_20 = 830, 
		achievDesc_20 = 840, 
		achiev_21 = 850, 
		achievDesc_21 = 860, 
		achiev_22 = 870, 
		achievDesc_22 = 880,
		achiev_23 = 890, 
		achievDesc_23 = 900, 
		achiev_24 = 910, 
		achievDesc_24 = 920, 
		achiev_25 = 930, 
		achievDesc_25 = 940, 
		achiev_26 = 950, 
		achievDesc_26 = 960,
		achiev_27 = 970, 
		achievDesc_27 = 980, 
		achiev_28 = 990, 
		achievDesc_28 = 1000, 
		achiev_29 = 1010, 
		achievDesc_29 = 1020, 
		achiev_30 = 1030, 
		achievDesc_30 = 1040, 
		achiev_31 = 1050,
		achievDesc_31 = 1060, 
		achiev_32 = 1070, 
		achievDesc_32 = 1080, 
		achiev_33 = 1090, 
		achievDesc_33 = 1100, 
		achiev_34 = 1110, 
		achievDesc_34 = 1120,
		achiev_35 = 1130, 
		achievDesc_35 = 1140, 
		achiev_36 = 1150, 
		achievDesc_36 = 1160, 
		achiev_37 = 1170, 
		achievDesc_37 = 1180,
		achiev_38 = 1190, 
		achievDesc_38 = 1200, 
		achiev_39 = 1210, 
		achievDesc_39 = 1220,
		achiev_40 = 1230, 
		achievDesc_40 = 1240, 
		achiev_41 = 1250, 
		achievDesc_41 = 1260,
		achiev_42 = 1270, 
		achievDesc_42 = 1280,
		achiev_43 = 1290, 
		achievDesc_43 = 1300, 
		achiev_44 = 1310, 
		achievDesc_44 = 1320,
		achiev_45 = 1330, 
		achievDesc_45 = 1340, 
		achiev_46 = 1350, 
		achievDesc_46 = 1360,
		achiev_47 = 1370, 
		achievDesc_47 = 1380, 
		achiev_48 = 1390, 
		achievDesc_48 = 1400, 
		achiev_49 = 1410, 
		achievDesc_49 = 1420, 
		achiev_50 = 1430, 
		achievDesc_50 = 1440,
		achiev_51 = 1450, 
		achievDesc_51 = 1460, 
		achiev_52 = 1470, 
		achievDesc_52 = 1480, 
		achiev_53 = 1490, 
		achievDesc_53 = 1500, 
		achiev_54 = 1510, 
		achievDesc_54 = 1520,
		achiev_55 = 1530, 
		achievDesc_55 = 1540, 
		achiev_56 = 1550, 
		achievDesc_56 = 1560, 
		achiev_57 = 1570, 
		achievDesc_57 = 1580, 
		achiev_58 = 1590, 
		achievDesc_58 = 1600,
		achiev_59 = 1610, 
		achievDesc_59 = 1620, 
		achiev_60 = 1630, 
		achievDesc_60 = 1640, 
		achiev_61 = 1650, 
		achievDesc_61 = 1660, 
		achiev_62 = 1670, 
		achievDesc_62 = 1680,
		achiev_63 = 1690, 
		achievDesc_63 = 1700, 
		achiev_64 = 1710, 
		achievDesc_64 = 1720, 
		achiev_65 = 1730, 
		achievDesc_65 = 1740, 
		achiev_66 = 1750, 
		achievDesc_66 = 1760,
		button_claim = 1770, 
		customize_color = 1780, 
		customize_decal_color = 1790, 
		garage_decal_bonus_title = 1800, 
		garage_car_tier = 1810, 
		garage_special_abilities = 1820,
		garage_upgrade_bonus_title = 1830, 
		garage_speed_bar = 1840, 
		garage_nitro_bar = 1850, 
		garage_gas_bar = 1860, 
		button_upgrade = 1870, 
		upgrade_speed = 1880, 
		upgrade_nitro = 1890, 
		upgrade_gas = 1900, 
		upgrade_for = 1910, 
		stage_info_type = 1920, 
		conditions_title = 1930, 
		button_go_race = 1940, 
		popupTitle_boosts = 1950, 
		boost_random = 1960, 
		boost_random_desc = 1970,
		boost_turbo = 1980, 
		boost_turbo_desc = 1990, 
		boost_magnet = 2000, 
		boost_magnet_desc = 2010, 
		boost_multiplier = 2020, 
		boost_multiplier_desc = 2030, 
		boost_nitro = 2040, 
		boost_nitro_desc = 2050,
		buy_for = 2060, 
		button_play = 2070, 
		speed_unit = 2080, 
		best_combo = 2090,
		fuel_bar = 2100, 
		button_skip = 2110,
		button_video = 2120, 
		continue_desc = 2130, 
		or = 2140, 
		low_gas = 2150, 
		result_double_cash = 2160,
		result_double_cash_desc = 2170, 
		result_video_double_cash = 2180,
		result_video_double_cash_desc = 2190, 
		result_score = 2200, 
		result_reward = 2210,
		button_restart = 2220, 
		button_info = 2230,
		button_continue = 2240,
		info_combo = 2250,
		info_over_100_distance = 2260,
		info_wrong_way_distance = 2270,
		info_coins = 2280,
		info_max_speed_distance = 2290,
		info_near_misses = 2300,
		info_overall_distance = 2310,
		info_police_bonus = 2320,
		info_finish_bonus = 2330,
		info_score = 2340,
		info_reward = 2350,
		pause_title = 2360,
		pause_conditions = 2370,
		pause_restart = 2380,
		pause_quit = 2390,
		pause_settings = 2400,
		pause_resume = 2410,
		condition_distance_desc = 2420, 
		condition_distance = 2430, 
		condition_distance_boss_desc = 2440, 
		objective_distance_boss_desc = 2450,
		condition_combo_desc = 2460, 
		condition_combo = 2470, 
		condition_combo_boss_desc = 2480, 
		objective_combo_boss_desc = 2490,
		condition_nearMisses_desc = 2500, 
		condition_nearMisses = 2510, 
		condition_nearMisses_boss_desc = 2520, 
		objective_nearMisses_boss_desc = 2530,
		condition_score_desc = 2540, 
		condition_score = 2550, 
		condition_score_boss_desc = 2560, 
		objective_score_boss_desc = 2570,
		condition_letters_desc = 2580, 
		condition_letters = 2590,
		condition_gears_desc = 2600, 
		condition_gears = 2610,
		condition_logos_desc = 2620, 
		condition_logos = 2630,
		meters_short = 2640, 
		seconds_short = 2650, 
		success = 2660, 
		fail = 2670, 
		tutorial_acc = 2680,
		tutorial_brake = 2690, 
		tutorial_nitro = 2700, 
		tutorial_fuel = 2710, 
		tutorial_finished = 2720,
		tutorial_steering_tilt = 2730, 
		tutorial_steering_buttons = 2740, 
		tutorial_radar = 2750,
		tutorial_radar_distance = 2760, 
		tutorial_radar_speed = 2770, 
		tutorial_emp = 2780,
		boost_cash = 2790, 
		free_boost = 2800, 
		free_boosts = 2810, 
		boss_info_distance = 2820,
		boss_info_combo = 2830, 
		boss_info_nearMiss = 2840, 
		boss_info_points = 2850,
		popupTitle_noCash = 2860, 
		popupDesc_noCash = 2870, 
		button_cancel = 2880,
		button_noCashPopup_buy = 2890,
		popupTitle_noPremium = 2900, 
		popupDesc_noPremium = 2910, 
		button_goToShop = 2920, 
		popupTitle_noInternet = 2930, 
		popupDesc_noInternet = 2940, 
		button_ok = 2950, 
		popupTitle_purchaseFailed = 2960,
		popupDesc_purchaseFailed = 2970, 
		button_back = 2980, 
		popupTitle_noVideo = 2990,
		popupDesc_noVideo = 3000, 
		popupTitle_doubleCash = 3010, 
		popupDesc_doubleCash = 3020,
		popupTitle_noGyro = 3030, 
		popupDesc_noGyro = 3040, 
		popup_noGyro_button_yes = 3050,
		popup_noGyro_button_no = 3060,
		popupTitle_buyContinue = 3070,
		popupDesc_buyContinue = 3080,
		popupTitle_quit = 3090,
		popupDesc_quit = 3100,
		button_quit = 3110,
		stage_info_oneLane = 3120,
		stage_info_twoLanes = 3130,
		stage_info_bestScore = 3140,
		stage_info_bonus = 3150,
		stage_info_avoid = 3160,
		stage_info_reward = 3170,
		stage_info_police = 3180,
		popupDesc_buy = 3190,
		price_free = 3200,
		decal_skill_extraTime = 3210, 
		decal_skill_cash = 3220,
		decal_skill_locked = 3230,
		popupTitle_buy = 3240,
		popupDesc_buy_decal = 3250, 
		button_daily_goNow = 3260,
		button_daily_completed = 3270,
		daily_day = 3280, 
		daily_spin_price = 3290, 
		daily_cashMulti = 3300, 
		daily_magnet = 3310, 
		daily_cash = 3320, 
		daily_nitro = 3330, 
		daily_upgrade = 3340, 
		daily_gold = 3350, 
		avatar_caleb = 3360, 
		avatar_troll = 3370, 
		avatar_ray = 3380, 
		avatar_shino = 3390, 
		avatar_roxana = 3400,
		freeCar_owned = 3410, 
		freeCar_owned_keys = 3420,
		car_skill_time = 3430,
		car_skill_cash = 3440,
		car_skill_decal_empty = 3450,
		car_tiers = 3460,
		car_tier = 3470,
		car_tier_lock = 3480,
		car_star_lock = 3490,
		garage_hint_extraLIfe = 3500,
		garage_hint_cash = 3510,
		garage_hint_combo = 3520,
		garage_hint_nearMiss = 3530,
		garage_hint_headStart = 3540,
		garage_hint_coins = 3550,
		garage_hint_stars = 3560,
		garage_hint_oil = 3570,
		garage_hint_points = 3580,
		garage_hint_special = 3590,
		tutorial_garage_skills = 3600,
		tutorial_garage_skills_desc = 3610,
		tutorial_garage_special = 3620,
		tutorial_garage_nextCar = 3630,
		tutorial_garage_nexCarSkills = 3640,
		tutorial_garage_speed = 3650, 
		tutorial_garage_finished = 3660,
		tutorial_customize_paint = 3670, 
		tutorial_customize_color = 3680, 
		tutorial_customize_decal = 3690,
		tutorial_customize_nextDecal = 3700, 
		tutorial_customize_decalColor = 3710, 
		tutorial_customize_decalSkill = 3720, 
		tutorial_customize_buyDecal = 3730, 
		tutorial_customize_decalBuyed = 3740,
		popupTitle_promoKey_keyUsed = 3750,
		popupDesc_promoKey_keyUsed = 3760,
		popupTitle_promoKey_ownKey = 3770,
		popupDesc_promoKey_ownKey = 3780,
		popupTitle_promoKey_wrongKey = 3790,
		popupDesc_promoKey_wrongKey = 3800,
		popupTitle_promoKey_correctKey = 3810,
		popupDesc_promoKey_correctKey_car = 3820,
		popupDesc_promoKey_correctKey_cash = 3830,
		popupTitle_promoKey_carReceived = 3840,
		popupDesc_promoKey_carReceived = 3850,
		popupTitle_promoKey_cashReceived = 3860,
		popupDesc_promoKey_cashReceived = 3870, 
		popupTitle_promoKey_unlocked = 3880,
		popupDesc_promoKey_unlocked = 3890, 
		promoKey_addKey = 3900, 
		button_buy = 3910,
		tierLock_stars_achieved = 3920,
		tierLock_stars_need = 3930, 
		tierLock_tierPercent = 3940, 
		tierLock_tierTracks = 3950, 
		upperBelt_car_tier = 3960, 
		upperBelt_car_tiers = 3970, 
		notification_newDaily_title = 3980, 
		notification_newDaily_message = 3990, 
		notification_newDaily_status = 4000, 
		notification_dailyAgain_title = 4010, 
		notification_dailyAgain_message = 4020, 
		notification_dailyAgain_status = 4030, 
		notification1_title = 4040, 
		notification1_message = 4050, 
		notification1_status = 4060, 
		notification2_title = 4070, 
		notification2_message = 4080,
		notification2_status = 4090,
		boss_fuel_bar = 4100, 
		shop_most_popular = 4110,
		purch_pack1 = 4120, 
		purch_pack2 = 4130, 
		purch_pack3 = 4140, 
		purch_pack4 = 4150, 
		purch_pack5 = 4160, 
		purch_pack6 = 4170, 
		garage_car_tiers = 4180,
		radar_max_dist = 4190,
		boss_completed = 4200,
		boss_ready = 4210,
		boss_no_car = 4220,
		button_change_car = 4230,
		button_buy_car = 4240,
		popupTitle_video = 4250,
		popupDesc_video = 4260,
		popupTitle_video_single = 4270,
		popupDesc_video_single = 4280,
		popupTitle_video_premium = 4290,
		popupDesc_video_premium = 4300,
		popupTitle_video_premium_single = 4310,
		popupDesc_video_premium_single = 4320,
		free_upgrade = 4330, 
		free_upgrades = 4340, 
		popupTitle_noCar = 4350, 
		popupDesc_noCar = 4360, 
		button_changeCar = 4370, 
		popupTitle_noCashDaily = 4380,
		popupDesc_noCashDaily = 4390, 
		intro_company = 4400, 
		intro_presents = 4410, 
		intro_gameName = 4420, 
		intro_cloud1 = 4430, 
		intro_cloud2 = 4440, 
		intro_cloud3 = 4450, 
		intro_cloud4 = 4460, 
		intro_cloud5 = 4470, 
		intro_cloud6 = 4480, 
		intro_cloud7 = 4490, 
		intro_cloud8 = 4500, 
		intro_cloud9 = 4510, 
		intro_cloud10 = 4520, 
		popupTitle_steering = 4530, 
		tutorialRace_avoid = 4540, 
		tutorialRace_overtake = 4550, 
		tutorialRace_brake = 4560, 
		floating_combo = 4570, 
		objective_completed = 4580, 
		choose_driver = 4590, 
		garage_upgradeBonus = 4600, 
		button_freeSpin = 4610, 
		daily_reward_title = 4620, 
		car1_name = 4630, 
		car2_name = 4640, 
		car3_name = 4650, 
		car4_name = 4660, 
		car5_name = 4670, 
		car6_name = 4680, 
		car7_name = 4690, 
		car8_name = 4700, 
		car9_name = 4710, 
		car10_name = 4720, 
		car11_name = 4730, 
		car12_name = 4740, 
		car13_name = 4750, 
		car14_name = 4760, 
		car15_name = 4770, 
		car16_name = 4780, 
		car17_name = 4790, 
		car18_name = 4800, 
		car19_name = 4810, 
		car20_name = 4820, 
		car21_name = 4830, 
		car22_name = 4840, 
		car23_name = 4850, 
		car24_name = 4860, 
		car25_name = 4870, 
		freeCar_received = 4880, 
		freeCar_howTo_title = 4890, 
		freeCar_howTo_desc= 4900,
		freeCar_yourKey = 4910, 
		freeCar_yourKey_desc = 4920, 
		freeCar_enterKey_desc = 4930, 
		button_generate = 4940, 
		button_enterKey = 4950, 
		button_done = 4960, 
		freeCar_enterCode = 4970, 
		options_keyBinding = 4980, 
		options_controllerNotConnected = 4990, 
		bindingTitle = 5000, 
		binding_acceleration = 5010, 
		binding_brake = 5020, 
		binding_nitro = 5030, 
		binding_camera = 5040, 
		binding_pause = 5050, 
		binding_reset = 5060,
		options_changeLanguage = 5070, 
		options_langLocal = 5080, 
		options_langEng = 5090,
		result_doubled = 5100,
		button_maxed = 5110,
		levelUp_desc = 5120,
		levelUp_reward = 5130,
		points_short = 5140,
		daily_turbo = 5150,
		controllerDisconnected_title = 5160,
		controllerDisconnected_desc = 5170,
		controllerDisconnected = 5180,
		controllerDetected_title = 5190,
		controllerDetected_desc = 5200,
		button_no = 5210,
		button_yes = 5220,
		tier2Locked = 5230,
		tier3Locked = 5240,
		tier4Locked = 5250,
		tier5Locked = 5260,
		tier6Locked = 5270,
		tier7Locked = 5280,
		tierLock_starsInfo = 5290,
		tierLock_starsInfo2 = 5300,
		tierLock_stagesInfo = 5310,
		results_title = 5320,
		rater_title = 5330,
		rater_desc = 5340,
		button_rate = 5350,
		button_notNow = 5360,
		bossInfo_race = 5370,
		controllerConnected = 5380,
		hint = 5390,
		button_bought = 5400,
		button_close = 5410,
		bonus_fuel = 5420,
		insert_upgrade_speed = 5430,
		insert_upgrade_nitro = 5440,
		insert_upgrade_gas_tank = 5450,
		insert_buy_car = 5460,
	}

	/// <summary>
	/// Rows of the most recently read text file. CheckFiles and Reload must set it before LoadData
	/// runs, because LoadData parses whatever it holds.
	/// </summary>
	string[] lines;
	string tsv;

	/// <summary>
	/// Set in Start. Reload reaches prefs through PrefsManager.instance in the same way.
	/// </summary>
	static public TextsData instance;

	/// <summary>
	/// Static, and set to true at the end of the first LoadData. It is never set back to false, so
	/// it stays true across reloads.
	/// </summary>
	public static bool initialized = false;

	/// <summary>
	/// Raised only by LanguageChanged, which runs after a Reload and not during the first load in
	/// CheckFiles.
	/// </summary>
	public static event System.Action languageChangedEvent;

	/// <summary>
	/// Replaced with a new dictionary on every LoadData, so any reference to the old instance held
	/// elsewhere keeps the previous language.
	/// </summary>
	public static Dictionary<string, string> textsDict = new Dictionary<string, string> ();

	//fonts
	public Dictionary<string, string> langFont = new Dictionary<string, string> ();
	/// <summary>
	/// Keyed by the same language name as langFont and filled from the third config column.
	/// </summary>
	public Dictionary<string, float> langSize = new Dictionary<string, float> ();
	public string language;
	/// <summary>
	/// Built in LoadData from the consecutive keys hint_1, hint_2 and so on.
	/// </summary>
	public string[] hints;

	public Lang lang;

	/// <summary>
	/// Set to "english" or "local" in LoadData, then written to PlayerPrefs.
	/// </summary>
	string prefsLang;

	/// <summary>
	/// True when the device language has a config row and is not English.
	/// </summary>
	public bool localAvailable = false;

	/// <summary>
	/// Searched by object name in GetFont. It must hold at least one font, because index 0 is the
	/// fallback.
	/// </summary>
	public Font[] fonts;

	/// <summary>
	/// Either the device language name or "English". GetFont uses it as a key into langFont, so it
	/// needs a matching config row.
	/// </summary>
	public string currentLang;

	/// <summary>
	/// Only fontMat and fontAplhaMat are touched in LoadData, where they get the current font's
	/// atlas texture.
	/// </summary>
	public Material fontMat, fontAplhaMat, basicFontMat, alphaFontMat;

	string filePath;
	/// <summary>
	/// Marks that CheckFiles found a translation. Once it is true, the English fallback is skipped.
	/// </summary>
	bool translationSet;

	TextAsset tsvText;


	/// <summary>
	/// Registers the singleton before anything is loaded, so other scripts can reach the object by
	/// the time the first CheckFiles is under way.
	/// </summary>
	void Start () {
		instance = this;

		CheckFiles ();
	}

	public void CheckFiles(){

		// The SystemLanguage enum name, for example "German". This serves as both the config key
		// and the translation file name.
		language = Application.systemLanguage.ToString();

		// A copy in persistent data takes precedence over the bundled asset, so it can replace the
		// config without a rebuild.
		filePath = Application.persistentDataPath + "/lang/language_config.txt";

		if(File.Exists(filePath)){
			tsv = File.ReadAllText(filePath);
			// Trailing CR/LF characters are stripped first, so a final newline does not create an
			// empty last row.
			lines = tsv.TrimEnd('\r', '\n').Split('\n');
		}else{
			filePath = "text/lang/language_config";
			// Resources paths have no extension. If no such asset exists, tsvText is null and the
			// next line throws.
			tsvText = Resources.Load(filePath) as TextAsset;
			lines = tsvText.text.TrimEnd('\r', '\n').Split('\n');
		}

		// Row 0 is a header. Each row needs at least three tab-separated columns (name, font,
		// size), or indexing throws. A repeated name makes Add throw; trailing line breaks are
		// trimmed before splitting, so a final newline adds no blank line.
		for(int i = 1; i < lines.Length; ++i){

			string[] content = lines[i].Split('\t');

			langFont.Add(content[0], content[1]);
			// Sizes are parsed with the invariant culture, so a size like 1.5 reads the same on
			// every device.
			langSize.Add(content[0], System.Convert.ToSingle(content[2], System.Globalization.CultureInfo.InvariantCulture));
		}

		// "English" is excluded, so an English device never offers a separate local option.
		if (langFont.ContainsKey (language) && language != "English") {
			localAvailable = true;
		}

		// jestli existuje překladový soubor pro jazyk

		if (langFont.ContainsKey (language) && File.Exists(Application.persistentDataPath + "/lang/" + language + ".txt") && !PrefsManager.prefsContainer.langEng) {

			// The persistent translation wins over the bundled one. Both branches are skipped when
			// the player has chosen English (langEng).
			filePath = Application.persistentDataPath + "/lang/" + language + ".txt";
			tsv = File.ReadAllText(filePath);
			lines = tsv.TrimEnd('\r', '\n').Split('\n');
			translationSet = true;
			lang = Lang.local;
			currentLang = language;

		}else if(langFont.ContainsKey (language) && !PrefsManager.prefsContainer.langEng){

			// If no bundled asset exists for the language, tsvText is null and translationSet
			// stays false. The English block below then loads English.
			filePath = "text/lang/" + language;
			tsvText = Resources.Load(filePath) as TextAsset;

			if (tsvText != null) {
				lines = tsvText.text.TrimEnd('\r', '\n').Split('\n');
				translationSet = true;
				lang = Lang.local;
				currentLang = language;
			}
		}

		// anglicky
		if (!translationSet) {

			//no translation, load english file from persistent data or resources

			filePath = Application.persistentDataPath + "/lang/English.txt";

			// English fallback, with persistent data first and Resources second, just like the
			// config. The bundled English asset must exist.
			if(File.Exists(filePath)){
				tsv = File.ReadAllText(filePath);
				lines = tsv.TrimEnd('\r', '\n').Split('\n');
			}else{
				filePath = "text/lang/English";
				tsvText = Resources.Load(filePath) as TextAsset;
				lines = tsvText.text.TrimEnd('\r', '\n').Split('\n');
			}

			currentLang = "English";
			lang = Lang.english;
		}

		// Parses whichever file was chosen above into textsDict.
		LoadData ();
	}

	void LoadData () {

		// Row 0 is a header, so both arrays get one slot fewer than lines. Split always returns at
		// least one element, so the size is never negative.
		string[] ids = new string[lines.Length-1];
		string[] texts = new string[lines.Length-1];

		textsDict = new Dictionary<string, string>();

		for (int x = 1; x < lines.Length; x++) {

			// Every row needs at least two tab-separated columns (id, text), or content[1] throws.
			// A repeated id makes Add throw.
			string[] content = lines [x].Split ('\t');

			// přidat texty do slovníku
			ids[x-1] = content[0]; 
			texts[x-1] = content[1];

			textsDict.Add(content[0], content[1]);
		}

		// Both materials get the atlas of the font for currentLang. GetFont is called twice, so
		// the same lookup runs twice.
		fontMat.mainTexture = GetFont().material.mainTexture;
		fontAplhaMat.mainTexture = GetFont().material.mainTexture;

		// Any language other than English is recorded as "local".
		if(currentLang == "English"){
			prefsLang = "english";
		}else{
			prefsLang = "local";
		}

		// Writes only when the stored value differs, which avoids a redundant PlayerPrefs write on
		// every load.
		if (PlayerPrefs.GetString("language",string.Empty) != prefsLang) {
			PlayerPrefs.SetString ("language", prefsLang);
		}

		// Stores the device language name, for example "German", under "deviceLang".
		if (PlayerPrefs.GetString("deviceLang",string.Empty) != language) {
			PlayerPrefs.SetString ("deviceLang", language);
		}

		// Counts the unbroken run of hint keys. With hint_1, hint_2 and hint_3 present and hint_4
		// missing, m ends at 4 and hints gets 3 entries. A hint_5 after that gap is ignored.
		int m = 1;

		while (textsDict.ContainsKey("hint_"+m)) {
			m++;
		}

		hints = new string[m-1];

		for (int y = 0; y < m-1; y++) {
			hints [y] = textsDict ["hint_" + (y+1)];
		} 

		// Set last, so it only becomes true after the dictionary, fonts, prefs and hints are all
		// in place.
		initialized = true;
	}


	/// <summary>
	/// Toggles the language. From English it tries the device translation, and from local it goes
	/// back to English. It then rebuilds the data and notifies listeners.
	/// </summary>
	public void Reload () {

		if (lang == Lang.english) {

			// jestli existuje překladový soubor pro jazyk

			if (langFont.ContainsKey (language) && File.Exists(Application.persistentDataPath + "/lang/" + language + ".txt")) {

				// Unlike CheckFiles, this path ignores langEng, since Reload is what changes that
				// choice. It is reached only when the device language has a config row.
				filePath = Application.persistentDataPath + "/lang/" + language + ".txt";
				tsv = File.ReadAllText(filePath);
				lines = tsv.TrimEnd('\r', '\n').Split('\n');
				translationSet = true;
				lang = Lang.local;
				currentLang = language;

			}else{

				// This branch runs without a langFont check. If no asset is found, lines still
				// holds the previously loaded English rows, and lang and currentLang stay English.
				filePath = "text/lang/" + language;
				tsvText = Resources.Load(filePath) as TextAsset;

				if (tsvText != null) {
					lines = tsvText.text.TrimEnd('\r', '\n').Split('\n');
					translationSet = true;
					lang = Lang.local;
					currentLang = language;
				}
			}

			// Saves the choice so the next CheckFiles picks the translation. This happens even
			// when no translation was found above.
			PrefsManager.prefsContainer.langEng = false;
			PrefsManager.instance.SavePrefs();

		}else{

			//load english file from persistent data or resources

			filePath = Application.persistentDataPath + "/lang/English.txt";

			// Same English lookup as in CheckFiles, with persistent data first and Resources
			// second.
			if(File.Exists(filePath)){
				tsv = File.ReadAllText(filePath);
				lines = tsv.TrimEnd('\r', '\n').Split('\n');
			}else{
				filePath = "text/lang/English";
				tsvText = Resources.Load(filePath) as TextAsset;
				lines = tsvText.text.TrimEnd('\r', '\n').Split('\n');
			}

			currentLang = "English";
			lang = Lang.english;

			// Saves the English choice, which makes the next start-up skip both translation
			// branches in CheckFiles.
			PrefsManager.prefsContainer.langEng = true;
			PrefsManager.instance.SavePrefs();
		}


		// The data is rebuilt before the event fires, so listeners that call GetText in their
		// handler read the new language.
		LoadData ();

		LanguageChanged ();
	}

	public void LanguageChanged(){
		// The null check means no exception is thrown when there are no subscribers.
		if (languageChangedEvent != null) {
			languageChangedEvent ();
		}
	}

	/// <summary>
	/// Indexes textsDict directly, so an unknown id throws KeyNotFoundException rather than
	/// returning a placeholder. Until LoadData runs, the dictionary is empty.
	/// </summary>
	static public string GetText(string id){
#pragma warning disable 219
		string text = "";
#pragma warning restore 219
		text = textsDict [id];
		// Files hold line breaks as the two characters backslash and n. For example, "Go\nNow" as
		// stored text comes back as two lines.
		text = text.Replace ("\\n", "\n");

		return text;
	}

	//Get current language's font
	public Font GetFont(){
		// Falls back to the first font when no name matches. The langFont lookup throws if
		// currentLang has no config row, so "English" needs a row too.
		Font font = fonts [0];
		string fontName = langFont [currentLang];

		for (int x = 0; x < fonts.Length; x++) {
			// Matches on the Unity object name. No break is used, so when several fonts share a
			// name, the last one wins.
			if (fonts[x].name == fontName) {
				font = fonts[x];
			}
		}

		return font;
	}
}
