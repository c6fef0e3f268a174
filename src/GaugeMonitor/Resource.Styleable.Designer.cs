#pragma warning disable 1591

namespace GaugeMonitor {
	
	
	/// <summary>
	///  Вспомогательный класс, содержащий встроенные ресурсы
	///  </summary>
	public partial class Resource {
		
		public partial class Styleable {
			
			public static int[] ActionBar = new int[] {
					2130772037,
					2130772039,
					2130772040,
					2130772041,
					2130772042,
					2130772043,
					2130772044,
					2130772045,
					2130772046,
					2130772047,
					2130772048,
					2130772049,
					2130772050,
					2130772051,
					2130772052,
					2130772053,
					2130772054,
					2130772055,
					2130772056,
					2130772057,
					2130772058,
					2130772059,
					2130772060,
					2130772061,
					2130772062,
					2130772063,
					2130772064,
					2130772065,
					2130772135};
			
			public static int[] ActionBarLayout = new int[] {
					16842931};
			
			public static int[] ActionMenuItemView = new int[] {
					16843071};
			
			public static int[] ActionMode = new int[] {
					2130772037,
					2130772043,
					2130772044,
					2130772048,
					2130772050,
					2130772066};
			
			public static int[] ActivityChooserView = new int[] {
					2130772067,
					2130772068};
			
			public static int[] AlertDialog = new int[] {
					16842994,
					2130772069,
					2130772070,
					2130772071,
					2130772072,
					2130772073,
					2130772074};
			
			public static int[] AppBarLayout = new int[] {
					16842964,
					16843919,
					16844096,
					2130772064,
					2130772282};
			
			public static int[] AppBarLayoutStates = new int[] {
					2130772283,
					2130772284};
			
			public static int[] AppBarLayout_Layout = new int[] {
					2130772285,
					2130772286};
			
			public static int[] AppCompatImageView = new int[] {
					16843033,
					2130772075,
					2130772076,
					2130772077};
			
			public static int[] AppCompatSeekBar = new int[] {
					16843074,
					2130772078,
					2130772079,
					2130772080};
			
			public static int[] AppCompatTextHelper = new int[] {
					16842804,
					16843117,
					16843118,
					16843119,
					16843120,
					16843666,
					16843667};
			
			public static int[] AppCompatTextView = new int[] {
					16842804,
					2130772081,
					2130772082,
					2130772083,
					2130772084,
					2130772085,
					2130772086,
					2130772087};
			
			public static int[] AppCompatTheme = new int[] {
					16842839,
					16842926,
					2130772088,
					2130772089,
					2130772090,
					2130772091,
					2130772092,
					2130772093,
					2130772094,
					2130772095,
					2130772096,
					2130772097,
					2130772098,
					2130772099,
					2130772100,
					2130772101,
					2130772102,
					2130772103,
					2130772104,
					2130772105,
					2130772106,
					2130772107,
					2130772108,
					2130772109,
					2130772110,
					2130772111,
					2130772112,
					2130772113,
					2130772114,
					2130772115,
					2130772116,
					2130772117,
					2130772118,
					2130772119,
					2130772120,
					2130772121,
					2130772122,
					2130772123,
					2130772124,
					2130772125,
					2130772126,
					2130772127,
					2130772128,
					2130772129,
					2130772130,
					2130772131,
					2130772132,
					2130772133,
					2130772134,
					2130772135,
					2130772136,
					2130772137,
					2130772138,
					2130772139,
					2130772140,
					2130772141,
					2130772142,
					2130772143,
					2130772144,
					2130772145,
					2130772146,
					2130772147,
					2130772148,
					2130772149,
					2130772150,
					2130772151,
					2130772152,
					2130772153,
					2130772154,
					2130772155,
					2130772156,
					2130772157,
					2130772158,
					2130772159,
					2130772160,
					2130772161,
					2130772162,
					2130772163,
					2130772164,
					2130772165,
					2130772166,
					2130772167,
					2130772168,
					2130772169,
					2130772170,
					2130772171,
					2130772172,
					2130772173,
					2130772174,
					2130772175,
					2130772176,
					2130772177,
					2130772178,
					2130772179,
					2130772180,
					2130772181,
					2130772182,
					2130772183,
					2130772184,
					2130772185,
					2130772186,
					2130772187,
					2130772188,
					2130772189,
					2130772190,
					2130772191,
					2130772192,
					2130772193,
					2130772194,
					2130772195,
					2130772196,
					2130772197,
					2130772198,
					2130772199,
					2130772200,
					2130772201,
					2130772202,
					2130772203,
					2130772204};
			
			public static int[] BackgroundStyle = new int[] {
					16843534,
					2130772139};
			
			public static int[] BottomNavigationView = new int[] {
					2130772064,
					2130772325,
					2130772326,
					2130772327,
					2130772328};
			
			public static int[] BottomSheetBehavior_Layout = new int[] {
					2130772287,
					2130772288,
					2130772289};
			
			public static int[] ButtonBarLayout = new int[] {
					2130772205};
			
			public static int[] CheckBoxPreference = new int[] {
					16843247,
					16843248,
					16843249,
					2130771977,
					2130771978,
					2130771979};
			
			public static int[] CollapsingToolbarLayout = new int[] {
					2130772039,
					2130772290,
					2130772291,
					2130772292,
					2130772293,
					2130772294,
					2130772295,
					2130772296,
					2130772297,
					2130772298,
					2130772299,
					2130772300,
					2130772301,
					2130772302,
					2130772303,
					2130772304};
			
			public static int[] CollapsingToolbarLayout_Layout = new int[] {
					2130772305,
					2130772306};
			
			public static int[] ColorStateListItem = new int[] {
					16843173,
					16843551,
					2130772206};
			
			public static int[] CompoundButton = new int[] {
					16843015,
					2130772207,
					2130772208};
			
			public static int[] CoordinatorLayout = new int[] {
					2130772307,
					2130772308};
			
			public static int[] CoordinatorLayout_Layout = new int[] {
					16842931,
					2130772309,
					2130772310,
					2130772311,
					2130772312,
					2130772313,
					2130772314};
			
			public static int[] DesignTheme = new int[] {
					2130772315,
					2130772316,
					2130772317};
			
			public static int[] DialogPreference = new int[] {
					16843250,
					16843251,
					16843252,
					16843253,
					16843254,
					16843255,
					2130771980,
					2130771981,
					2130771982,
					2130771983,
					2130771984,
					2130771985};
			
			public static int[] DrawerArrowToggle = new int[] {
					2130772209,
					2130772210,
					2130772211,
					2130772212,
					2130772213,
					2130772214,
					2130772215,
					2130772216};
			
			public static int[] EditNumber = new int[] {
					2130772382,
					2130772383,
					2130772384,
					2130772385};
			
			// aapt resource value: 2
			public const int EditNumber_decimals = 2;
			
			// aapt resource value: 1
			public const int EditNumber_maxVal = 1;
			
			// aapt resource value: 0
			public const int EditNumber_minVal = 0;
			
			// aapt resource value: 3
			public const int EditNumber_value = 3;
			
			public static int[] FloatingActionButton = new int[] {
					2130772064,
					2130772280,
					2130772281,
					2130772318,
					2130772319,
					2130772320,
					2130772321,
					2130772322};
			
			public static int[] FloatingActionButton_Behavior_Layout = new int[] {
					2130772323};
			
			public static int[] FontFamily = new int[] {
					2130772364,
					2130772365,
					2130772366,
					2130772367,
					2130772368,
					2130772369};
			
			public static int[] FontFamilyFont = new int[] {
					2130772370,
					2130772371,
					2130772372};
			
			public static int[] ForegroundLinearLayout = new int[] {
					16843017,
					16843264,
					2130772324};
			
			public static int[] LinearLayoutCompat = new int[] {
					16842927,
					16842948,
					16843046,
					16843047,
					16843048,
					2130772047,
					2130772217,
					2130772218,
					2130772219};
			
			public static int[] LinearLayoutCompat_Layout = new int[] {
					16842931,
					16842996,
					16842997,
					16843137};
			
			public static int[] ListPopupWindow = new int[] {
					16843436,
					16843437};
			
			public static int[] ListPreference = new int[] {
					16842930,
					16843256,
					2130771986,
					2130771987};
			
			public static int[] MenuGroup = new int[] {
					16842766,
					16842960,
					16843156,
					16843230,
					16843231,
					16843232};
			
			public static int[] MenuItem = new int[] {
					16842754,
					16842766,
					16842960,
					16843014,
					16843156,
					16843230,
					16843231,
					16843233,
					16843234,
					16843235,
					16843236,
					16843237,
					16843375,
					2130772220,
					2130772221,
					2130772222,
					2130772223,
					2130772224,
					2130772225,
					2130772226,
					2130772227,
					2130772228,
					2130772229};
			
			public static int[] MenuView = new int[] {
					16842926,
					16843052,
					16843053,
					16843054,
					16843055,
					16843056,
					16843057,
					2130772230,
					2130772231};
			
			public static int[] MultiSelectListPreference = new int[] {
					16842930,
					16843256,
					2130771986,
					2130771987};
			
			public static int[] MultiStateButton = new int[] {
					2130772380};
			
			// aapt resource value: 0
			public const int MultiStateButton_maxStates = 0;
			
			public static int[] NavigationView = new int[] {
					16842964,
					16842973,
					16843039,
					2130772064,
					2130772325,
					2130772326,
					2130772327,
					2130772328,
					2130772329,
					2130772330};
			
			public static int[] PopupWindow = new int[] {
					16843126,
					16843465,
					2130772232};
			
			public static int[] PopupWindowBackgroundState = new int[] {
					2130772233};
			
			public static int[] Preference = new int[] {
					16842754,
					16842765,
					16842766,
					16842994,
					16843233,
					16843238,
					16843240,
					16843241,
					16843242,
					16843243,
					16843244,
					16843245,
					16843246,
					16843491,
					16844124,
					16844129,
					2130771988,
					2130771989,
					2130771990,
					2130771991,
					2130771992,
					2130771993,
					2130771994,
					2130771995,
					2130771996,
					2130771997,
					2130771998,
					2130771999,
					2130772000,
					2130772001,
					2130772002,
					2130772039,
					2130772045,
					2130772236};
			
			public static int[] PreferenceFragment = new int[] {
					16842994,
					16843049,
					16843050,
					2130772003};
			
			public static int[] PreferenceFragmentCompat = new int[] {
					16842994,
					16843049,
					16843050,
					2130772003};
			
			public static int[] PreferenceGroup = new int[] {
					16843239,
					2130772004};
			
			public static int[] PreferenceImageView = new int[] {
					16843039,
					16843040,
					2130772005,
					2130772006};
			
			public static int[] PreferenceTheme = new int[] {
					2130772007,
					2130772008,
					2130772009,
					2130772010,
					2130772011,
					2130772012,
					2130772013,
					2130772014,
					2130772015,
					2130772016,
					2130772017,
					2130772018,
					2130772019,
					2130772020,
					2130772021,
					2130772022,
					2130772023,
					2130772024,
					2130772025,
					2130772026,
					2130772027,
					2130772028,
					2130772029};
			
			public static int[] RecycleListView = new int[] {
					2130772234,
					2130772235};
			
			public static int[] RecyclerView = new int[] {
					16842948,
					16842993,
					2130771968,
					2130771969,
					2130771970,
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976};
			
			public static int[] ScrimInsetsFrameLayout = new int[] {
					2130772331};
			
			public static int[] ScrollingViewBehavior_Layout = new int[] {
					2130772332};
			
			public static int[] SearchView = new int[] {
					16842970,
					16843039,
					16843296,
					16843364,
					2130772236,
					2130772237,
					2130772238,
					2130772239,
					2130772240,
					2130772241,
					2130772242,
					2130772243,
					2130772244,
					2130772245,
					2130772246,
					2130772247,
					2130772248};
			
			public static int[] SeekBarPreference = new int[] {
					16842994,
					16843062,
					2130772030,
					2130772031,
					2130772032,
					2130772033};
			
			public static int[] SnackbarLayout = new int[] {
					16843039,
					2130772064,
					2130772333};
			
			public static int[] Spinner = new int[] {
					16842930,
					16843126,
					16843131,
					16843362,
					2130772065};
			
			public static int[] StateButton = new int[] {
					2130772379,
					2130772381};
			
			// aapt resource value: 1
			public const int StateButton_checked = 1;
			
			// aapt resource value: 0
			public const int StateButton_state = 0;
			
			public static int[] SwitchCompat = new int[] {
					16843044,
					16843045,
					16843074,
					2130772249,
					2130772250,
					2130772251,
					2130772252,
					2130772253,
					2130772254,
					2130772255,
					2130772256,
					2130772257,
					2130772258,
					2130772259};
			
			public static int[] SwitchPreference = new int[] {
					16843247,
					16843248,
					16843249,
					16843627,
					16843628,
					2130771977,
					2130771978,
					2130771979,
					2130772034,
					2130772035};
			
			public static int[] SwitchPreferenceCompat = new int[] {
					16843247,
					16843248,
					16843249,
					16843627,
					16843628,
					2130771977,
					2130771978,
					2130771979,
					2130772034,
					2130772035};
			
			public static int[] TabItem = new int[] {
					16842754,
					16842994,
					16843087};
			
			public static int[] TabLayout = new int[] {
					2130772334,
					2130772335,
					2130772336,
					2130772337,
					2130772338,
					2130772339,
					2130772340,
					2130772341,
					2130772342,
					2130772343,
					2130772344,
					2130772345,
					2130772346,
					2130772347,
					2130772348,
					2130772349};
			
			public static int[] TextAppearance = new int[] {
					16842901,
					16842902,
					16842903,
					16842904,
					16842906,
					16842907,
					16843105,
					16843106,
					16843107,
					16843108,
					16843692,
					2130772081,
					2130772087};
			
			public static int[] TextInputLayout = new int[] {
					16842906,
					16843088,
					2130772350,
					2130772351,
					2130772352,
					2130772353,
					2130772354,
					2130772355,
					2130772356,
					2130772357,
					2130772358,
					2130772359,
					2130772360,
					2130772361,
					2130772362,
					2130772363};
			
			public static int[] Toolbar = new int[] {
					16842927,
					16843072,
					2130772039,
					2130772042,
					2130772046,
					2130772058,
					2130772059,
					2130772060,
					2130772061,
					2130772062,
					2130772063,
					2130772065,
					2130772260,
					2130772261,
					2130772262,
					2130772263,
					2130772264,
					2130772265,
					2130772266,
					2130772267,
					2130772268,
					2130772269,
					2130772270,
					2130772271,
					2130772272,
					2130772273,
					2130772274,
					2130772275,
					2130772276};
			
			public static int[] View = new int[] {
					16842752,
					16842970,
					2130772277,
					2130772278,
					2130772279};
			
			public static int[] ViewBackgroundHelper = new int[] {
					16842964,
					2130772280,
					2130772281};
			
			public static int[] ViewPager = new int[] {
					2130772386};
			
			// aapt resource value: 0
			public const int ViewPager_disable_swipe = 0;
			
			public static int[] ViewStubCompat = new int[] {
					16842960,
					16842994,
					16842995};
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
