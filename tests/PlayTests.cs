/*
 * Drives the example through Player with semicolon-separated commands and matches the printed
 * screens with regular expressions. After cuts an output down to what followed a given command, so
 * an assertion sees only the screens shown after that step.
 */
using System.Text.RegularExpressions;
using Xunit;

// The Game scene's modes, played from the Menu scene through the example with typed commands.
public class PlayTests
{
	Player m_player = new Player();

	static string After(string output, string command)
	{
		// IndexOf finds the first echo of the command, so a repeated command is measured from its
		// first use. A command missing from the output makes Substring throw.
		return output.Substring(output.IndexOf("> " + command));
	}

	[Fact]
	public void SoloKeysReachThePieceAndASecondHoldIsRefused()
	{
		var o = m_player.Play("click m_start;click m_solo;wait 2.4;show;key LeftArrow;key C;key C;show;key Space;show");
		Assert.Contains("== Game SOLO ==", o);
		// Two C presses show one hold clip and never two, so the second hold was refused.
		Assert.Matches(@"hold [IOTSZJL] next", After(o, "key C"));
		Assert.Contains("HoldClip x1", After(o, "key C"));
		Assert.DoesNotContain("HoldClip x2", o);
		Assert.Contains("HardDropClip x1", After(o, "key Space"));
		Assert.Matches(@"\|[IOTSZJL.]*[IOTSZJL][IOTSZJL.]*\|", After(o, "key Space"));
	}

	[Fact]
	public void VersusRobotPlaysTheSecondFieldSideBySideOrStacked()
	{
		var o = m_player.Play("click m_start;click m_versusRobot;wait 8;show");
		// The landscape layout puts the two fields side by side; --portrait stacks them.
		Assert.Matches(@"FieldHoriMain +FieldHoriSecondary", o);
		// the player does nothing: the hard drops are the robot's
		Assert.Matches(@"HardDropClip x[1-9]", o);
		o = m_player.Play("click m_start;click m_versusRobot;wait 1;show", "--portrait");
		Assert.Matches(@"FieldVertMain\s[\s\S]*FieldVertSecondary", o);
	}

	[Fact]
	public void SpecialModesLetTheRobotPlayLineAndDig()
	{
		// Two presses on the main delay's minus shorten the robot's delay before the Line game
		// starts.
		var o = m_player.Play("click m_option;click m_robot;press m_mainDelay.m_minus 2;click m_back;click m_back;click m_start;click m_special;click m_robotLine;wait 5;show");
		Assert.Contains("== Game LINE ==", o);
		Assert.Matches(@"\|[^|]*[IOTSZJL][^|]*\|", o);
		// Three presses on apm's plus raise the junk rate, so junk shows within five seconds.
		o = m_player.Play("click m_start;click m_dig;press m_apm.m_plus 3;click m_start;wait 5;show");
		Assert.Contains("== Game DIG ==", o);
		Assert.Matches(@"junk [1-9]", o);
	}

	[Fact]
	public void PauseMenuResumesResetsAndQuitsToTheMenu()
	{
		var o = m_player.Play("click m_start;click m_solo;wait 3;key Escape;show;click m_resume;show;click m_pause;click m_reset;show;key Escape;click m_quit;show");
		Assert.Contains("PAUSED: m_resume", After(o, "key Escape"));
		Assert.Contains("m_pause [Pause]", After(o, "click m_resume"));
		Assert.Contains("READY", After(o, "click m_reset"));
		Assert.Contains("== Main ==", After(o, "click m_quit"));
		// the same piece held again after a reset shows in the hold view
		o = m_player.Play("click m_option;click m_tuning;click m_minoGenNext;click m_back;click m_back;click m_start;click m_solo;wait 2.4;key C;wait 0.2;key Escape;click m_reset;wait 2.4;key C;wait 0.2;show");
		Assert.Contains("hold I next", After(o, "click m_reset"));
	}

	[Fact]
	public void DisplaySwitchesTurnTheEffectsOff()
	{
		var o = m_player.Play("click m_start;click m_solo;wait 2.4;key Space;show");
		Assert.Contains("drop beam", After(o, "key Space"));
		// Turning the drop beam off in the display options removes it from the screen after a hard
		// drop.
		o = m_player.Play("click m_option;click m_display;click m_dropBeamNext;click m_back;click m_back;click m_start;click m_solo;wait 2.4;key Space;show");
		Assert.DoesNotContain("drop beam", After(o, "key Space"));
	}

	[Fact]
	public void HandheldZonesDriveThePiece()
	{
		// On the handheld layout, zone 3 is Hold: pressing it twice gives one hold clip. Zone 0
		// gives the hard drop.
		var o = m_player.Play("click m_start;click m_solo;wait 2.4;press m_zones[3];press m_zones[3];press m_zones[0];show", "--handheld");
		Assert.Contains("m_zones[3] Hold", o);
		Assert.Contains("HoldClip x1", o);
		Assert.Contains("HardDropClip x1", o);
	}

	[Fact]
	public void TheGameSceneOpenedDirectlyRunsASoloGame()
	{
		var o = m_player.Play("wait 2.4;show", "--scene", "Game");
		Assert.Contains("== Game SOLO ==", o);
		Assert.Matches(@"falling [IOTSZJL]", o);
	}
}
