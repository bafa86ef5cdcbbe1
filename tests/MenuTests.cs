using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The Menu scene's panels and settings, played through the example with typed commands.
public class MenuTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own Player and its own
	/// data directory.
	/// </summary>
	Player m_player = new Player();

	[Fact]
	public void MainPanelsPushAndPopAndQuitStoresTheConfigAfterItsWait()
	{
		// The first m_quit comes before the 0.6 s wait and must be refused. The one after the wait
		// ends the run, so the m_start typed after it is never echoed.
		var o = m_player.Play("click m_quit;click m_option;click m_back;click m_network;show;click m_back;wait 0.6;click m_quit;click m_start;show");
		Assert.Contains("refused: m_quit", o);
		Assert.Contains("== Net ==", o);
		Assert.Contains("version: TetrisPure 1.0", o);
		Assert.DoesNotContain("> click m_start", o);
		// Quitting writes the config, which still holds the default language index.
		Assert.Contains("\"m_languageIndex\": 0", m_player.Config);
	}

	[Fact]
	public void LanguageSwitchRetranslatesAndIsKept()
	{
		// A list entry is clicked by its label, not by a member name.
		var o = m_player.Play("click m_option;click m_language;show;click 日本語;click m_back;click m_display;show;click m_back;click m_back");
		Assert.Contains("m_languageList: shown [English] [日本語]", o);
		Assert.Contains("m_clearAnim: オン", o);
		Assert.Contains("\"m_languageIndex\": 1", m_player.Config);
		// A second run with the same data directory reads the stored language back.
		Assert.Contains("m_clearAnim: オン", m_player.Play("click m_option;click m_display;show"));
	}

	[Fact]
	public void DisplaySwitchesAndThemeAreStoredByBack()
	{
		var o = m_player.Play("click m_option;click m_display;click m_dropBeamNext;click m_lockShadowNext;click m_themeButton;wait 0.1;click Dark;show;click m_back;show;click m_back");
		// The Dark theme is stored as index 1 below.
		Assert.Contains("== Theme ==  (colour RGBA(0.20, 0.20, 0.25, 1.00))", o);
		Assert.Contains("m_dropBeam: Off", o);
		var c = m_player.Config;
		Assert.Contains("\"m_themeIndex\": 1", c);
		Assert.Contains("\"m_dropBeam\": false", c);
		Assert.Contains("\"m_lockShadow\": false", c);
		// A fresh run opens the Main panel in the theme colour stored by the previous run.
		Assert.Contains("== Main ==  (colour RGBA(0.20, 0.20, 0.25, 1.00))", m_player.Play("show"));
	}

	[Fact]
	public void KeyboardRebindsAKeyAndBackWaitsForIt()
	{
		// m_back is clicked while the wait panel is up, and the Keyboard panel only shows once W
		// is pressed.
		var o = m_player.Play("click m_option;click m_inputMethod;click m_buttons[3];click m_back;show;key W;show;click m_back;click m_back");
		Assert.Contains("m_keyboardWaitPanel: shown", o);
		// The search starts at the key W echo, so the Keyboard header shown before it doesn't
		// count.
		Assert.Contains("== Keyboard ==", o.Substring(o.IndexOf("> key W")));
		Assert.Contains("m_texts[3]: W", o);
		// Carriage returns are dropped so the multi-line match holds on both line endings. The
		// rebound slot 3 is the fourth entry of m_keyboards.
		Assert.Contains("\"m_keyboards\": [\n      276,\n      275,\n      274,\n      119,", m_player.Config.Replace("\r", ""));
		// m_default puts slot 3 back to Space.
		Assert.Contains("m_texts[3]: Space", m_player.Play("click m_option;click m_inputMethod;click m_default;show"));
	}

	[Fact]
	public void HandheldZonesTakeATypeAndKeepTheirDraggedPlace()
	{
		// m_selects[6] gives zone 3 the type stored as 6. The drag to (123, 47) is stored as (120,
		// 40).
		var o = m_player.Play("click m_option;click m_inputMethod;click m_zones[3];show;click m_selects[6];drag m_zoneLeftPanel 123 47;click m_back;click m_back", "--handheld");
		Assert.Contains("m_selects[6] [Around]", o);
		// Whitespace is stripped so the JSON indentation has no effect on the match.
		var c = Regex.Replace(m_player.Config, @"\s", "");
		Assert.Contains("\"m_zones\":[3,2,2,6,4,5,0,1]", c);
		Assert.Contains("\"m_zoneLeftPos\":{\"m_x\":120,\"m_y\":40}", c);
		Assert.Contains("m_zones[3] [Zone3] Around", m_player.Play("click m_option;click m_inputMethod;show", "--handheld"));
		// a point with decimals reads the same where the locale writes a decimal comma
		m_player.m_locale = "de_DE.UTF-8";
		// 133.4 and 57.6 are stored as 130 and 50, so both axes are cut down to the ten below.
		m_player.Play("click m_option;click m_inputMethod;drag m_zoneLeftPanel 133.4 57.6;click m_back;click m_back", "--handheld");
		Assert.Contains("\"m_zoneLeftPos\":{\"m_x\":130,\"m_y\":50}", Regex.Replace(m_player.Config, @"\s", ""));
	}

	[Fact]
	public void TuningValuesChangeWhileHeldAndDefaultRestores()
	{
		var o = m_player.Play("click m_option;click m_tuning;press m_lockDelay.m_plus 1;press m_sync.m_plus 1;click m_holeGenNext;show;click m_back;click m_back");
		// Holding plus for a second raises the lock delay from 0.50. The exact value depends on
		// timing, so anything from 0.60 up is accepted.
		Assert.Matches(@"m_lockDelay: 0\.[6-9]\d|m_lockDelay: 1\.", o);
		Assert.Contains("m_holeGen: Random every 2", o);
		var c = Regex.Replace(m_player.Config, @"\s", "");
		Assert.Matches("\"m_holeGenType\":1", c);
		// The sync value must have moved off 0.
		Assert.DoesNotMatch("\"m_sync\":0,", c);
		o = m_player.Play("click m_option;click m_tuning;click m_default;show;click m_back;click m_back");
		Assert.Contains("m_lockDelay: 0.50", o);
		Assert.Contains("\"m_sync\":0", Regex.Replace(m_player.Config, @"\s", ""));
		// a hold with decimals lasts as long where the locale writes a decimal comma
		m_player.m_locale = "de_DE.UTF-8";
		m_player.Play("click m_option;click m_tuning;press m_lockDelay.m_plus 0.5;click m_back;click m_back");
		Assert.Matches("\"m_lockDelay\":0\\.[5-9]", Regex.Replace(m_player.Config, @"\s", ""));
	}

	[Fact]
	public void InfoAndRobotSettingsReachTheConfig()
	{
		var o = m_player.Play("click m_option;click m_info;click m_ppmNext;click m_aplNext;show;click m_back;click m_robot;click m_secTypeNext;press m_mainDelay.m_minus 1;show;click m_back;click m_back");
		Assert.Contains("m_ppm: On", o);
		Assert.Contains("m_secType: Fast", o);
		var c = Regex.Replace(m_player.Config, @"\s", "");
		Assert.Contains("\"m_attMask\":320", c);
		// m_secType Fast is stored as evaluator type 0.
		Assert.Contains("\"m_robotConfigSecondary\":{\"m_evaluatorType\":0", c);
		// The main robot's config must no longer end with a 0.4 delay once m_minus was held.
		Assert.DoesNotContain("\"m_executeDelay\":0.4,\"m_keepSteps\":2,\"m_searchAsync\":true,\"m_searchFutureAsync\":true},\"m_robotConfigSecondary\"", c);
	}

	[Fact]
	public void ABrokenConfigFallsBackToDefaults()
	{
		Directory.CreateDirectory(m_player.m_data);
		// The file is not valid JSON, so loading fails and the defaults are used.
		File.WriteAllText(Path.Combine(m_player.m_data, "gameconfig.json"), "{ broken");
		var o = m_player.Play("show;wait 0.6;click m_quit");
		Assert.Contains("Load Config Failed, using default", o);
		Assert.Contains("== Main ==", o);
		// Quitting writes a fresh config holding the default listen port.
		Assert.Contains("\"m_listenPort\": 10000", m_player.Config);
	}
}
