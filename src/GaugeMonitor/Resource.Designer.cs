#pragma warning disable 1591

namespace GaugeMonitor {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public partial class Array {
			
			// aapt resource value: 0x7f0c0000
			public const int app_language_keys = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int app_language_names = 2131492865;
			
			// aapt resource value: 0x7f0c0002
			public const int pref_app_orientaion_entries = 2131492866;
			
			// aapt resource value: 0x7f0c0003
			public const int pref_app_orientaion_values = 2131492867;
			
			// aapt resource value: 0x7f0c0008
			public const int pref_applet_layout_entries = 2131492872;
			
			// aapt resource value: 0x7f0c0009
			public const int pref_applet_layout_values = 2131492873;
			
			// aapt resource value: 0x7f0c000c
			public const int pref_bscan_speed_entries = 2131492876;
			
			// aapt resource value: 0x7f0c000d
			public const int pref_bscan_speed_values = 2131492877;
			
			// aapt resource value: 0x7f0c0004
			public const int pref_measure_unit_entries = 2131492868;
			
			// aapt resource value: 0x7f0c0005
			public const int pref_measure_unit_values = 2131492869;
			
			// aapt resource value: 0x7f0c000a
			public const int pref_plot_type_entries = 2131492874;
			
			// aapt resource value: 0x7f0c000b
			public const int pref_plot_type_values = 2131492875;
			
			// aapt resource value: 0x7f0c0006
			public const int pref_tact_mode_entries = 2131492870;
			
			// aapt resource value: 0x7f0c0007
			public const int pref_tact_mode_values = 2131492871;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
			}
		}
		
		public partial class Attribute {
			
			// aapt resource value: 0x7f01019d
			public const int @checked = 2130772381;
			
			// aapt resource value: 0x7f0101a0
			public const int decimals = 2130772384;
			
			// aapt resource value: 0x7f0101a2
			public const int disable_swipe = 2130772386;
			
			// aapt resource value: 0x7f0101a3
			public const int fontPath = 2130772387;
			
			// aapt resource value: 0x7f01019c
			public const int maxStates = 2130772380;
			
			// aapt resource value: 0x7f01019f
			public const int maxVal = 2130772383;
			
			// aapt resource value: 0x7f01019e
			public const int minVal = 2130772382;
			
			// aapt resource value: 0x7f01019b
			public const int state = 2130772379;
			
			// aapt resource value: 0x7f0101a8
			public const int state_five = 2130772392;
			
			// aapt resource value: 0x7f0101a7
			public const int state_four = 2130772391;
			
			// aapt resource value: 0x7f0101a4
			public const int state_one = 2130772388;
			
			// aapt resource value: 0x7f0101a6
			public const int state_three = 2130772390;
			
			// aapt resource value: 0x7f0101a5
			public const int state_two = 2130772389;
			
			// aapt resource value: 0x7f0101a1
			public const int value = 2130772385;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f0f0000
			public const int bscan_cursor = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int item_edit_selection = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int item_selection = 2131689474;
			
			// aapt resource value: 0x7f0f0003
			public const int label = 2131689475;
			
			// aapt resource value: 0x7f0f0004
			public const int light_background = 2131689476;
			
			// aapt resource value: 0x7f0f0005
			public const int midline_green = 2131689477;
			
			// aapt resource value: 0x7f0f0006
			public const int midline_red = 2131689478;
			
			// aapt resource value: 0x7f0f0007
			public const int strobe_line = 2131689479;
			
			// aapt resource value: 0x7f0f0008
			public const int strobe_selected_line = 2131689480;
			
			// aapt resource value: 0x7f0f0009
			public const int wheelColorFilter = 2131689481;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int action_select_all_checked_normal = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int action_select_all_unchecked_normal = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int battery_h2 = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int battery_h3 = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int battery_h4 = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int battery_v1 = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int battery_v2 = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int battery_v3 = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int battery_v4 = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int battery_v5 = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int battery_v6 = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int bscan_action_move = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int bscan_action_resize = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int connection_icon = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int connection_icon_selected = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int contact1 = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int contact2 = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int contact3 = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int contact4 = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int ic_checked = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int ic_denim_01 = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int ic_denim_04 = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int ic_denim_05 = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int ic_gold_01 = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int ic_search = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int ic_stop_search = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int ic_tact_strobe_1 = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int ic_tact_strobe_1_min = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int ic_tact_strobe_2_min = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int ic_unchecked = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int inch = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int knopka_avto = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int knopka_mnual = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int methodacf = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int methodlevel1 = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int methodlevel2 = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int methodno = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int mm = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int mode_plot_act_move = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int mode_plot_act_resize = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int settings = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int settings_selected = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int theta = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int waveA = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int waveA_selected = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int waveDigit = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int waveDigit_selected = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int waveSS = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int waveSS_selected = 2130837552;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			public const int ACT_CBS_DELETE = 2131296522;
			
			public const int ACT_CBS_EDIT = 2131296514;
			
			public const int ACT_CBS_TOGGLE_ALL = 2131296510;
			
			public const int ACT_MAIN_ADD_MATERIAL = 2131296512;
			
			public const int ACT_MAIN_RESET_MATERIAL = 2131296513;
			
			public const int ALT = 2131296306;
			
			public const int ActionAddItem = 2131296523;
			
			public const int ActionDeleteItem = 2131296524;
			
			public const int Applets = 2131296475;
			
			public const int CTRL = 2131296307;
			
			public const int FUNCTION = 2131296308;
			
			public const int ListView = 2131296525;
			
			public const int META = 2131296309;
			
			public const int SHIFT = 2131296310;
			
			public const int SYM = 2131296311;
			
			public const int SelectAllMenuItem = 2131296526;
			
			public const int TextTitle = 2131296457;
			
			public const int TextValue = 2131296458;
			
			public const int ToolbarView = 2131296527;
			
			public const int acf_strobe_default = 2131296463;
			
			public const int action0 = 2131296485;
			
			public const int action_bar = 2131296385;
			
			public const int action_bar_activity_content = 2131296257;
			
			public const int action_bar_container = 2131296384;
			
			public const int action_bar_root = 2131296380;
			
			public const int action_bar_spinner = 2131296258;
			
			public const int action_bar_subtitle = 2131296352;
			
			public const int action_bar_title = 2131296351;
			
			public const int action_btn = 2131296404;
			
			public const int action_container = 2131296482;
			
			public const int action_context_bar = 2131296386;
			
			public const int action_divider = 2131296489;
			
			public const int action_image = 2131296483;
			
			public const int action_menu_divider = 2131296259;
			
			public const int action_menu_presenter = 2131296260;
			
			public const int action_mode_bar = 2131296382;
			
			public const int action_mode_bar_stub = 2131296381;
			
			public const int action_mode_close_button = 2131296353;
			
			public const int action_text = 2131296484;
			
			public const int actions = 2131296498;
			
			public const int activity_chooser_view_content = 2131296354;
			
			public const int add = 2131296300;
			
			public const int alertTitle = 2131296373;
			
			public const int algorithms_button = 2131296410;
			
			public const int all = 2131296338;
			
			public const int always = 2131296312;
			
			public const int asFirstBlock = 2131296422;
			
			public const int asThirdBlock = 2131296427;
			
			public const int ascan_plot = 2131296418;
			
			public const int async = 2131296342;
			
			public const int auto = 2131296324;
			
			public const int beginning = 2131296303;
			
			public const int block = 2131296432;
			
			public const int block_cell = 2131296465;
			
			public const int block_gain = 2131296424;
			
			public const int block_group = 2131296464;
			
			public const int blocking = 2131296343;
			
			public const int bottom = 2131296317;
			
			public const int btn = 2131296479;
			
			public const int btn_cell_left = 2131296468;
			
			public const int btn_cell_right = 2131296469;
			
			public const int btn_down = 2131296416;
			
			public const int btn_enter = 2131296414;
			
			public const int btn_group_left = 2131296466;
			
			public const int btn_group_right = 2131296467;
			
			public const int btn_left = 2131296415;
			
			public const int btn_minus = 2131296411;
			
			public const int btn_plus = 2131296412;
			
			public const int btn_right = 2131296417;
			
			public const int btn_start_calibration = 2131296528;
			
			public const int btn_unit = 2131296529;
			
			public const int btn_up = 2131296413;
			
			public const int buttonPanel = 2131296360;
			
			public const int calligraphy_tag_id = 2131296284;
			
			public const int cancel_action = 2131296486;
			
			public const int center = 2131296325;
			
			public const int center_horizontal = 2131296326;
			
			public const int center_vertical = 2131296327;
			
			public const int checkbox = 2131296376;
			
			public const int chronometer = 2131296494;
			
			public const int clean_btn = 2131296435;
			
			public const int clip_horizontal = 2131296334;
			
			public const int clip_vertical = 2131296335;
			
			public const int collapseActionView = 2131296313;
			
			public const int contact_icon = 2131296428;
			
			public const int content = 2131296400;
			
			public const int contentPanel = 2131296363;
			
			public const int coordinator = 2131296446;
			
			public const int counter = 2131296421;
			
			public const int counter_field = 2131296530;
			
			public const int cursorTextLabel = 2131296442;
			
			public const int cursor_field = 2131296443;
			
			public const int custom = 2131296370;
			
			public const int customPanel = 2131296369;
			
			public const int decor_content_parent = 2131296383;
			
			public const int default_activity_button = 2131296357;
			
			public const int design_bottom_sheet = 2131296448;
			
			public const int design_menu_item_action_area = 2131296455;
			
			public const int design_menu_item_action_area_stub = 2131296454;
			
			public const int design_menu_item_text = 2131296453;
			
			public const int design_navigation_view = 2131296452;
			
			public const int device_result = 2131296420;
			
			public const int dgFirstLine = 2131296470;
			
			public const int dgSecondLine = 2131296471;
			
			public const int dgThirdLine = 2131296472;
			
			public const int disableHome = 2131296288;
			
			public const int displayed_mode = 2131296430;
			
			public const int displayed_units = 2131296423;
			
			public const int down_btn = 2131296531;
			
			public const int edit_query = 2131296387;
			
			public const int edit_txt = 2131296403;
			
			public const int enableFirstStrobe = 2131296460;
			
			public const int end = 2131296304;
			
			public const int end_padder = 2131296500;
			
			public const int enterAlways = 2131296319;
			
			public const int enterAlwaysCollapsed = 2131296320;
			
			public const int enter_btn = 2131296532;
			
			public const int exitUntilCollapsed = 2131296321;
			
			public const int expand_activities_button = 2131296355;
			
			public const int expanded_menu = 2131296375;
			
			public const int fab_add_device = 2131296478;
			
			public const int field_ascan_value = 2131296533;
			
			public const int field_method_icon = 2131296534;
			
			public const int field_quality = 2131296535;
			
			public const int field_velocity_unit = 2131296473;
			
			public const int field_velocity_value = 2131296474;
			
			public const int fill = 2131296336;
			
			public const int fill_horizontal = 2131296337;
			
			public const int fill_vertical = 2131296328;
			
			public const int five = 2131296346;
			
			public const int @fixed = 2131296340;
			
			public const int flay_main = 2131296536;
			
			public const int forever = 2131296344;
			
			public const int four = 2131296347;
			
			public const int freeze_label = 2131296419;
			
			public const int gainText = 2131296426;
			
			public const int gain_field = 2131296537;
			
			public const int ghost_view = 2131296266;
			
			public const int group_tabs = 2131296516;
			
			public const int home = 2131296261;
			
			public const int homeAsUp = 2131296289;
			
			public const int icon = 2131296359;
			
			public const int icon_frame = 2131296501;
			
			public const int icon_group = 2131296499;
			
			public const int ifRoom = 2131296314;
			
			public const int image = 2131296356;
			
			public const int image_att = 2131296480;
			
			public const int info = 2131296495;
			
			public const int inftype_icon = 2131296538;
			
			public const int italic = 2131296345;
			
			public const int item_ascan = 2131296518;
			
			public const int item_battery = 2131296515;
			
			public const int item_bscan = 2131296519;
			
			public const int item_connectivity = 2131296521;
			
			public const int item_digit = 2131296517;
			
			public const int item_settings = 2131296520;
			
			public const int item_touch_helper_previous_elevation = 2131296256;
			
			public const int iv_measure_attachment = 2131296539;
			
			public const int largeLabel = 2131296445;
			
			public const int left = 2131296329;
			
			public const int left_btn = 2131296540;
			
			public const int line1 = 2131296279;
			
			public const int line3 = 2131296280;
			
			public const int list = 2131296401;
			
			public const int listMode = 2131296285;
			
			public const int list_item = 2131296358;
			
			public const int ll_custom_list_item_container = 2131296431;
			
			public const int load_btn = 2131296436;
			
			public const int marker = 2131296541;
			
			public const int masked = 2131296509;
			
			public const int maxTextLabel = 2131296440;
			
			public const int max_field = 2131296441;
			
			public const int media_actions = 2131296488;
			
			public const int menu_delete = 2131296511;
			
			public const int message = 2131296507;
			
			public const int method_icon = 2131296429;
			
			public const int middle = 2131296305;
			
			public const int minTextLabel = 2131296438;
			
			public const int min_field = 2131296439;
			
			public const int mini = 2131296339;
			
			public const int minus_btn = 2131296542;
			
			public const int mlvl_strobe_1 = 2131296459;
			
			public const int mlvl_strobe_2 = 2131296461;
			
			public const int mlvl_strobe_2_enable = 2131296462;
			
			public const int mode_cursor_btn = 2131296433;
			
			public const int mode_free_btn = 2131296543;
			
			public const int mode_group = 2131296406;
			
			public const int mode_plot_btn = 2131296544;
			
			public const int multiply = 2131296295;
			
			public const int navigation_header_container = 2131296451;
			
			public const int never = 2131296315;
			
			public const int none = 2131296290;
			
			public const int normal = 2131296286;
			
			public const int notification_background = 2131296497;
			
			public const int notification_main_column = 2131296491;
			
			public const int notification_main_column_container = 2131296490;
			
			public const int one = 2131296348;
			
			public const int pager = 2131296405;
			
			public const int parallax = 2131296332;
			
			public const int parentPanel = 2131296362;
			
			public const int parent_matrix = 2131296267;
			
			public const int pin = 2131296333;
			
			public const int plot = 2131296437;
			
			public const int plus_btn = 2131296545;
			
			public const int progress_circular = 2131296262;
			
			public const int progress_horizontal = 2131296263;
			
			public const int radio = 2131296378;
			
			public const int radio_hide = 2131296407;
			
			public const int radio_plot = 2131296409;
			
			public const int radio_strobes = 2131296408;
			
			public const int right = 2131296330;
			
			public const int right_btn = 2131296546;
			
			public const int right_icon = 2131296496;
			
			public const int right_side = 2131296492;
			
			public const int save_btn = 2131296434;
			
			public const int save_image_matrix = 2131296268;
			
			public const int save_non_transition_alpha = 2131296269;
			
			public const int save_scale_type = 2131296270;
			
			public const int screen = 2131296296;
			
			public const int scroll = 2131296322;
			
			public const int scrollIndicatorDown = 2131296368;
			
			public const int scrollIndicatorUp = 2131296364;
			
			public const int scrollView = 2131296365;
			
			public const int scrollable = 2131296341;
			
			public const int search_badge = 2131296389;
			
			public const int search_bar = 2131296388;
			
			public const int search_button = 2131296390;
			
			public const int search_close_btn = 2131296395;
			
			public const int search_edit_frame = 2131296391;
			
			public const int search_go_btn = 2131296397;
			
			public const int search_mag_icon = 2131296392;
			
			public const int search_plate = 2131296393;
			
			public const int search_src_text = 2131296394;
			
			public const int search_voice_btn = 2131296398;
			
			public const int section = 2131296402;
			
			public const int seekbar = 2131296503;
			
			public const int seekbar_value = 2131296504;
			
			public const int select_dialog_listview = 2131296399;
			
			public const int shortcut = 2131296377;
			
			public const int showCustom = 2131296291;
			
			public const int showHome = 2131296292;
			
			public const int showTitle = 2131296293;
			
			public const int smallLabel = 2131296444;
			
			public const int snackbar_action = 2131296450;
			
			public const int snackbar_text = 2131296449;
			
			public const int snap = 2131296323;
			
			public const int spacer = 2131296361;
			
			public const int spinner = 2131296502;
			
			public const int split_action_bar = 2131296264;
			
			public const int src_atop = 2131296297;
			
			public const int src_in = 2131296298;
			
			public const int src_over = 2131296299;
			
			public const int start = 2131296331;
			
			public const int status_bar_latest_event_content = 2131296487;
			
			public const int submenuarrow = 2131296379;
			
			public const int submit_area = 2131296396;
			
			public const int swiperefresh = 2131296477;
			
			public const int switchWidget = 2131296505;
			
			public const int tabMode = 2131296287;
			
			public const int text = 2131296281;
			
			public const int text2 = 2131296282;
			
			public const int textSpacerNoButtons = 2131296367;
			
			public const int textSpacerNoTitle = 2131296366;
			
			public const int text_input_password_toggle = 2131296456;
			
			public const int textinput_counter = 2131296276;
			
			public const int textinput_error = 2131296277;
			
			public const int three = 2131296349;
			
			public const int time = 2131296493;
			
			public const int titleDividerNoCustom = 2131296374;
			
			public const int title_template = 2131296372;
			
			public const int toolbar = 2131296506;
			
			public const int top = 2131296318;
			
			public const int topPanel = 2131296371;
			
			public const int touch_outside = 2131296447;
			
			public const int transition_current_scene = 2131296271;
			
			public const int transition_layout_save = 2131296272;
			
			public const int transition_position = 2131296273;
			
			public const int transition_scene_layoutid_cache = 2131296274;
			
			public const int transition_transform = 2131296275;
			
			public const int tv_custom_list_item = 2131296547;
			
			public const int tv_msg_hard_mode = 2131296476;
			
			public const int tw_status = 2131296481;
			
			public const int tw_sub_title = 2131296548;
			
			public const int tw_title = 2131296283;
			
			public const int two = 2131296350;
			
			public const int txt_measure_unit = 2131296549;
			
			public const int uniform = 2131296301;
			
			public const int units_gain = 2131296425;
			
			public const int up = 2131296265;
			
			public const int up_btn = 2131296550;
			
			public const int useLogo = 2131296294;
			
			public const int view_offset_helper = 2131296278;
			
			public const int visible = 2131296508;
			
			public const int withText = 2131296316;
			
			public const int wrap_content = 2131296302;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			// aapt resource value: 0x7f0e0000
			public const int abc_config_activityDefaultDur = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int abc_config_activityShortDur = 2131623937;
			
			// aapt resource value: 0x7f0e0005
			public const int app_bar_elevation_anim_duration = 2131623941;
			
			// aapt resource value: 0x7f0e0006
			public const int bottom_sheet_slide_duration = 2131623942;
			
			// aapt resource value: 0x7f0e0002
			public const int cancel_button_image_alpha = 2131623938;
			
			// aapt resource value: 0x7f0e0003
			public const int config_tooltipAnimTime = 2131623939;
			
			// aapt resource value: 0x7f0e0004
			public const int design_snackbar_text_max_lines = 2131623940;
			
			// aapt resource value: 0x7f0e0007
			public const int hide_password_duration = 2131623943;
			
			// aapt resource value: 0x7f0e0008
			public const int show_password_duration = 2131623944;
			
			// aapt resource value: 0x7f0e0009
			public const int status_bar_notification_info_maxnum = 2131623945;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f04001c
			public const int ActivityCalibration = 2130968604;
			
			// aapt resource value: 0x7f04001e
			public const int ActivityCodeScreen = 2130968606;
			
			// aapt resource value: 0x7f04001b
			public const int BscanList = 2130968603;
			
			// aapt resource value: 0x7f040043
			public const int MaterialDialog = 2130968643;
			
			// aapt resource value: 0x7f040021
			public const int MaterialList = 2130968609;
			
			// aapt resource value: 0x7f040022
			public const int ProbeList = 2130968610;
			
			// aapt resource value: 0x7f040000
			public const int abc_action_bar_title_item = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int abc_action_bar_up_container = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int abc_action_bar_view_list_nav_layout = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int abc_action_menu_item_layout = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int abc_action_menu_layout = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int abc_action_mode_bar = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int abc_action_mode_close_item_material = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int abc_activity_chooser_view = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int abc_activity_chooser_view_list_item = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int abc_alert_dialog_button_bar_material = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int abc_alert_dialog_material = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int abc_alert_dialog_title_material = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public const int abc_dialog_title_material = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int abc_expanded_menu_layout = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public const int abc_list_menu_item_checkbox = 2130968590;
			
			// aapt resource value: 0x7f04000f
			public const int abc_list_menu_item_icon = 2130968591;
			
			// aapt resource value: 0x7f040010
			public const int abc_list_menu_item_layout = 2130968592;
			
			// aapt resource value: 0x7f040011
			public const int abc_list_menu_item_radio = 2130968593;
			
			// aapt resource value: 0x7f040012
			public const int abc_popup_menu_header_item_layout = 2130968594;
			
			// aapt resource value: 0x7f040013
			public const int abc_popup_menu_item_layout = 2130968595;
			
			// aapt resource value: 0x7f040014
			public const int abc_screen_content_include = 2130968596;
			
			// aapt resource value: 0x7f040015
			public const int abc_screen_simple = 2130968597;
			
			// aapt resource value: 0x7f040016
			public const int abc_screen_simple_overlay_action_mode = 2130968598;
			
			// aapt resource value: 0x7f040017
			public const int abc_screen_toolbar = 2130968599;
			
			// aapt resource value: 0x7f040018
			public const int abc_search_dropdown_item_icons_2line = 2130968600;
			
			// aapt resource value: 0x7f040019
			public const int abc_search_view = 2130968601;
			
			// aapt resource value: 0x7f04001a
			public const int abc_select_dialog_material = 2130968602;
			
			// aapt resource value: 0x7f04001d
			public const int activity_cell_list = 2130968605;
			
			// aapt resource value: 0x7f04001f
			public const int activity_group_list = 2130968607;
			
			// aapt resource value: 0x7f040020
			public const int activity_main = 2130968608;
			
			// aapt resource value: 0x7f040054
			public const int ade_act_item = 2130968660;
			
			// aapt resource value: 0x7f04004d
			public const int ade_algo_item = 2130968653;
			
			// aapt resource value: 0x7f04004e
			public const int ade_bsc_item = 2130968654;
			
			// aapt resource value: 0x7f040050
			public const int ade_dev_item = 2130968656;
			
			// aapt resource value: 0x7f040052
			public const int ade_mat_item = 2130968658;
			
			// aapt resource value: 0x7f040051
			public const int ade_msg_item = 2130968657;
			
			// aapt resource value: 0x7f04004f
			public const int ade_msr_item = 2130968655;
			
			// aapt resource value: 0x7f040053
			public const int ade_prb_item = 2130968659;
			
			// aapt resource value: 0x7f040023
			public const int ascan_applet = 2130968611;
			
			// aapt resource value: 0x7f040024
			public const int ascan_plot = 2130968612;
			
			// aapt resource value: 0x7f040025
			public const int ascan_text = 2130968613;
			
			// aapt resource value: 0x7f040048
			public const int ascan_view = 2130968648;
			
			// aapt resource value: 0x7f04002a
			public const int bscan_applet = 2130968618;
			
			// aapt resource value: 0x7f04002b
			public const int bscan_plot = 2130968619;
			
			// aapt resource value: 0x7f04002c
			public const int bscan_text = 2130968620;
			
			// aapt resource value: 0x7f04002d
			public const int bscan_text_extra = 2130968621;
			
			// aapt resource value: 0x7f04002e
			public const int bscan_text_tablo = 2130968622;
			
			// aapt resource value: 0x7f04002f
			public const int design_bottom_navigation_item = 2130968623;
			
			// aapt resource value: 0x7f040030
			public const int design_bottom_sheet_dialog = 2130968624;
			
			// aapt resource value: 0x7f040031
			public const int design_layout_snackbar = 2130968625;
			
			// aapt resource value: 0x7f040032
			public const int design_layout_snackbar_include = 2130968626;
			
			// aapt resource value: 0x7f040033
			public const int design_layout_tab_icon = 2130968627;
			
			// aapt resource value: 0x7f040034
			public const int design_layout_tab_text = 2130968628;
			
			// aapt resource value: 0x7f040035
			public const int design_menu_item_action_area = 2130968629;
			
			// aapt resource value: 0x7f040036
			public const int design_navigation_item = 2130968630;
			
			// aapt resource value: 0x7f040037
			public const int design_navigation_item_header = 2130968631;
			
			// aapt resource value: 0x7f040038
			public const int design_navigation_item_separator = 2130968632;
			
			// aapt resource value: 0x7f040039
			public const int design_navigation_item_subheader = 2130968633;
			
			// aapt resource value: 0x7f04003a
			public const int design_navigation_menu = 2130968634;
			
			// aapt resource value: 0x7f04003b
			public const int design_navigation_menu_item = 2130968635;
			
			// aapt resource value: 0x7f04003c
			public const int design_text_input_password_icon = 2130968636;
			
			// aapt resource value: 0x7f040045
			public const int dialog_acf_strobe = 2130968645;
			
			// aapt resource value: 0x7f04003d
			public const int dialog_ascan_number = 2130968637;
			
			// aapt resource value: 0x7f04003e
			public const int dialog_auto_number_positive = 2130968638;
			
			// aapt resource value: 0x7f04003f
			public const int dialog_float = 2130968639;
			
			// aapt resource value: 0x7f040040
			public const int dialog_float_positive = 2130968640;
			
			// aapt resource value: 0x7f040041
			public const int dialog_gain = 2130968641;
			
			// aapt resource value: 0x7f040042
			public const int dialog_integer = 2130968642;
			
			// aapt resource value: 0x7f040044
			public const int dialog_mlvl_strobe = 2130968644;
			
			// aapt resource value: 0x7f040046
			public const int digit_applet = 2130968646;
			
			// aapt resource value: 0x7f040047
			public const int digit_text = 2130968647;
			
			// aapt resource value: 0x7f040049
			public const int fragment_bscan = 2130968649;
			
			// aapt resource value: 0x7f04004a
			public const int fragment_calibration = 2130968650;
			
			// aapt resource value: 0x7f04004b
			public const int fragment_connectivity = 2130968651;
			
			// aapt resource value: 0x7f04004c
			public const int fragment_digit = 2130968652;
			
			// aapt resource value: 0x7f040055
			public const int notification_action = 2130968661;
			
			// aapt resource value: 0x7f040056
			public const int notification_action_tombstone = 2130968662;
			
			// aapt resource value: 0x7f040057
			public const int notification_media_action = 2130968663;
			
			// aapt resource value: 0x7f040058
			public const int notification_media_cancel_action = 2130968664;
			
			// aapt resource value: 0x7f040059
			public const int notification_template_big_media = 2130968665;
			
			// aapt resource value: 0x7f04005a
			public const int notification_template_big_media_custom = 2130968666;
			
			// aapt resource value: 0x7f04005b
			public const int notification_template_big_media_narrow = 2130968667;
			
			// aapt resource value: 0x7f04005c
			public const int notification_template_big_media_narrow_custom = 2130968668;
			
			// aapt resource value: 0x7f04005d
			public const int notification_template_custom_big = 2130968669;
			
			// aapt resource value: 0x7f04005e
			public const int notification_template_icon_group = 2130968670;
			
			// aapt resource value: 0x7f04005f
			public const int notification_template_lines_media = 2130968671;
			
			// aapt resource value: 0x7f040060
			public const int notification_template_media = 2130968672;
			
			// aapt resource value: 0x7f040061
			public const int notification_template_media_custom = 2130968673;
			
			// aapt resource value: 0x7f040062
			public const int notification_template_part_chronometer = 2130968674;
			
			// aapt resource value: 0x7f040063
			public const int notification_template_part_time = 2130968675;
			
			// aapt resource value: 0x7f040064
			public const int preference = 2130968676;
			
			// aapt resource value: 0x7f040065
			public const int preference_category = 2130968677;
			
			// aapt resource value: 0x7f040066
			public const int preference_category_material = 2130968678;
			
			// aapt resource value: 0x7f040067
			public const int preference_dialog_edittext = 2130968679;
			
			// aapt resource value: 0x7f040068
			public const int preference_dropdown = 2130968680;
			
			// aapt resource value: 0x7f040069
			public const int preference_dropdown_material = 2130968681;
			
			// aapt resource value: 0x7f04006a
			public const int preference_information = 2130968682;
			
			// aapt resource value: 0x7f04006b
			public const int preference_information_material = 2130968683;
			
			// aapt resource value: 0x7f04006c
			public const int preference_list_fragment = 2130968684;
			
			// aapt resource value: 0x7f04006d
			public const int preference_material = 2130968685;
			
			// aapt resource value: 0x7f04006e
			public const int preference_recyclerview = 2130968686;
			
			// aapt resource value: 0x7f04006f
			public const int preference_widget_checkbox = 2130968687;
			
			// aapt resource value: 0x7f040070
			public const int preference_widget_seekbar = 2130968688;
			
			// aapt resource value: 0x7f040071
			public const int preference_widget_seekbar_material = 2130968689;
			
			// aapt resource value: 0x7f040072
			public const int preference_widget_switch = 2130968690;
			
			// aapt resource value: 0x7f040073
			public const int preference_widget_switch_compat = 2130968691;
			
			// aapt resource value: 0x7f040074
			public const int select_dialog_item_material = 2130968692;
			
			// aapt resource value: 0x7f040075
			public const int select_dialog_multichoice_material = 2130968693;
			
			// aapt resource value: 0x7f040076
			public const int select_dialog_singlechoice_material = 2130968694;
			
			// aapt resource value: 0x7f040077
			public const int support_simple_spinner_dropdown_item = 2130968695;
			
			// aapt resource value: 0x7f040078
			public const int toolbar_inside = 2130968696;
			
			// aapt resource value: 0x7f040079
			public const int toolbar_main = 2130968697;
			
			// aapt resource value: 0x7f04007a
			public const int tooltip = 2130968698;
			
			// aapt resource value: 0x7f040026
			public const int view_custom_cell_block = 2130968614;
			
			// aapt resource value: 0x7f040027
			public const int view_custom_cell_list_item = 2130968615;
			
			// aapt resource value: 0x7f040028
			public const int view_custom_group_block = 2130968616;
			
			// aapt resource value: 0x7f040029
			public const int view_custom_list_item = 2130968617;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f100005
			public const int MainMaterial = 2131755013;
			
			// aapt resource value: 0x7f100000
			public const int MultiSelectDelete = 2131755008;
			
			// aapt resource value: 0x7f100006
			public const int MultiSelectEditDelete = 2131755014;
			
			// aapt resource value: 0x7f100001
			public const int cell_list_remove_actions = 2131755009;
			
			// aapt resource value: 0x7f100002
			public const int context_connectivity = 2131755010;
			
			// aapt resource value: 0x7f100003
			public const int group_list_actions = 2131755011;
			
			// aapt resource value: 0x7f100004
			public const int group_list_remove_actions = 2131755012;
			
			// aapt resource value: 0x7f100007
			public const int main = 2131755015;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class Mipmap {
			
			// aapt resource value: 0x7f030000
			public const int ic_launcher = 2130903040;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f0b0069
			public const int ActionMode_DeleteMessage = 2131427433;
			
			// aapt resource value: 0x7f0b0068
			public const int ActionMode_Title = 2131427432;
			
			// aapt resource value: 0x7f0b0057
			public const int AmericanThickness = 2131427415;
			
			// aapt resource value: 0x7f0b0042
			public const int App_BscanName = 2131427394;
			
			// aapt resource value: 0x7f0b0040
			public const int App_CalibrationName = 2131427392;
			
			// aapt resource value: 0x7f0b003f
			public const int App_CellName = 2131427391;
			
			// aapt resource value: 0x7f0b0041
			public const int App_CodeScreen = 2131427393;
			
			// aapt resource value: 0x7f0b003c
			public const int App_GroupName = 2131427388;
			
			// aapt resource value: 0x7f0b003d
			public const int App_MaterialName = 2131427389;
			
			// aapt resource value: 0x7f0b003a
			public const int App_Name = 2131427386;
			
			// aapt resource value: 0x7f0b003e
			public const int App_ProbeName = 2131427390;
			
			// aapt resource value: 0x7f0b003b
			public const int App_Subtitle = 2131427387;
			
			// aapt resource value: 0x7f0b0060
			public const int Bscan_Cursor_Label = 2131427424;
			
			// aapt resource value: 0x7f0b005f
			public const int Bscan_Max_Label = 2131427423;
			
			// aapt resource value: 0x7f0b005e
			public const int Bscan_Min_Label = 2131427422;
			
			// aapt resource value: 0x7f0b004d
			public const int Button_Enter = 2131427405;
			
			// aapt resource value: 0x7f0b0050
			public const int Button_StrobeReset = 2131427408;
			
			// aapt resource value: 0x7f0b0077
			public const int Calibration_DelayText = 2131427447;
			
			// aapt resource value: 0x7f0b0076
			public const int Calibration_NoiseText = 2131427446;
			
			// aapt resource value: 0x7f0b0075
			public const int Calibration_Title = 2131427445;
			
			// aapt resource value: 0x7f0b0078
			public const int Code_Title = 2131427448;
			
			// aapt resource value: 0x7f0b0073
			public const int Common_Title = 2131427443;
			
			// aapt resource value: 0x7f0b0074
			public const int Common_Value = 2131427444;
			
			// aapt resource value: 0x7f0b0095
			public const int ConnectedTo = 2131427477;
			
			// aapt resource value: 0x7f0b009a
			public const int ConnectionLost = 2131427482;
			
			// aapt resource value: 0x7f0b0065
			public const int DialogCancel = 2131427429;
			
			// aapt resource value: 0x7f0b0067
			public const int DialogNo = 2131427431;
			
			// aapt resource value: 0x7f0b0064
			public const int DialogOK = 2131427428;
			
			// aapt resource value: 0x7f0b00a7
			public const int DialogTitleMaterial = 2131427495;
			
			// aapt resource value: 0x7f0b0066
			public const int DialogYes = 2131427430;
			
			// aapt resource value: 0x7f0b009b
			public const int Error_Blocks_NoGroupFound = 2131427483;
			
			// aapt resource value: 0x7f0b002b
			public const int Error_Bluetooth_NotAvailable = 2131427371;
			
			// aapt resource value: 0x7f0b00a0
			public const int Error_Calibration_Delay = 2131427488;
			
			// aapt resource value: 0x7f0b009f
			public const int Error_Calibration_Noise = 2131427487;
			
			// aapt resource value: 0x7f0b00a3
			public const int Error_File_NotSupported = 2131427491;
			
			// aapt resource value: 0x7f0b00a4
			public const int Error_File_Parsing = 2131427492;
			
			// aapt resource value: 0x7f0b0052
			public const int Frequency_Label = 2131427410;
			
			// aapt resource value: 0x7f0b0051
			public const int Gain_Label = 2131427409;
			
			// aapt resource value: 0x7f0b009d
			public const int IncorrectCode = 2131427485;
			
			// aapt resource value: 0x7f0b0062
			public const int Loading_Message2 = 2131427426;
			
			// aapt resource value: 0x7f0b0063
			public const int Loading_Message3 = 2131427427;
			
			// aapt resource value: 0x7f0b00a8
			public const int MHz = 2131427496;
			
			// aapt resource value: 0x7f0b0031
			public const int Material_Aluminum = 2131427377;
			
			// aapt resource value: 0x7f0b0032
			public const int Material_Brass = 2131427378;
			
			// aapt resource value: 0x7f0b0033
			public const int Material_Copper = 2131427379;
			
			// aapt resource value: 0x7f0b0038
			public const int Material_Glass = 2131427384;
			
			// aapt resource value: 0x7f0b002e
			public const int Material_Gold = 2131427374;
			
			// aapt resource value: 0x7f0b0034
			public const int Material_Ice = 2131427380;
			
			// aapt resource value: 0x7f0b0036
			public const int Material_Lead = 2131427382;
			
			// aapt resource value: 0x7f0b0037
			public const int Material_Plexiglass = 2131427383;
			
			// aapt resource value: 0x7f0b0035
			public const int Material_Polyethylene = 2131427381;
			
			// aapt resource value: 0x7f0b002f
			public const int Material_Silver = 2131427375;
			
			// aapt resource value: 0x7f0b0030
			public const int Material_Steel = 2131427376;
			
			// aapt resource value: 0x7f0b0039
			public const int Material_Titan = 2131427385;
			
			// aapt resource value: 0x7f0b0059
			public const int Measure_Resolution_AmericanLabel = 2131427417;
			
			// aapt resource value: 0x7f0b0058
			public const int Measure_Resolution_MetricLabel = 2131427416;
			
			// aapt resource value: 0x7f0b0056
			public const int MetricThickness = 2131427414;
			
			// aapt resource value: 0x7f0b00a9
			public const int No = 2131427497;
			
			// aapt resource value: 0x7f0b002c
			public const int Permission_Location_RequestReason = 2131427372;
			
			// aapt resource value: 0x7f0b002d
			public const int Permission_Storage_RequestReason = 2131427373;
			
			// aapt resource value: 0x7f0b008e
			public const int Pref_AcfPeakInterval_Title = 2131427470;
			
			// aapt resource value: 0x7f0b0085
			public const int Pref_AppLanguage_Title = 2131427461;
			
			// aapt resource value: 0x7f0b0084
			public const int Pref_AppOrientaion_Title = 2131427460;
			
			// aapt resource value: 0x7f0b0086
			public const int Pref_AppletLayout_Title = 2131427462;
			
			// aapt resource value: 0x7f0b0082
			public const int Pref_AscanMax_Title = 2131427458;
			
			// aapt resource value: 0x7f0b0081
			public const int Pref_AscanMin_Title = 2131427457;
			
			// aapt resource value: 0x7f0b0083
			public const int Pref_AscanType_Title = 2131427459;
			
			// aapt resource value: 0x7f0b0090
			public const int Pref_BscanMaxX_Title = 2131427472;
			
			// aapt resource value: 0x7f0b0092
			public const int Pref_BscanMaxY_Title = 2131427474;
			
			// aapt resource value: 0x7f0b008f
			public const int Pref_BscanMinX_Title = 2131427471;
			
			// aapt resource value: 0x7f0b0091
			public const int Pref_BscanMinY_Title = 2131427473;
			
			// aapt resource value: 0x7f0b0094
			public const int Pref_BscanSpeed_Title = 2131427476;
			
			// aapt resource value: 0x7f0b0093
			public const int Pref_BscanType_Title = 2131427475;
			
			// aapt resource value: 0x7f0b007a
			public const int Pref_Category_Ascan = 2131427450;
			
			// aapt resource value: 0x7f0b007b
			public const int Pref_Category_Bscan = 2131427451;
			
			// aapt resource value: 0x7f0b007c
			public const int Pref_Category_Common = 2131427452;
			
			// aapt resource value: 0x7f0b007d
			public const int Pref_Category_Developer = 2131427453;
			
			// aapt resource value: 0x7f0b008b
			public const int Pref_DebugData_Title = 2131427467;
			
			// aapt resource value: 0x7f0b008a
			public const int Pref_DebugEnabled_Title = 2131427466;
			
			// aapt resource value: 0x7f0b0089
			public const int Pref_DeveloperEnabled_Title = 2131427465;
			
			// aapt resource value: 0x7f0b0079
			public const int Pref_DialogTitle = 2131427449;
			
			// aapt resource value: 0x7f0b0080
			public const int Pref_Gain_Title = 2131427456;
			
			// aapt resource value: 0x7f0b007e
			public const int Pref_Material_Title = 2131427454;
			
			// aapt resource value: 0x7f0b0087
			public const int Pref_Measureunit_Title = 2131427463;
			
			// aapt resource value: 0x7f0b007f
			public const int Pref_Probe_Title = 2131427455;
			
			// aapt resource value: 0x7f0b008c
			public const int Pref_ShowDeviceResult_Title = 2131427468;
			
			// aapt resource value: 0x7f0b0088
			public const int Pref_TactMode_Title = 2131427464;
			
			// aapt resource value: 0x7f0b008d
			public const int Pref_Version_Title = 2131427469;
			
			// aapt resource value: 0x7f0b00a5
			public const int RP_BscanLoadError = 2131427493;
			
			// aapt resource value: 0x7f0b00aa
			public const int RP_DeleteItemsAlert = 2131427498;
			
			// aapt resource value: 0x7f0b0061
			public const int RP_ListLoading = 2131427425;
			
			// aapt resource value: 0x7f0b00ab
			public const int RP_MultiSelection = 2131427499;
			
			// aapt resource value: 0x7f0b009c
			public const int RP_RequiredError = 2131427484;
			
			// aapt resource value: 0x7f0b006a
			public const int RP_ResetMaterialsAlert = 2131427434;
			
			// aapt resource value: 0x7f0b0043
			public const int Toolbar_Button_Add = 2131427395;
			
			// aapt resource value: 0x7f0b0047
			public const int Toolbar_Button_CheckAll = 2131427399;
			
			// aapt resource value: 0x7f0b0046
			public const int Toolbar_Button_Delete = 2131427398;
			
			// aapt resource value: 0x7f0b0044
			public const int Toolbar_Button_Edit = 2131427396;
			
			// aapt resource value: 0x7f0b0045
			public const int Toolbar_Button_Reset = 2131427397;
			
			// aapt resource value: 0x7f0b0048
			public const int Toolbar_Tab_Ascan = 2131427400;
			
			// aapt resource value: 0x7f0b0049
			public const int Toolbar_Tab_Bscan = 2131427401;
			
			// aapt resource value: 0x7f0b004c
			public const int Toolbar_Tab_Connectivity = 2131427404;
			
			// aapt resource value: 0x7f0b004a
			public const int Toolbar_Tab_Digit = 2131427402;
			
			// aapt resource value: 0x7f0b004b
			public const int Toolbar_Tab_Settings = 2131427403;
			
			// aapt resource value: 0x7f0b00ac
			public const int Yes = 2131427500;
			
			// aapt resource value: 0x7f0b0002
			public const int abc_action_bar_home_description = 2131427330;
			
			// aapt resource value: 0x7f0b0003
			public const int abc_action_bar_home_description_format = 2131427331;
			
			// aapt resource value: 0x7f0b0004
			public const int abc_action_bar_home_subtitle_description_format = 2131427332;
			
			// aapt resource value: 0x7f0b0005
			public const int abc_action_bar_up_description = 2131427333;
			
			// aapt resource value: 0x7f0b0006
			public const int abc_action_menu_overflow_description = 2131427334;
			
			// aapt resource value: 0x7f0b0007
			public const int abc_action_mode_done = 2131427335;
			
			// aapt resource value: 0x7f0b0008
			public const int abc_activity_chooser_view_see_all = 2131427336;
			
			// aapt resource value: 0x7f0b0009
			public const int abc_activitychooserview_choose_application = 2131427337;
			
			// aapt resource value: 0x7f0b000a
			public const int abc_capital_off = 2131427338;
			
			// aapt resource value: 0x7f0b000b
			public const int abc_capital_on = 2131427339;
			
			// aapt resource value: 0x7f0b0017
			public const int abc_font_family_body_1_material = 2131427351;
			
			// aapt resource value: 0x7f0b0018
			public const int abc_font_family_body_2_material = 2131427352;
			
			// aapt resource value: 0x7f0b0019
			public const int abc_font_family_button_material = 2131427353;
			
			// aapt resource value: 0x7f0b001a
			public const int abc_font_family_caption_material = 2131427354;
			
			// aapt resource value: 0x7f0b001b
			public const int abc_font_family_display_1_material = 2131427355;
			
			// aapt resource value: 0x7f0b001c
			public const int abc_font_family_display_2_material = 2131427356;
			
			// aapt resource value: 0x7f0b001d
			public const int abc_font_family_display_3_material = 2131427357;
			
			// aapt resource value: 0x7f0b001e
			public const int abc_font_family_display_4_material = 2131427358;
			
			// aapt resource value: 0x7f0b001f
			public const int abc_font_family_headline_material = 2131427359;
			
			// aapt resource value: 0x7f0b0020
			public const int abc_font_family_menu_material = 2131427360;
			
			// aapt resource value: 0x7f0b0021
			public const int abc_font_family_subhead_material = 2131427361;
			
			// aapt resource value: 0x7f0b0022
			public const int abc_font_family_title_material = 2131427362;
			
			// aapt resource value: 0x7f0b000c
			public const int abc_search_hint = 2131427340;
			
			// aapt resource value: 0x7f0b000d
			public const int abc_searchview_description_clear = 2131427341;
			
			// aapt resource value: 0x7f0b000e
			public const int abc_searchview_description_query = 2131427342;
			
			// aapt resource value: 0x7f0b000f
			public const int abc_searchview_description_search = 2131427343;
			
			// aapt resource value: 0x7f0b0010
			public const int abc_searchview_description_submit = 2131427344;
			
			// aapt resource value: 0x7f0b0011
			public const int abc_searchview_description_voice = 2131427345;
			
			// aapt resource value: 0x7f0b0012
			public const int abc_shareactionprovider_share_with = 2131427346;
			
			// aapt resource value: 0x7f0b0013
			public const int abc_shareactionprovider_share_with_application = 2131427347;
			
			// aapt resource value: 0x7f0b0014
			public const int abc_toolbar_collapse_description = 2131427348;
			
			// aapt resource value: 0x7f0b0023
			public const int appbar_scrolling_view_behavior = 2131427363;
			
			// aapt resource value: 0x7f0b0024
			public const int bottom_sheet_behavior = 2131427364;
			
			// aapt resource value: 0x7f0b00ad
			public const int cancel = 2131427501;
			
			// aapt resource value: 0x7f0b0025
			public const int character_counter_pattern = 2131427365;
			
			// aapt resource value: 0x7f0b009e
			public const int connect_error_value_measurement = 2131427486;
			
			// aapt resource value: 0x7f0b00ae
			public const int connecting = 2131427502;
			
			// aapt resource value: 0x7f0b006b
			public const int dialog_save_cell = 2131427435;
			
			// aapt resource value: 0x7f0b006d
			public const int dialog_save_cell_confirm = 2131427437;
			
			// aapt resource value: 0x7f0b006e
			public const int dialog_save_cell_confirm_text = 2131427438;
			
			// aapt resource value: 0x7f0b006c
			public const int dialog_save_cell_text = 2131427436;
			
			// aapt resource value: 0x7f0b004e
			public const int enter_start = 2131427406;
			
			// aapt resource value: 0x7f0b004f
			public const int enter_stop = 2131427407;
			
			// aapt resource value: 0x7f0b0096
			public const int err_bluetooth_enable = 2131427478;
			
			// aapt resource value: 0x7f0b00a2
			public const int err_debug = 2131427490;
			
			// aapt resource value: 0x7f0b0097
			public const int err_pairing = 2131427479;
			
			// aapt resource value: 0x7f0b00a6
			public const int err_permissions = 2131427494;
			
			// aapt resource value: 0x7f0b00af
			public const int format_selected = 2131427503;
			
			// aapt resource value: 0x7f0b0053
			public const int format_velocity = 2131427411;
			
			// aapt resource value: 0x7f0b0055
			public const int i_velocity = 2131427413;
			
			// aapt resource value: 0x7f0b00b0
			public const int info_no_any_cells = 2131427504;
			
			// aapt resource value: 0x7f0b00b1
			public const int label_fts = 2131427505;
			
			// aapt resource value: 0x7f0b00b2
			public const int label_mps = 2131427506;
			
			// aapt resource value: 0x7f0b0098
			public const int lbl_reset_bluetooth_state = 2131427480;
			
			// aapt resource value: 0x7f0b005d
			public const int list_cell_default = 2131427421;
			
			// aapt resource value: 0x7f0b005c
			public const int list_cell_format = 2131427420;
			
			// aapt resource value: 0x7f0b005b
			public const int list_group_default = 2131427419;
			
			// aapt resource value: 0x7f0b005a
			public const int list_group_group_format = 2131427418;
			
			// aapt resource value: 0x7f0b0072
			public const int message_info_first_block = 2131427442;
			
			// aapt resource value: 0x7f0b00b3
			public const int mhz = 2131427507;
			
			// aapt resource value: 0x7f0b0054
			public const int ms_velocity = 2131427412;
			
			// aapt resource value: 0x7f0b00b4
			public const int msg_btn_cancel = 2131427508;
			
			// aapt resource value: 0x7f0b00b5
			public const int msg_btn_ok = 2131427509;
			
			// aapt resource value: 0x7f0b00b6
			public const int msg_calibrating = 2131427510;
			
			// aapt resource value: 0x7f0b00b7
			public const int msg_calibration_confirm_error = 2131427511;
			
			// aapt resource value: 0x7f0b00a1
			public const int msg_calibration_failed = 2131427489;
			
			// aapt resource value: 0x7f0b00b8
			public const int msg_calibration_request_error = 2131427512;
			
			// aapt resource value: 0x7f0b00b9
			public const int msg_confirm_calibration = 2131427513;
			
			// aapt resource value: 0x7f0b00ba
			public const int msg_ready_to_calibrate = 2131427514;
			
			// aapt resource value: 0x7f0b00bb
			public const int msg_saving = 2131427515;
			
			// aapt resource value: 0x7f0b00bc
			public const int no = 2131427516;
			
			// aapt resource value: 0x7f0b0026
			public const int password_toggle_content_description = 2131427366;
			
			// aapt resource value: 0x7f0b0027
			public const int path_password_eye = 2131427367;
			
			// aapt resource value: 0x7f0b0028
			public const int path_password_eye_mask_strike_through = 2131427368;
			
			// aapt resource value: 0x7f0b0029
			public const int path_password_eye_mask_visible = 2131427369;
			
			// aapt resource value: 0x7f0b002a
			public const int path_password_strike_through = 2131427370;
			
			// aapt resource value: 0x7f0b00bd
			public const int saving = 2131427517;
			
			// aapt resource value: 0x7f0b0015
			public const int search_menu_title = 2131427349;
			
			// aapt resource value: 0x7f0b0016
			public const int status_bar_notification_info_overflow = 2131427350;
			
			// aapt resource value: 0x7f0b0070
			public const int strobe_select = 2131427440;
			
			// aapt resource value: 0x7f0b0099
			public const int text_connect_failed = 2131427481;
			
			// aapt resource value: 0x7f0b006f
			public const int title_algorithm = 2131427439;
			
			// aapt resource value: 0x7f0b0071
			public const int title_select_action = 2131427441;
			
			// aapt resource value: 0x7f0b0000
			public const int v7_preference_off = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int v7_preference_on = 2131427329;
			
			// aapt resource value: 0x7f0b00be
			public const int yes = 2131427518;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
