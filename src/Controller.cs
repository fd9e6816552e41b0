using UnityEngine;
using System.Collections;

public class Controller : MonoBehaviour {
	
	/// <summary>
	/// The match, shared with ball and packat. Statics outlive scene loads, so Start clears them.
	/// </summary>
	static public bool settled, foul, scratched, again, next, p9, player1, p1win, p2win, isGameOver;
	static public int pocketed;
	static public Vector3 dir;
	/// <summary>
	/// The shot's power, and the players' cue levels.
	/// </summary>
	static public float power, clevel1, clevel2;
	
	/// <summary>
	/// The cue ball prefab; each copy is "manna(Clone)".
	/// </summary>
	public GameObject manna;
	public GUIStyle labelStyle;
	public GUIStyle shot;
	public GUIStyle menu;
	
	GameObject cue;
	GameObject stick;
	bool aim;
	float angle;

	void Start () 
	{
		settled = foul = scratched = again = next = p9 = p1win = p2win = isGameOver = false;
		pocketed = 0;
		player1 = true;
		clevel1 = clevel2 = 1;
		power = 500;
		
		// Kept, as Find misses the stick once ball.cs has switched it off.
		stick = GameObject.Find("Cue Stick");
		cue = (GameObject)Instantiate(manna);
		turn();
	}
	
	void Update () 
	{
		if(settled)
		{
			settled = false;
			p9 = true;
			for(int i = 1; i <= 8; i++)
				if(GameObject.Find("ball_" + i) != null) p9 = false;
			
			// packat names no winner in the computer game, so there pocketing ball_9 wins for the shooter.
			if(Global.mode == 1 && GameObject.Find("ball_9") == null && !p1win && !p2win)
			{
				if(player1) p1win = true;
				else p2win = true;
			}
		}
		
		if(scratched)
		{
			scratched = false;
			StartCoroutine(scratch());
		}
		
		// The turn passes on a foul or when nothing was pocketed.
		if(next)
		{
			next = false;
			if(foul || !again)
				player1 = !player1;
			foul = false;
			again = false;
			turn();
		}
		
		// The computer plays player 2, at the lowest-numbered ball on the table.
		if(aim && Global.mode == 1 && !player1)
		{
			GameObject target = null;
			for(int i = 9; i >= 1; i--)
				if(GameObject.Find("ball_" + i) != null) target = GameObject.Find("ball_" + i);
			
			dir = (target.transform.position - cue.transform.position).normalized;
			power = 500;
			shoot();
		}
	}
	
	/// <summary>
	/// A new cue ball for the pocketed one, which took its settle check with it. Its Start clears
	/// ball.stop, so stop is raised again a frame later and the new ball ends the shot.
	/// </summary>
	IEnumerator scratch()
	{
		cue = (GameObject)Instantiate(manna);
		yield return null;
		ball.stop = true;
	}
	
	void turn()
	{
		stick.SetActive(true);
		stick.transform.position = cue.transform.position - dir * 2;
		aim = true;
	}
	
	/// <summary>
	/// Sets the stick moving into the cue ball along dir, from behind it.
	/// </summary>
	void shoot()
	{
		aim = false;
		stick.transform.position = cue.transform.position - dir * 2;
		stick.rigidbody.velocity = dir * 10;
	}
	
	void OnGUI () 
	{
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 1280f, Screen.height / 800f, 1));
		
		GUI.Label(new Rect(40, 20, 400, 60), Global.name1, labelStyle);
		GUI.Label(new Rect(840, 20, 400, 60), Global.name2, labelStyle);
		
		if(isGameOver)
		{
			GUI.Label(new Rect(340, 300, 600, 100), (p1win ? Global.name1 : Global.name2) + " wins!", labelStyle);
			
			if(GUI.Button(new Rect(515, 580, 250, 100), string.Empty, menu))
				Application.LoadLevel("menu");
		}
		else
		{
			GUI.Label(new Rect(440, 20, 400, 60), (player1 ? Global.name1 : Global.name2) + " to shoot", labelStyle);
			
			// A person aims with an angle in degrees and sets the power.
			if(aim && (player1 || Global.mode == 0))
			{
				angle = GUI.HorizontalSlider(new Rect(40, 720, 400, 40), angle, 0, 360);
				power = GUI.HorizontalSlider(new Rect(840, 720, 400, 40), power, 100, 1000);
				
				if(GUI.Button(new Rect(515, 680, 250, 100), string.Empty, shot))
				{
					dir = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), 0, Mathf.Cos(angle * Mathf.Deg2Rad));
					shoot();
				}
			}
		}
	}
}
