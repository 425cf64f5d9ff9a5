/*
 * Describes one effect to spawn: prefab path, 3D position, facing, duration, loop flag and parent
 * transform, plus depth, scale and move fields for callers to set later. Each constructor funnels
 * into Init, which also resets sleep, sets depth to Front and scale to 1, and clears both move
 * flags. Unit-based constructors parent to the unit's transform and place the effect at the unit
 * or a collision point. The rest use BattleManager's EffectRoot unless asked for no parent.
 */
using UnityEngine;

public class EffectDesc
{
	public enum eDepth
	{
		Map,
		Flag,
		Front,
	}

	// 位置調整用値(旗からの相対比)
	private const float c_fVALIDPOS_RATE = 0.5f;

	public string filename;//PVP
	public Vector3 pos3d;
	public eUnitDirection dir;
	public float time;
	public float sleep;
	public bool loop;
	public Transform parent;

	public eDepth depth;
	public float scale;

	// 発動中移動系
	public bool is_move;
	public Vector3 move_vec;
	public bool is_target;
	public Vector3 target_pos;
	public float target_time;

	public EffectDesc( string name, Vector3 pos3d )
	{
		Init( name, pos3d, eUnitDirection.Left, 0.0f, false, BattleManager.Get().EffectRoot.transform );
	}
	public EffectDesc( string name, bool bIsLoop )
	{
		// The time field is still its default 0 during construction, so this overload gives a
		// duration of 0 with only looping chosen by the caller.
		Init( name, Vector3.zero, eUnitDirection.Left, time, bIsLoop, BattleManager.Get().EffectRoot.transform );
	}
	public EffectDesc( string name, Vector3 pos3d, float time )
	{
		Init( name, pos3d, eUnitDirection.Left, time, false, BattleManager.Get().EffectRoot.transform );
	}

	public EffectDesc( string name, UnitController unit )
	{
		Vector3 vec = GetValidPosition( unit );
		Init( name, vec, unit.parameter.direction, 0.0f, false, unit.myTransform );
	}
	public EffectDesc( string name, UnitController unit, eUnitDirection dir )
	{
		Vector3 vec = GetValidPosition( unit );
		Init( name, vec, dir, 0.0f, false, unit.myTransform );
	}
	public EffectDesc( string name, UnitController unit, UnitCollision col )
	{
		if( col != null )
		{
			// With a collision node the node position is used; otherwise the unit position is
			// offset by the collision data. Both are lowered by 0.5.
			Vector3 unitPos = unit.myTransform.position;
			if(col.nodeTransform!=null){
				unitPos = (Vector3)col.nodePosition;
				unitPos.y -=0.5f;
			}else{
				unitPos.x += col.data.posx;
				unitPos.y += col.data.posy - 0.5f;
			}
			Init( name, unitPos, unit.parameter.direction, 0.0f, false, unit.myTransform );
		}
		else
		{
			Vector3 vec = GetValidPosition( unit );
			Init( name, vec, unit.parameter.direction, 0.0f, false, unit.myTransform );
		}
	}
	public EffectDesc( string name, Vector3 pos3d, bool bParentNull)
	{

		// bParentNull true leaves parent null; false uses EffectRoot like the other positional
		// overloads.
		if (bParentNull) {
			Init(name, pos3d, eUnitDirection.Left, 0.0f, false, null);
		} else {
			Init(name, pos3d, eUnitDirection.Left, 0.0f, false, BattleManager.Get().EffectRoot.transform);
		}
	}

	private void Init( string name, Vector3 pos3d, eUnitDirection dir, float time, bool loop, Transform parent )
	{
		this.filename = name;
		this.pos3d = pos3d;
		this.dir = dir;
		this.time = time;
		this.sleep = 0.0f;
		this.loop = loop;
		this.parent = parent;
		this.depth = eDepth.Front;
		this.scale = 1.0f;
		this.is_move = false;
		this.is_target = false;
	}


	/// <summary>
	/// ユニットに合った位置取得(Yを全体のdeltaYの半分)
	/// </summary>
	/// <returns>The valid position.</returns>
	/// <param name="pUnitCon">P unit con.</param>
	private Vector3 GetValidPosition(UnitController pUnitCon){
		Vector3 validPos;
		validPos = new Vector3();

		UnitCollision[] cols = pUnitCon.parameter.collision_list;
		// Zero or one collision returns the unit position unchanged. With more, the circles'
		// bounding box is built and y is raised by half its height. For example, posy 0 and 3 with
		// radius 1 give min −1 and max 4, so y rises by 2.5.
		if(cols.Length <= 1)
		{
			validPos = pUnitCon.myTransform.position;
		}
		else
		{
			Vector3 basePos = pUnitCon.myTransform.position;

			Vector2 minVec = new Vector2(cols[0].data.posx, cols[0].data.posy);
			Vector2 maxVec = new Vector2(cols[0].data.posx, cols[0].data.posy);
			for(int i = 0; i < cols.Length; i++)
			{
				float rad = cols[i].data.rad;
				if(minVec.x > cols[i].data.posx - rad)
				{
					minVec.x = cols[i].data.posx - rad;
				}
				if(minVec.y > cols[i].data.posy - rad)
				{
					minVec.y = cols[i].data.posy - rad;
				}

				if(maxVec.x < cols[i].data.posx + rad)
				{
					maxVec.x = cols[i].data.posx + rad;
				}
				if(maxVec.y < cols[i].data.posy + rad)
				{
					maxVec.y = cols[i].data.posy + rad;
				}
			}

			Debug.Log("MIN: " + minVec.ToString() + "\nMAX: " + maxVec.ToString());
			
			// X座標はそのまま
			// Yは全体の差の半分
			validPos.x = basePos.x;
			validPos.y = basePos.y + c_fVALIDPOS_RATE * (maxVec.y - minVec.y);
			validPos.z = basePos.z;
		}
		return validPos;
	}
}
