/*
 * Stores one run as two parallel lists: entry i of times is the physics frame of the action code
 * at entry i of actions. PlayerMovement appends entries in frame order, and GhostMovement replays
 * them in that order.
 */
using UnityEngine;
using System.Collections;

public class GhostRecord {
	public static readonly byte LEFT = 0;
	public static readonly byte RIGHT = 1;
	public static readonly byte JUMP = 2;
	public static readonly byte ACTION = 3;
	public static readonly byte KILL = 4;
	public static readonly byte STOPLR = 5;

	private ArrayList times;
	private ArrayList actions;
	
	
	public GhostRecord ()
	{
		times = new ArrayList();
		actions = new ArrayList();
	}
	
	public void addAction(byte a, int frame){
		times.Add(frame);
		actions.Add(a);
	}
	
	public ArrayList getTimes(){
		return times;
	}
	
	public ArrayList getActions(){
		return actions;
	}
}
