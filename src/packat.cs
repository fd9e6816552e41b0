/*
 * Handles a ball entering a pocket trigger. It destroys the ball, counts it in
 * Controller.pocketed, plays the pocket sound, and updates shared rule flags depending on which
 * ball it was.
 */
using UnityEngine;

public class packat : MonoBehaviour 
{
	public AudioClip poot;
	
	void OnTriggerEnter(Collider collision) 
	{

		if(collision.gameObject.name == "ball_1" || collision.gameObject.name == "ball_2" || collision.gameObject.name == "ball_3" || collision.gameObject.name == "ball_4" || collision.gameObject.name == "ball_5" || collision.gameObject.name == "ball_6" || collision.gameObject.name == "ball_7" || collision.gameObject.name == "ball_8" || collision.gameObject.name == "ball_9" || collision.gameObject.name == "manna(Clone)") 
		{
			// Destroy takes effect at the end of the frame, so the name checks below can still
			// read the ball.
			Destroy(collision.gameObject);
			
			Controller.pocketed++;
			
			if(PlayerPrefs.GetInt("sound") == 0)
			audio.PlayOneShot(poot);
			
			// Pocketing manna(Clone) is a foul and a scratch. In mode 0 with Controller.p9 set,
			// the player who is not shooting wins.
			if(collision.gameObject.name == "manna(Clone)")
				{
					Controller.foul = true; 
					Controller.scratched = true; 
					
					if(Global.mode == 0 && Controller.p9)
					{
						if(Controller.player1)  { Controller.p1win = false; Controller.p2win = true;	}
						else  { Controller.p1win = true;  Controller.p2win = false;	}
					}	
				}
			else if(collision.gameObject.name == "ball_9") 
			{ 	
				// In mode 0, pocketing ball_9 loses for the current player while Controller.p9 is
				// false and wins once it is true. Balls 1 to 8 only set Controller.again.
				if(Global.mode == 0)	
				{		if(!Controller.p9) 	{	if(Controller.player1)  { Controller.p1win = false; Controller.p2win = true; }
												else  { Controller.p1win = true;  Controller.p2win = false;	} }
						else {	if(Controller.player1)  { Controller.p1win = true; Controller.p2win = false; }
								else  { Controller.p1win = false;  Controller.p2win = true;	} }	
				}
			}
			else if(collision.gameObject.name == "ball_1" || collision.gameObject.name == "ball_2" || collision.gameObject.name == "ball_3" || collision.gameObject.name == "ball_4" || collision.gameObject.name == "ball_5" || collision.gameObject.name == "ball_6" || collision.gameObject.name == "ball_7" || collision.gameObject.name == "ball_8")
				Controller.again = true;
		}
	}
}
