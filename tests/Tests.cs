/*
 * Drives the game through Host as a player would, then reads the results from Engine.drawn,
 * Engine.said and the static state of Controller, Global, ball and PlayerPrefs. Each test begins
 * with Host.start, directly or through play. That call resets the screen size, time, PlayerPrefs
 * and loaded scene. Because all of this state is static and shared, the assembly turns off
 * parallel test runs. The click helper presses a drawn element by name at its centre. The shot and
 * clear helpers script a strike and a cleared rack with the host's enter and hit commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the host runs it: its scenes, and its commands as a player types them.
/// </summary>
public class Tests
{
	/// <summary>
	/// Looks only at what the last frame's OnGUI calls drew, because Engine.frame clears the list
	/// before drawing.
	/// </summary>
	static bool shows(string name) { return Engine.drawn.Any(d => d.name == name); }

	static string[] run(params string[] lines)
	{
		// Clearing first means the returned array holds only what these lines made happen.
		Engine.said.Clear();
		foreach(var line in lines) Host.run(line);
		return Engine.said.ToArray();
	}

	static string[] click(string name)
	{
		// First throws if nothing of that name was drawn in the last frame, so a test can click
		// only what is on screen.
		var r = Engine.drawn.First(d => d.name == name).rect;
		// Clicks the centre of the drawn rect, which is already in screen pixels, so it works at
		// any screen size.
		return run("click " + (r.x + r.width / 2) + " " + (r.y + r.height / 2));
	}

	[Fact]
	public void music_switch_stops_and_restarts_the_loop()
	{
		Host.start();
		Assert.Equal(new[] { "banner shows", "play bg_music (loop)" }, Engine.said);
		Assert.Equal(new[] { "sound click_sound", "stop bg_music" }, click("music_on"));
		// The test expects the music switch to store 1 under "music" when the music is switched
		// off.
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(new[] { "sound click_sound", "play bg_music (loop)" }, click("music_off"));
	}

	[Fact]
	public void sound_switch_clicks_only_when_switched_on()
	{
		Host.start();
		Assert.Empty(click("sound_on"));
		Assert.Equal(new[] { "stop bg_music" }, click("music_on"));
		Assert.Equal(new[] { "sound click_sound" }, click("sound_off"));
	}

	[Fact]
	public void help_closes_by_button_and_by_escape()
	{
		Host.start();
		click("help");
		Assert.True(shows("help_bg"));
		click("close");
		Assert.True(shows("tp"));
		click("help");
		run("key Escape");
		Assert.True(shows("tp") && !shows("quit_bg"));
	}

	[Fact]
	public void quit_dialog_toggles_on_escape_and_answers_no_and_yes()
	{
		Host.start();
		Global.mode = 0;
		Assert.Equal(new[] { "sound click_sound" }, run("key Escape"));
		Assert.True(shows("quit_bg"));
		run("key Escape");
		Assert.True(shows("tp") && !shows("quit_bg"));
		run("key Escape");
		click("no");
		Assert.True(shows("tp") && !shows("quit_bg"));
		run("key Escape");
		Assert.Equal(new[] { "quit" }, click("yes"));
		Assert.True(Engine.quit);
	}

	[Fact]
	public void two_player_setup_takes_names_and_countries_to_play()
	{
		Host.start();
		Global.mode = 1;
		click("tp");
		run("type Al");
		// With only a two-letter name typed, the test expects no next button to be drawn.
		Assert.False(shows("next"));
		run("type Alexandria1");
		click("next");
		// "Alexandria1" is stored as its first nine characters, "Alexandri".
		Assert.Equal("Alexandri", PlayerPrefs.GetString("p1n", null));
		Assert.True(shows("Select Alexandri Country..."));
		// Escape on the country step is expected to go back to name entry with the name kept in
		// the field.
		run("key Escape");
		Assert.True(shows("Alexandri"));
		click("next");
		click("eng");
		run("type Bob");
		click("next");
		click("bra");
		Assert.Equal((4, 2), (Global.p1, Global.p2));
		// 1 s is 30 frames at the 1/30 s step.
		run("wait 1");
		Assert.True(shows("flags[4]") && shows("flags[2]"));
		run("key Escape");
		Assert.True(shows("Select Bob Country..."));
		click("ire");
		Assert.Contains("load play", click("next"));
		// The mode was set to 1 above, so this checks that the two-player setup sets it back to 0.
		Assert.Equal(0, Global.mode);
		Assert.True(shows("Alexandri to shoot"));
	}

	[Fact]
	public void computer_game_loads_play_in_mode_1()
	{
		Host.start();
		Assert.Contains("load play", click("btc"));
		Assert.Equal(1, Global.mode);
	}

	[Fact]
	public void click_on_a_1920x1200_screen_scales()
	{
		Host.start(1920, 1200);
		// Scale is 1920/1280 = 1.5 each way, so the 165 px square at 1545,30 comes from 110 at
		// 1030,20. The click at 1627,112 is its centre: 1545 + 82.5 and 30 + 82.5, as float text
		// gives.
		Assert.Equal(new Rect(1545, 30, 165, 165), Engine.drawn.First(d => d.name == "help").rect);
		run("click 1627 112");
		Assert.True(shows("help_bg"));
	}

	static void play(int mode)
	{
		Host.start();
		Global.mode = mode;
		Application.LoadLevel("play");
		// 0.1 / (1/30) rounds to 3 frames. The first ends with the play load, and the second runs
		// the new scene's Start, which makes the "manna(Clone)" cue ball.
		run("wait 0.1");
	}

	/// <summary>
	/// Sends OnTriggerEnter to the cue ball's scripts with the Cue Stick as the collider, as if the
	/// stick had reached it.
	/// </summary>
	static void shot() { run("enter manna(Clone) Cue Stick"); }

	/// <summary>
	/// Player 1 pockets ball_1 to ball_8, so p9 is raised and player 1 shoots again.
	/// </summary>
	static void clear()
	{
		shot();
		run("hit manna(Clone) ball_1");
		// Each enter sends OnTriggerEnter to pocket_1's script with the ball as the collider.
		for(int i = 1; i <= 8; i++) run("enter pocket_1 ball_" + i);
		// 6 s is 180 frames, enough for the balls to settle and the next turn to come round.
		run("wait 6");
		Assert.True(Controller.p9 && Controller.player1);
	}

	[Fact]
	public void shot_strikes_along_dir_and_stops_half_a_second_later()
	{
		play(0);
		click("shot");
		// With drag 0 the velocity is not reduced by the frames that follow, so it can be compared
		// exactly.
		GameObject.Find("manna(Clone)").rigidbody.drag = 0;
		shot();
		// With the default power of 500 and a cue level of 1, f = 500 × 1 × 1.5 × 0.02 = 15, where
		// 0.02 is the stub AddForce step.
		var f = Controller.power * Controller.clevel1 * 1.5f * 0.02f;
		Assert.Equal(Controller.dir * f, GameObject.Find("manna(Clone)").rigidbody.velocity);
		Assert.Null(GameObject.Find("Cue Stick"));
		// 0.4 s is 12 frames and the next 0.2 s is 6 more, so stop is expected to rise between
		// them.
		run("wait 0.4");
		Assert.False(ball.stop);
		run("wait 0.2");
		Assert.True(ball.stop);
	}

	[Fact]
	public void settle_with_no_ball_touched_is_a_foul_only_in_the_two_player_game()
	{
		play(0);
		shot();
		run("wait 4");
		Assert.True(Controller.foul);
		run("wait 2");
		Assert.False(Controller.player1);
		// The same untouched shot in the computer game (mode 1) is not expected to be a foul.
		play(1);
		shot();
		run("wait 4");
		Assert.False(Controller.foul);
	}

	[Fact]
	public void ball_pocketed_gives_the_same_player_another_shot()
	{
		play(0);
		shot();
		run("hit manna(Clone) ball_3", "enter pocket_2 ball_3", "wait 6");
		Assert.True(Controller.player1 && !Controller.foul);
		Assert.Equal(1, Controller.pocketed);
	}

	[Fact]
	public void ball_9_hit_first_without_p9_is_a_foul()
	{
		play(0);
		shot();
		run("hit manna(Clone) ball_1", "hit manna(Clone) ball_9");
		Assert.False(Controller.foul);
		play(0);
		shot();
		run("hit manna(Clone) ball_9");
		Assert.True(Controller.foul);
	}

	[Fact]
	public void ball_9_pocketed_loses_without_p9_and_wins_with_it()
	{
		play(0);
		shot();
		// ball_9 pocketed before the other eight are gone is expected to hand the win to the other
		// player.
		run("hit manna(Clone) ball_1", "enter pocket_1 ball_9");
		Assert.True(Controller.p2win && !Controller.p1win);
		play(0);
		clear();
		shot();
		run("hit manna(Clone) ball_9", "enter pocket_3 ball_9", "wait 6");
		Assert.True(Controller.p1win && Controller.isGameOver);
		Assert.Equal(0, Time.timeScale);
		Assert.True(shows(Global.name1 + " wins!"));
		Assert.Contains("load menu", click("menu"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void scratch_brings_a_new_cue_ball_fouls_and_with_p9_loses()
	{
		play(0);
		shot();
		// Pocketing the cue ball is a scratch: a fresh "manna(Clone)" is expected at once, with a
		// foul.
		run("hit manna(Clone) ball_1", "enter pocket_4 manna(Clone)");
		Assert.NotNull(GameObject.Find("manna(Clone)"));
		Assert.True(Controller.foul);
		run("wait 6");
		Assert.False(Controller.player1);
		play(0);
		clear();
		shot();
		run("hit manna(Clone) ball_9", "enter pocket_4 manna(Clone)");
		Assert.True(Controller.p2win && !Controller.p1win);
	}

	[Fact]
	public void computer_aims_at_the_lowest_ball_and_wins_on_ball_9()
	{
		play(1);
		shot();
		// Pocketing the cue ball as well makes a foul, so the turn passes to player 2, the
		// computer.
		run("enter pocket_1 ball_1", "enter pocket_2 manna(Clone)", "wait 6");
		Assert.False(Controller.player1);
		// ball_1 is gone, so the lowest ball left is ball_2, and the computer is expected to aim
		// straight at it.
		var to = GameObject.Find("ball_2").transform.position - GameObject.Find("manna(Clone)").transform.position;
		Assert.Equal(to.normalized, Controller.dir);
		shot();
		run("enter pocket_1 ball_9", "wait 6");
		Assert.True(Controller.p2win && Controller.isGameOver);
	}

	[Fact]
	public void sprite_shows_the_frame_of_the_time()
	{
		play(0);
		while(Time.time < 2.99f) Engine.frame();
		var m = GameObject.Find("sprite").GetComponent<Renderer>().material;
		Assert.Equal(new Vector2(3 / 27f, 0), m.offset["_MainTex"]);
		Assert.Equal(new Vector2(1 / 27f, 1), m.scale["_MainTex"]);
	}
}
