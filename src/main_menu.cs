/*
 * Runs the start menu as a set of screen flags that OnGUI tests in order: play, help, first name,
 * first country, second name, second country and the versus intro. The quit dialog is drawn on top
 * whenever isquit is set. The two-player path saves names to PlayerPrefs and Global, stores flag
 * indices in Global.p1 and Global.p2, and loads the play scene in mode 0; the other play button
 * loads it in mode 1. Update maps Escape to stepping back one screen. Music and sound settings
 * live in PlayerPrefs, where 0 means on.
 */
using UnityEngine;

public class main_menu : MonoBehaviour 
{
    /// <summary>
    /// Every Rect below is written in this layout size, and OnGUI scales it to the real screen.
    /// </summary>
    private float native_width = 1280;
    private float native_height = 800;
	
	public GUIStyle labelStyle;
	public GUIStyle aus;
	public GUIStyle bel;
	public GUIStyle bra;
	public GUIStyle chi;
	public GUIStyle eng;
	public GUIStyle ger;
	public GUIStyle ire;
	public GUIStyle sco;
	public GUIStyle thi;
	public GUIStyle wal;
	
	public GUIStyle close;	
	public GUIStyle btc;
	public GUIStyle tp;
	
	public GUIStyle music_off;
	public GUIStyle music_on;
	public GUIStyle sound_off;
	public GUIStyle sound_on;
	public GUIStyle help;
	
	public GUIStyle yes;
	public GUIStyle no;
	
	public GUIStyle tbox1;
	public GUIStyle tbox2;
	public GUIStyle next;
	
	public Texture title;
	public Texture bg;
	public Texture playerbg;
	public Texture flagbg;
	public Texture vs_tex;
	public Texture quit_bg;
	public Texture help_bg;
	public Texture[] flags = new Texture[10];

	public AudioClip bg_music;
	public AudioClip click_sound;
	
	bool isplay;
	bool isquit;
	bool ishelp;
	
	/// <summary>
	/// There is one flag per setup screen. Several may be true at once, and the first one OnGUI
	/// tests is the one shown.
	/// </summary>
	bool naam1;
	bool c1;
	bool naam2;
	bool c2;
	bool vs;
	
	/// <summary>
	/// Seconds spent on the versus screen, which drive its slide-in animation.
	/// </summary>
	float vs_time;
	
	void Start()
	{
		AdsManager.ShowBanner();
		// timeScale stays in effect across scene loads, and ball.end_turn sets it to 0 at game over,
		// so it is restored here.
		Time.timeScale = 1;
		
		// GetInt returns 0 for a missing key, so music and sound start on by default.
		if(PlayerPrefs.GetInt("music") == 0)
		{
			audio.loop = true;
			audio.clip = bg_music;
			audio.Play();
		}
		
		// Previously saved names prefill the text fields; they are empty when none were saved.
		Global.name1 = PlayerPrefs.GetString("p1n", string.Empty);
		Global.name2 = PlayerPrefs.GetString("p2n", string.Empty);
		
		isplay = true;
		
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(isplay || isquit)
			{
			if(PlayerPrefs.GetInt("sound") == 0)
			audio.PlayOneShot(click_sound);
			
			// Toggles between the menu and the quit dialog: from the menu isplay becomes false and
			// isquit true, and from the dialog the reverse.
			isplay = isquit;
			isquit = !isquit;
			}
			
			if(ishelp)		{ishelp = false; isplay = true;}
			// Going back sets the previous screen's flag without clearing the current one. Because
			// OnGUI's else-if chain tests earlier screens first, the previous screen is what gets
			// shown.
			if(naam1) 	{isplay = true;}
			if(c1)		{naam1 = true;}
			if(naam2)	{c1 = true;}
			if(c2)		{naam2 = true;}
			if(vs)	{c2 = true;}
			
		}
	}
	
	void OnGUI () 
	{
		//scaling
        var resX = Screen.width / native_width;
        var resY = Screen.height / native_height; 
        // Scales the 1280x800 layout to the screen. On 1920x1200 both factors are 1.5, so a button
        // at x 1150 lands at 1725.
        GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (resX, resY, 1));
		
		
		if(isplay)
		{
			GUI.DrawTexture(new Rect(0, 0, native_width, native_height), bg);
			
			GUI.DrawTexture(new Rect(400, 40, 400, 180), title);
			
			if(PlayerPrefs.GetInt("music") == 0)
			{
				// The icon shows the current state. Clicking it stores the opposite value and
				// stops or restarts the looping music.
				if(GUI.Button(new Rect(1150, 20, 110, 110), string.Empty, music_on))
				{
					if(PlayerPrefs.GetInt("sound") == 0)
					audio.PlayOneShot(click_sound);
					
					PlayerPrefs.SetInt("music",1);
					audio.Stop();
				}
			}
			else if(GUI.Button(new Rect(1150, 20, 110, 110), string.Empty, music_off))
			{
				if(PlayerPrefs.GetInt("sound") == 0)
				audio.PlayOneShot(click_sound);
				
				PlayerPrefs.SetInt("music",0);
				
				audio.loop = true;
				audio.clip = bg_music;
				audio.Play();
			}
			
			if(PlayerPrefs.GetInt("sound") == 0)
			{
				if(GUI.Button(new Rect(910, 20, 110, 110), string.Empty, sound_on))
				{
					PlayerPrefs.SetInt("sound",1);	
				}
			}
			else if(GUI.Button(new Rect(910, 20, 110, 110), string.Empty, sound_off))
			{
				// Stored first, so switching sound on clicks; switching it off plays none.
				PlayerPrefs.SetInt("sound",0);	
				
				if(PlayerPrefs.GetInt("sound") == 0)
				audio.PlayOneShot(click_sound);
				
			}
			
			if(GUI.Button(new Rect(1030, 20, 110, 110), string.Empty, help))
			{
				if(PlayerPrefs.GetInt("sound") == 0)
				audio.PlayOneShot(click_sound);
				
				isplay = false;
				isquit = false;
				ishelp = true;
			}
			
			// Starts the two-player setup at the first name screen.
			if(GUI.Button(new Rect(880, 440, 340, 120), string.Empty, tp))
			{
				if(PlayerPrefs.GetInt("sound") == 0)
				audio.PlayOneShot(click_sound);
				
				naam1 = true;
				isplay = false;
			}
			
			if(GUI.Button(new Rect(880, 540, 340, 120), string.Empty, btc))
			{
				if(PlayerPrefs.GetInt("sound") == 0)
				audio.PlayOneShot(click_sound);
				
				// Mode 1 skips the name and country setup; ball and packat apply several foul and
				// win rules only in mode 0.
				Global.mode = 1;
				Application.LoadLevel("play");
			}
		}
		
		else if(ishelp)
		{
			GUI.DrawTexture(new Rect(0, 0, native_width, native_height), flagbg);
			GUI.DrawTexture(new Rect(40, 0, 1200, 700), help_bg);
			
			if(GUI.Button (new Rect (1180, 10, 85, 85), string.Empty, close)) 
			{
				if(PlayerPrefs.GetInt("sound") == 0)
				audio.PlayOneShot(click_sound);
				
				isplay = true;
				ishelp = false;
				isquit = false;
			}
		}
		
		else if(naam1)
		{
			
			GUI.DrawTexture(new Rect(0, 0, native_width, native_height), playerbg);
			Global.name1 = GUI.TextField(new Rect (190, 300, 900, 200), Global.name1, tbox1);
			
			// The next button appears only once the name has three or more characters.
			if(Global.name1.Length > 2)
			{
				if(GUI.Button(new Rect(515, 580, 250, 100), string.Empty, next))
				{
					if(PlayerPrefs.GetInt("sound") == 0)
					audio.PlayOneShot(click_sound);
					
					// Names are cut to nine characters before saving, so a 12-character entry
					// keeps its first 9.
					if(Global.name1.Length > 9)
					Global.name1 = Global.name1.Substring(0, 9);
					
					PlayerPrefs.SetString("p1n", Global.name1);
					c1 = true;
					naam1 = false;
				}
			}
		}
		
		else if(c1)
		{
			GUI.DrawTexture(new Rect(0, 0, native_width, native_height), flagbg);
			
			GUI.Label(new Rect(0,100, 1280, 100),"Select " + Global.name1 + " Country...", labelStyle);
			
			
			// Each flag button stores an index into flags: 0 aus, 1 bel, 2 bra, 3 chi, 4 eng, 5
			// ger, 6 ire, 7 sco, 8 thi, 9 wal. The on-screen grid order differs from this index
			// order.
			if(GUI.Button(new Rect(90, 240, 212, 146), string.Empty, aus))
			{
				Global.p1 = 0;
				naam2 = true;
				c1 = false;
			}	
			if(GUI.Button(new Rect(310, 240, 212, 146), string.Empty, eng))
			{
				Global.p1 = 4;
				naam2 = true;
				c1 = false;
			}
			if(GUI.Button(new Rect(530, 240, 212, 146), string.Empty, chi))
			{
				Global.p1 = 3;
				naam2 = true;
				c1 = false;
			}
			if(GUI.Button(new Rect(750, 240, 212, 146), string.Empty, sco))
			{
				Global.p1 = 7;
				naam2 = true;
				c1 = false;
			}
			if(GUI.Button(new Rect(970, 240, 212, 146), string.Empty, wal))
			{
				Global.p1 = 9;
				naam2 = true;
				c1 = false;
			}
			if(GUI.Button(new Rect(90, 440, 212, 146), string.Empty, bel))
			{
				Global.p1 = 1;
				naam2 = true;
				c1 = false;
			}
			if(GUI.Button(new Rect(310, 440, 212, 146), string.Empty, thi))
			{
				Global.p1 = 8;
				naam2 = true;
				c1 = false;
			}
			if(GUI.Button(new Rect(530, 440, 212, 146), string.Empty, ire))
			{
				Global.p1 = 6;
				naam2 = true;
				c1 = false;
			}
			if(GUI.Button(new Rect(750, 440, 212, 146), string.Empty, ger))
			{
				Global.p1 = 5;
				naam2 = true;
				c1 = false;
			}
			if(GUI.Button(new Rect(970, 440, 212, 146), string.Empty, bra))
			{
				Global.p1 = 2;
				naam2 = true;
				c1 = false;
			}
		}
		else if(naam2)
		{
			
			GUI.DrawTexture(new Rect(0, 0, native_width, native_height), playerbg);
			Global.name2 = GUI.TextField(new Rect (190,300, 900, 200), Global.name2, tbox2);
			
			if(Global.name2.Length > 2)
			{
				if(GUI.Button(new Rect(515, 580, 250, 100), string.Empty, next))
				{
					if(PlayerPrefs.GetInt("sound") == 0)
					audio.PlayOneShot(click_sound);
					
					if(Global.name2.Length > 9)
					Global.name2 = Global.name2.Substring(0, 9);
					
					PlayerPrefs.SetString("p2n", Global.name2);
					c2 = true;
					naam2 = false;
				}
			}
		}
		
		else if(c2)
		{
			GUI.DrawTexture(new Rect(0, 0, native_width, native_height), flagbg);
			
			
			GUI.Label(new Rect(0,100, 1280, 100),"Select " + Global.name2 +" Country...", labelStyle);
			
			
			// These are the same buttons and indices as the first country screen, now written to
			// Global.p2 and leading to the versus screen.
			if(GUI.Button(new Rect(90, 240, 212, 146), string.Empty, aus))
			{
				Global.p2 = 0;
				vs = true;
				c2 = false;
			}	
			if(GUI.Button(new Rect(310, 240, 212, 146), string.Empty, eng))
			{
				Global.p2 = 4;
				vs = true;
				c2 = false;
			}
			if(GUI.Button(new Rect(530, 240, 212, 146), string.Empty, chi))
			{
				Global.p2 = 3;
				vs = true;
				c2 = false;
			}
			if(GUI.Button(new Rect(750, 240, 212, 146), string.Empty, sco))
			{
				Global.p2 = 7;
				vs = true;
				c2 = false;
			}
			if(GUI.Button(new Rect(970, 240, 212, 146), string.Empty, wal))
			{
				Global.p2 = 9;
				vs = true;
				c2 = false;
			}
			if(GUI.Button(new Rect(90, 440, 212, 146), string.Empty, bel))
			{
				Global.p2 = 1;
				vs = true;
				c2 = false;
			}
			if(GUI.Button(new Rect(310, 440, 212, 146), string.Empty, thi))
			{
				Global.p2 = 8;
				vs = true;
				c2 = false;
			}
			if(GUI.Button(new Rect(530, 440, 212, 146), string.Empty, ire))
			{
				Global.p2 = 6;
				vs = true;
				c2 = false;
			}
			if(GUI.Button(new Rect(750, 440, 212, 146), string.Empty, ger))
			{
				Global.p2 = 5;
				vs = true;
				c2 = false;
			}
			if(GUI.Button(new Rect(970, 440, 212, 146), string.Empty, bra))
			{
				Global.p2 = 2;
				vs = true;
				c2 = false;
			}
		}
		
		else if(vs)
		{
			
			GUI.DrawTexture(new Rect(0, 0, native_width, native_height), flagbg);
			
			
			// Mathf.Lerp clamps its factor to 0..1, so the slide ends after one second. At 0.5
			// seconds the vs image sits at y 125.
			vs_time += Time.deltaTime;
			GUI.DrawTexture(new Rect(590, Mathf.Lerp(-100,350, vs_time), 100,100), vs_tex);
			
			// Each flag and name slides in from off screen: the first from x -400 to 140, the
			// second from 1680 to 740. At 0.5 seconds the first is at x -130.
			GUI.DrawTexture(new Rect(Mathf.Lerp(-400,140, vs_time), 250, 400,278), flags[Global.p1]);
			GUI.DrawTexture(new Rect(Mathf.Lerp(1680,740, vs_time), 250, 400,278), flags[Global.p2]);
			
			
			GUI.Label(new Rect(Mathf.Lerp(-400,140, vs_time),550, 400,100), Global.name1, labelStyle);
			GUI.Label(new Rect(Mathf.Lerp(1680,740, vs_time),550, 400,100), Global.name2, labelStyle);
			
			if(GUI.Button(new Rect(515, 580, 250, 100), string.Empty, next))
			{
				if(PlayerPrefs.GetInt("sound") == 0)
				audio.PlayOneShot(click_sound);
				
				// Mode 0 marks this as the two-player game for the play scene.
				Global.mode = 0;
				Application.LoadLevel("play");
			}
		}
		
		// Tested outside the else-if chain, so the dialog is drawn over whichever screen is also
		// active.
		if(isquit)
		{
			GUI.DrawTexture(new Rect(0, 0, native_width, native_height), bg);
			GUI.DrawTexture(new Rect(native_width/2 - quit_bg.width/2, native_height/2 - quit_bg.height/2, quit_bg.width, quit_bg.height), quit_bg);
			
			if(GUI.Button(new Rect(670, 480, 171, 171), string.Empty, no))
			{
				if(PlayerPrefs.GetInt("sound") == 0)
				audio.PlayOneShot(click_sound);
				
				isplay = true;
				isquit = false;
			}
			
			// Yes quits at once, without a click sound.
			if(GUI.Button(new Rect(415, 480, 171, 171), string.Empty, yes))
			{
				Application.Quit();
			}
		}
		
		
		
		
	}
	
	
}
