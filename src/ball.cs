/*
 * Plays out one shot for the struck ball. When the cue stick enters its trigger, OnTriggerEnter
 * pushes the ball, hides the stick and sets stop half a second later. Update then waits until
 * every numbered ball still present has slowed below 0.5, freezes them, judges the shot and starts
 * end_turn. OnCollisionEnter records in tch whether a numbered ball was hit.
 */
using UnityEngine;
using System.Collections;

public class ball : MonoBehaviour {
	
	GameObject stick;
	
	GameObject ball1;
	GameObject ball2;
	GameObject ball3;
	GameObject ball4;
	GameObject ball5;
	GameObject ball6;
	GameObject ball7;
	GameObject ball8;
	GameObject ball9;
	
	/// <summary>
	/// Set by the first contact with a numbered ball during a shot, and cleared when the shot
	/// settles.
	/// </summary>
	bool tch;
	/// <summary>
	/// Public static; set half a second after a strike and cleared once the table settles.
	/// </summary>
	public static bool stop;
	public AudioClip b2s;

	void Start () 
	{
		stop = false;
		
		ball1 = GameObject.Find("ball_1");
		ball2 = GameObject.Find("ball_2");
		ball3 = GameObject.Find("ball_3");
		ball4 = GameObject.Find("ball_4");
		ball5 = GameObject.Find("ball_5");
		ball6 = GameObject.Find("ball_6");
		ball7 = GameObject.Find("ball_7");
		ball8 = GameObject.Find("ball_8");
		ball9 = GameObject.Find("ball_9");
	}
	
	void Update () 
	{
		// Pocketed balls are destroyed and compare equal to null in Unity, so they are skipped.
		// Any ball still moving defers settling to a later frame.
		if(stop)
		if(rigidbody.velocity.magnitude < 0.5) 
		{ 
		if(ball8 != null) if(ball8.rigidbody.velocity.magnitude >= 0.5) { return; }
		if(ball1 != null) if(ball1.rigidbody.velocity.magnitude >= 0.5) { return; }
		if(ball2 != null) if(ball2.rigidbody.velocity.magnitude >= 0.5) { return; }
		if(ball3 != null) if(ball3.rigidbody.velocity.magnitude >= 0.5) { return; }
		if(ball4 != null) if(ball4.rigidbody.velocity.magnitude >= 0.5) { return; }
		if(ball5 != null) if(ball5.rigidbody.velocity.magnitude >= 0.5) { return; }
		if(ball6 != null) if(ball6.rigidbody.velocity.magnitude >= 0.5) { return; }
		if(ball7 != null) if(ball7.rigidbody.velocity.magnitude >= 0.5) { return; }
		if(ball9 != null) if(ball9.rigidbody.velocity.magnitude >= 0.5) { return; }
		
		// Cleared before the coroutine starts, so the settled branch runs once per shot rather
		// than every frame.
		stop = false;
		
		Controller.settled = true;
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		if(ball8 != null) {ball8.rigidbody.velocity = Vector3.zero;
							ball8.rigidbody.angularVelocity = Vector3.zero;} 
		
		if(ball1 != null) {		ball1.rigidbody.velocity = Vector3.zero;
								ball1.rigidbody.angularVelocity = Vector3.zero;}	
		if(ball2 != null) {		ball2.rigidbody.velocity = Vector3.zero;
								ball2.rigidbody.angularVelocity = Vector3.zero;}	
		if(ball3 != null) {		ball3.rigidbody.velocity = Vector3.zero;
								ball3.rigidbody.angularVelocity = Vector3.zero;}	
		if(ball4 != null) {		ball4.rigidbody.velocity = Vector3.zero;
								ball4.rigidbody.angularVelocity = Vector3.zero;}	
		if(ball5 != null) {		ball5.rigidbody.velocity = Vector3.zero;
								ball5.rigidbody.angularVelocity = Vector3.zero;}	
		if(ball6 != null) {		ball6.rigidbody.velocity = Vector3.zero;
								ball6.rigidbody.angularVelocity = Vector3.zero;}	
		if(ball7 != null) {		ball7.rigidbody.velocity = Vector3.zero;
								ball7.rigidbody.angularVelocity = Vector3.zero;}		
		if(ball9 != null) {		ball9.rigidbody.velocity = Vector3.zero;
								ball9.rigidbody.angularVelocity = Vector3.zero;}	
		
		// A shot that touched no numbered ball is a foul, counted only in mode 0.
		if(!tch)
		{
			if(Global.mode == 0)
			Controller.foul = true;
		
			tch = false;	
			Debug.Log("NOT TOUCHEDDDD");
		}
		else
			tch = false;
		
		StartCoroutine(end_turn());
		}
	}
	
	/// <summary>
	/// Waits 1.5 seconds of scaled time. If a win is set, it flags game over and freezes time;
	/// otherwise it hands control back through Controller.next.
	/// </summary>
	IEnumerator end_turn()
	{
		yield return new WaitForSeconds(1.5f);
		
		if(Controller.p1win || Controller.p2win)
		{
			Controller.isGameOver = true;
			Time.timeScale = 0;
		}
		else
			Controller.next = true;
		
	}
	
	void OnCollisionEnter (Collision collision) 
	{
		if(collision.gameObject.name == "ball_1" || collision.gameObject.name == "ball_2" || collision.gameObject.name == "ball_3" || collision.gameObject.name == "ball_4" || collision.gameObject.name == "ball_5" || collision.gameObject.name == "ball_6" || collision.gameObject.name == "ball_7" || collision.gameObject.name == "ball_8" || collision.gameObject.name == "ball_9") 
		{
		// Only the first contact counts, because tch is still false then. Opening on ball_9 while
		// Controller.p9 is false is a foul in mode 0.
		if(!tch && collision.gameObject.name == "ball_9" && !Controller.p9 )
		{
			if(Global.mode == 0)
			Controller.foul = true;
			
			Debug.Log("WRONG BALL");
		}
		tch = true;
		}
	}
	
	
	IEnumerator OnTriggerEnter(Collider collision) {
        if (collision.gameObject.name == "Cue Stick") 
		{
			
			stick = GameObject.Find("Cue Stick");
			
			if(PlayerPrefs.GetInt("sound") == 0)
			audio.PlayOneShot(b2s);
			
			// The force lies in the table plane and is scaled by the current player's clevel. For
			// example, dir.x 0.6, power 100 and clevel1 2 give an x force of 180.
			if(Controller.player1)
				rigidbody.AddForce (Controller.dir.x * Controller.power * Controller.clevel1 * 1.5f, 0, Controller.dir.z *  Controller.power * Controller.clevel1 * 1.5f);
			else
				rigidbody.AddForce (Controller.dir.x * Controller.power * Controller.clevel2 * 1.5f, 0, Controller.dir.z *  Controller.power * Controller.clevel2 * 1.5f);
			

			
			stick.rigidbody.velocity = Vector3.zero;
			stick.rigidbody.angularVelocity = Vector3.zero;
			stick.SetActive(false);
			
			// The delay means the rest test starts only after the ball has had half a second to
			// move.
			yield return new WaitForSeconds(0.5f);
			stop = true;
        }
    }	
}
