/*
 * Sets the wrap mode of the clips on this object's Animation once, in Awake. Either every clip
 * gets Playmode_ALL, or, with UseSingle, each clip gets the Playmode_SINGLE entry at the same
 * index, in the order the Animation lists its states.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 ユニットプレファブに託す、
 アニメーションを自働進行させるか(モーションによってはループさせなければならないものもあるので)
 それぞれのアニメーションが、ループするか、一回再生か設定できます
 */
public class OmniAutoAnim : MonoBehaviour 
{
	public enum eMODE
	{
		ONCE,
		LOOP
	}
	
	public eMODE	Playmode_ALL;
	
	/// <summary>
	/// When true, the modes come from Playmode_SINGLE one per clip instead of from Playmode_ALL.
	/// </summary>
	public bool	UseSingle;
	
	/// <summary>
	/// Matched to clips by position. Extra entries are ignored, and clips past the end of the array
	/// keep their existing wrap mode.
	/// </summary>
	public eMODE[]	Playmode_SINGLE;
	
	public void Awake()
	{
		Animation anim	= GetComponent<Animation>();
		
		if ( anim != null )
		{
			// 現在属性されているアニメーションを、アニメーションリストに格納する。
			List<AnimationState> list = new List<AnimationState>();
			foreach(AnimationState state in anim)
			{
				list.Add( state );
			}
			
			if( !UseSingle )
			{
				for( int i = 0; i < list.Count; i++ )
				{
					if( Playmode_ALL == eMODE.ONCE )
					{
						list[i].wrapMode = WrapMode.Once;
					}
					else
					{
						list[i].wrapMode = WrapMode.Loop;
					}
				}
			}
			else
			{
				int count;
				// count is the smaller of the two lengths; for example, with 5 clips and 3 modes,
				// only the first 3 clips change.
				if( Playmode_SINGLE.Length >= list.Count )
				{
					count =  list.Count;
				}
				else
				{
					count = Playmode_SINGLE.Length;
				}
				
				for( int i = 0; i < count; i++ )
				{
					if( Playmode_SINGLE[i] == eMODE.ONCE )
					{
						list[i].wrapMode = WrapMode.Once;
						
					}
					else
					{
						list[i].wrapMode = WrapMode.Loop;	
					}
				}
			}
		}
		else
		{
			// With no Animation component, nothing is changed and only a warning is logged.
			Debug.LogWarning("[OMNIAUTOANIM] <" + transform.name + "> Animation is not found inside GameObject!!");
		}
	}
	
	public void Update()
	{
		
	}
}
