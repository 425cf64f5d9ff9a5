/*
 * Holds settings for a 2D effect; the constructors set only the prefab name, position and
 * optionally the parent, leaving timing, loop and move fields at defaults.
 */
using UnityEngine;

public class EffectDesc2d
{
	public string filename;//PVP
	public Vector3 pos2d;
	public float time;
	public float sleep;
	public bool loop;
	public Transform parent;
	
	public bool is_move;
	public Vector3 move_vec;
	public bool is_target;
	public Vector3 target_pos;
	public float target_time;
	
	public EffectDesc2d( string name, Vector3 pos2d )
	{
		this.filename = name;
		this.pos2d = pos2d;
	}
	public EffectDesc2d( string name, Vector3 pos2d, Transform parent )
	{
		this.filename = name;
		this.pos2d = pos2d;
		this.parent = parent;
	}
}
