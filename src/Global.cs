/*
 * Static match settings written by the menu and read during play.
 */
using UnityEngine;

public class Global : MonoBehaviour {
	
	static public int mode;
	static public int p1, p2;
	static public string name1, name2;

}
