/*
 * Keeps a screen-space marker over one selected unit and spawns ellipse area markers for attack
 * and skill ranges. SetUnitController stores the unit and shows or hides the marker. LateUpdate
 * follows the unit by mapping its world position through CameraManager into GUI space, and it
 * clears the selection once the unit is no longer alive. The static helpers turn attack or skill
 * ranges into radii and pass them to CreateArea. CreateArea instantiates a prefab under the
 * battle's BulletRoot and names it, so DestroyArea can find the copies by name.
 */
using UnityEngine;

/// <summary>
/// 選択中ユニットの目印と、攻撃・スキル範囲の表示.
/// </summary>
public class PanelUnitMarker : MonoBehaviour
{
	public GameObject	objMarker;		// 選択中ユニットの上に出す目印

	private UnitController	targetUnit = null;

	/// <summary>
	/// Passing null clears the selection and hides the marker, and UpdateMarker then returns at
	/// once.
	/// </summary>
	public void SetUnitController( UnitController unit )
	{
		targetUnit = unit;
		objMarker.SetActive( targetUnit != null );
		UpdateMarker();
	}

	public UnitController GetUnitController()
	{
		return targetUnit;
	}

	/// <summary>
	/// LateUpdate runs after Update, so the marker uses the unit's position after that frame's
	/// movement.
	/// </summary>
	void LateUpdate()
	{
		if( targetUnit == null )
		{
			return;
		}
		// 死んだ(消えた)ら目印を外す
		if( !targetUnit.IsAlive() )
		{
			SetUnitController( null );
			return;
		}
		UpdateMarker();
	}

	private void UpdateMarker()
	{
		if( targetUnit == null )
		{
			return;
		}
		Vector3 pos = CameraManager.Get().WorldToGUI( targetUnit.myTransform.position );
		// Only x and y come from the GUI position; the marker keeps its own z so its depth in the
		// UI stays the same.
		objMarker.transform.position = new Vector3( pos.x, pos.y, objMarker.transform.position.z );
	}

	//========================================
	// 範囲表示(名前ごとに1つ).
	// bAdd が false なら同じ名前の表示を消してから作る.
	//========================================
	public static GameObject CreateAreaMarkerSpecial( Vector3 pos3d, UnitController unit, ActiveSkillInfo skill, Color col, string name, bool bAdd )
	{
		return CreateSkillArea( pos3d, skill, col, name, bAdd );
	}

	/// <summary>
	/// The skill is looked up from the master unit's activeskill_set_id at the given level. If the
	/// lookup gives null, no marker is made and null is returned.
	/// </summary>
	public static GameObject CreateAreaMarkerSpecial( Vector3 pos3d, PlayerMstUnit unit, int skill_level, Color col, string name, bool bAdd )
	{
		ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID( unit.unit_info.activeskill_set_id, skill_level );
		return CreateSkillArea( pos3d, skill, col, name, bAdd );
	}

	public static GameObject CreateAreaMarkerAttack( Vector3 pos3d, UnitController unit, Color col, string name, bool bAdd )
	{
		// This overload uses the live unit's parameters, while the PlayerMstUnit overload reads
		// the master unit_info.
		return CreateArea( pos3d, unit.parameter.attack_range0, unit.parameter.attack_range1, col, name, bAdd );
	}

	public static GameObject CreateAreaMarkerAttack( Vector3 pos3d, PlayerMstUnit unit, Color col, string name, bool bAdd )
	{
		return CreateArea( pos3d, unit.unit_info.attack_range0, unit.unit_info.attack_range1, col, name, bAdd );
	}

	/// <summary>
	/// 名前の範囲表示をすべて消す.
	/// </summary>
	public static void DestroyArea( string name )
	{
		GameObject obj = GameObject.Find( name );
		while( obj != null )
		{
			// Destroy は遅れて効くので、名前を外してから次を探す
			obj.name = string.Empty;
			Destroy( obj );
			obj = GameObject.Find( name );
		}
	}

	private static GameObject CreateSkillArea( Vector3 pos3d, ActiveSkillInfo skill, Color col, string name, bool bAdd )
	{
		if( skill == null )
		{
			return null;
		}
		// スキルの範囲は発動位置からずれる(StateSpecial と同じ)
		pos3d.x += ( skill.tgt_param_f3 == float.MinValue ) ? 0.0f : skill.tgt_param_f3;
		pos3d.y += ( skill.tgt_param_f4 == float.MinValue ) ? 0.0f : skill.tgt_param_f4;
		float range0 = ( skill.tgt_param_f1 == float.MinValue ) ? 0.0f : skill.tgt_param_f1;
		// An unset second radius falls back to the first, which gives a circle; for example, f1 =
		// 3 with f2 unset gives radii 3 and 3.
		float range1 = ( skill.tgt_param_f2 == float.MinValue ) ? range0 : skill.tgt_param_f2;
		return CreateArea( pos3d, range0, range1, col, name, bAdd );
	}

	private static GameObject CreateArea( Vector3 pos3d, float range0, float range1, Color col, string name, bool bAdd )
	{
		if( !bAdd )
		{
			DestroyArea( name );
		}
		GameObject obj = Instantiate( Resources.Load( "Effect/Prefabs/BtlEff_area_marker" ) ) as GameObject;
		obj.name = name;
		obj.transform.parent = BattleManager.Get().BulletRoot.transform;
		obj.transform.position = pos3d;
		// 半径 range0(横)・range1(縦) の楕円
		obj.transform.localScale = new Vector3( range0 * 2.0f, range1 * 2.0f, 1.0f );
		Renderer renderer = obj.GetComponentInChildren<Renderer>();
		if( renderer != null )
		{
			// Reading Renderer.material gives this marker its own material copy, so the color
			// doesn't change other markers.
			renderer.material.color = col;
		}
		return obj;
	}
}
