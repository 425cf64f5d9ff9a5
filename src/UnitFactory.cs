/*
 * Prepares unit models for play in two stages that share the ResourceManager singleton and build
 * asset paths the same way. RequestLoadUnit, RequestLoadReaction and RequestParty only queue
 * asset-bundle loads, with an optional tag that RequestParty uses to swap out the cached party
 * set. CreateUnit, CreatePickUnit and SetReactionAnimation then load those bundles, instantiate
 * and scale the model, and attach motion clips to its Animation component through AddAnimation.
 * Each motion path is either "Motion/" + bone name + "_" + clip file, or "Motion/" + clip file for
 * skill, collision and reaction motions, so the paths queued match the paths later loaded.
 */
using UnityEngine;

public class UnitFactory
{
    /// <summary>
    /// Queues every asset a unit needs under the given tag and returns nothing. For players it
    /// queues the model (or the GetComPath bundle when IsComUnit is true) and the active skill
    /// motion at skill_lv. For enemies it queues the model and the reaction set's motions. For both
    /// it queues each non-null motion clip and each collision motion. This mirrors the loads that
    /// CreateUnit later performs.
    /// </summary>
    static public void RequestLoadUnit(eUnitType type, int unit_mst_id, int skill_lv, eResourceTag tag = eResourceTag.None)
    {
        ResourceManager manager = Singleton<ResourceManager>.GetInstance();
        UnitMstInfo unit_info;

        if (type == eUnitType.Player)
        {
            PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(unit_mst_id);

            if (unit.IsComUnit())
            {
                manager.ReqLoadAssetbundle(unit.GetComPath(), null, tag);
            }
            else
            {
                manager.ReqLoadAssetbundle(unit.GetModelName(), null, tag);
            }

            unit_info = unit.unit_info;
        }
        else
        {
            EnemyMstUnit unit = DataManager.unit.GetEnemyUnit(unit_mst_id);
            manager.ReqLoadAssetbundle(unit.GetModelName(), null, tag);
            unit_info = unit.unit_info;

            // Only enemies have a reaction set here, and its motions are queued through
            // RequestLoadReaction, which does not receive the tag argument.
            ReactionSetInfo reaction = DataManager.reaction.GetReactionSetInfo(unit.reaction_set_mst_id);
            RequestLoadReaction(reaction.reaction_list);
        }

        // If no MotionInfo is found, only the model (plus any enemy reactions) has been queued,
        // and the clip, skill and collision requests are skipped.
        MotionInfo motion = DataManager.unit.GetMotionInfo(unit_info.motion_mst_id);
        if (motion != null)
        {
            // A bone_name of "A" and a clip file of "b" produce "Motion/A_b". Null clip fields are
            // skipped one by one.
            string prefix = "Motion/" + motion.bone_name + "_";

            if (motion.wait_normal != null) manager.ReqLoadAssetbundle(prefix + motion.wait_normal, null, tag);
            if (motion.wait_pinch != null) manager.ReqLoadAssetbundle(prefix + motion.wait_pinch, null, tag);
            if (motion.move != null) manager.ReqLoadAssetbundle(prefix + motion.move, null, tag);
            if (motion.hold != null) manager.ReqLoadAssetbundle(prefix + motion.hold, null, tag);
            if (motion.rise != null) manager.ReqLoadAssetbundle(prefix + motion.rise, null, tag);
            if (motion.ready != null) manager.ReqLoadAssetbundle(prefix + motion.ready, null, tag);
            if (motion.atk_normal != null) manager.ReqLoadAssetbundle(prefix + motion.atk_normal, null, tag);
            if (motion.damage != null) manager.ReqLoadAssetbundle(prefix + motion.damage, null, tag);
            if (motion.stun != null) manager.ReqLoadAssetbundle(prefix + motion.stun, null, tag);
            if (motion.dead != null) manager.ReqLoadAssetbundle(prefix + motion.dead, null, tag);
            if (motion.win != null) manager.ReqLoadAssetbundle(prefix + motion.win, null, tag);
            if (motion.lose != null) manager.ReqLoadAssetbundle(prefix + motion.lose, null, tag);

            if (type == eUnitType.Player)
            {
                // The skill is chosen by set id and skill level. Its mot_name is used under
                // "Motion/" without the bone prefix, matching the AttackSpecial clip that
                // CreateUnit adds.
                ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID(unit_info.activeskill_set_id,skill_lv);
                if (skill != null && skill.mot_name != null)
                {
                    manager.ReqLoadAssetbundle("Motion/" + skill.mot_name, null, tag);
                }
            }

            // collision_list is read without a null check, so it must be non-null whenever a
            // motion exists. Entries with a null motion are skipped.
            UnitCollisionMst[] collisionList = unit_info.collision_list;
            for (int i = 0; i < collisionList.Length; i++)
            {
                if (collisionList[i].motion == null) continue;

                manager.ReqLoadAssetbundle("Motion/" + collisionList[i].motion, null, tag);
            }
        }
    }

    /// <summary>
    /// Queues reaction motions without a tag. A SKILL_MOT action names its clip file directly in
    /// param_s1. A SKILLID action is resolved through the skill master by param_i1, and that
    /// skill's mot_name is used. Other action types are ignored. These paths match the ones
    /// SetReactionAnimation loads.
    /// </summary>
    static public void RequestLoadReaction(ReactionInfo[] reaction_list)
    {
        ResourceManager manager = Singleton<ResourceManager>.GetInstance();

        foreach (ReactionInfo each in reaction_list)
        {
            if (each.action.type == (int)eCHECK_TYPE.SKILL_MOT)
            {
                manager.ReqLoadAssetbundle("Motion/" + each.action.param_s1);
            }
            else if (each.action.type == (int)eCHECK_TYPE.SKILLID)
            {
                ActiveSkillInfo skill = DataManager.skill.GetActiveSkillByMstID(each.action.param_i1);
                if (skill != null && skill.mot_name != null)
                {
                    manager.ReqLoadAssetbundle("Motion/" + skill.mot_name);
                }
            }
        }
    }

    /// <summary>
    /// Loads the model, instantiates it and scales it, then builds its full clip set only when
    /// isParty holds, and returns the instance's transform.
    /// </summary>
    static public Transform CreateUnit(eUnitType type, int unit_mst_id, int skill_lv)
    {
        ResourceManager manager = Singleton<ResourceManager>.GetInstance();

        UnitMstInfo unit_info;
        ResourceData unit_data;

        // パーティ
        bool isParty = true;

        // Enemies keep isParty true and so receive the full animation setup. Among players, only
        // the NORMAL type does.
        if (type == eUnitType.Player)
        {
            PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(unit_mst_id);
            if (unit.IsComUnit())
            {
                // Bundles for units where IsComUnit is true are loaded with GetComName as the
                // asset name. Other models pass null.
                unit_data = manager.LoadAssetbundle(unit.GetComPath(), unit.GetComName());
            }
            else
            {
                unit_data = manager.LoadAssetbundle(unit.GetModelName(), null);
            }

            unit_info = unit.unit_info;

            // COMなどもいるので対象外（パーティーのGUIで使用するプレイヤーのみに限定する）
            isParty = unit.type == (int)ePlayerType.NORMAL;
        }
        else
        {
            EnemyMstUnit unit = DataManager.unit.GetEnemyUnit(unit_mst_id);
            unit_data = manager.LoadAssetbundle(unit.GetModelName(), null);

            unit_info = unit.unit_info;
        }

        GameObject unit_obj = GameObject.Instantiate(unit_data.m_data) as GameObject;
        Transform unit_tm = unit_obj.transform;
        // Scale is uniform: a scale of 1.5 gives localScale (1.5, 1.5, 1.5).
        unit_tm.localScale = new Vector3(unit_info.scale, unit_info.scale, unit_info.scale);

        // パーティモデルのみアニメセットアップを行う
        if (isParty)
        {
            // Here motion is used without a null check, so the unit's motion_mst_id must resolve
            // and the prefab must carry an Animation component.
            Animation anim = unit_obj.GetComponent<Animation>();

            MotionInfo motion = DataManager.unit.GetMotionInfo(unit_info.motion_mst_id);
            string prefix = "Motion/" + motion.bone_name + "_";

            // Each clip is registered under its eUnitMotion name, for example "WaitNormal", which
            // is the name callers pass to Play. Waits, Move, Hold, Ready and Stun loop. Rise,
            // attacks, Damage, Dead, Win and Lose play once.
            AddAnimation(anim, prefix, motion.wait_normal, eUnitMotion.WaitNormal.ToString(), true);
            AddAnimation(anim, prefix, motion.wait_pinch, eUnitMotion.WaitPinch.ToString(), true);
            AddAnimation(anim, prefix, motion.move, eUnitMotion.Move.ToString(), true);
            AddAnimation(anim, prefix, motion.hold, eUnitMotion.Hold.ToString(), true);
            AddAnimation(anim, prefix, motion.rise, eUnitMotion.Rise.ToString(), false);
            AddAnimation(anim, prefix, motion.ready, eUnitMotion.Ready.ToString(), true);
            AddAnimation(anim, prefix, motion.atk_normal, eUnitMotion.AttackNormal.ToString(), false);
            AddAnimation(anim, prefix, motion.damage, eUnitMotion.Damage.ToString(), false);
            AddAnimation(anim, prefix, motion.stun, eUnitMotion.Stun.ToString(), true);
            AddAnimation(anim, prefix, motion.dead, eUnitMotion.Dead.ToString(), false);
            AddAnimation(anim, prefix, motion.win, eUnitMotion.Win.ToString(), false);
            AddAnimation(anim, prefix, motion.lose, eUnitMotion.Lose.ToString(), false);

            if (type == eUnitType.Player)
            {
                ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID(unit_info.activeskill_set_id,skill_lv);
                if (skill != null && skill.mot_name != null)
                {
                    // The skill motion is registered under the name AttackSpecial.
                    AddAnimation(anim, "Motion/", skill.mot_name, eUnitMotion.AttackSpecial.ToString(), false);
                }
            }

            UnitCollisionMst[] collisionList = unit_info.collision_list;
            for (int i = 0; i < collisionList.Length; i++)
            {
                if (collisionList[i].motion == null || collisionList[i].motion == null) continue;

                // Collision clips are named "DMG_" plus the motion file, so a motion "a" becomes
                // the clip "DMG_a".
                AddAnimation(anim, "Motion/", collisionList[i].motion, "DMG_" + collisionList[i].motion, false);
            }

            // AlwaysAnimate keeps the animation running even when the renderer is culled. The unit
            // starts in the WaitNormal clip.
            anim.cullingType = AnimationCullingType.AlwaysAnimate;
            anim.Play(eUnitMotion.WaitNormal.ToString());
        }
        return unit_tm;
    }

    /// <summary>
    /// Wraps the single motion in a one-element array for the list overload.
    /// </summary>
    static public Transform CreatePickUnit(eUnitType type, int unit_mst_id, eUnitMotion motType, int layer = -1)
    {
        return CreatePickUnit(type, unit_mst_id, new eUnitMotion[] {motType}, layer);
    }

    /// <summary>
    /// Builds a model like CreateUnit but adds only the clips in motList, with no party filter and
    /// no skill or collision clips. It then optionally sets the layer and plays the first listed
    /// motion.
    /// </summary>
    static public Transform CreatePickUnit(eUnitType type, int unit_mst_id, eUnitMotion[] motList, int layer = -1)
    {
        ResourceManager manager = Singleton<ResourceManager>.GetInstance();

        UnitMstInfo unit_info;
        ResourceData unit_data;

        if (type == eUnitType.Player)
        {
            PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(unit_mst_id);
            if (unit.IsComUnit())
            {
                unit_data = manager.LoadAssetbundle(unit.GetComPath(), unit.GetComName());
            }
            else
            {
                unit_data = manager.LoadAssetbundle(unit.GetModelName(), null);
            }

            unit_info = unit.unit_info;
        }
        else
        {
            EnemyMstUnit unit = DataManager.unit.GetEnemyUnit(unit_mst_id);
            unit_data = manager.LoadAssetbundle(unit.GetModelName(), null);
            unit_info = unit.unit_info;
        }

        GameObject unit_obj = GameObject.Instantiate(unit_data.m_data) as GameObject;
        Transform unit_tm = unit_obj.transform;
        unit_tm.localScale = new Vector3(unit_info.scale,unit_info.scale,unit_info.scale);

    	// A negative layer, which is the default of -1, leaves the instance's layers as they came
    	// from the prefab.
    	if(layer >= 0)
    	{
    	    WidgetUtil.Set.Layer(unit_tm,layer);
    	}

        Animation anim = unit_obj.GetComponent<Animation>();
        MotionInfo motion = DataManager.unit.GetMotionInfo(unit_info.motion_mst_id);
        string prefix = "Motion/" + motion.bone_name + "_";

        foreach(eUnitMotion each in motList)
        {
            switch(each)
            {
                // default shares the WaitNormal branch. A value with no case, such as
                // AttackSpecial, therefore adds the wait_normal clip under the name
                // "AttackSpecial". A motion listed twice is added twice under the same name.
                default:
                case eUnitMotion.WaitNormal:     AddAnimation(anim, prefix, motion.wait_normal, each.ToString(), true);    break;
                case eUnitMotion.WaitPinch:      AddAnimation(anim, prefix, motion.wait_pinch, each.ToString(), true);    break;
                case eUnitMotion.Move:           AddAnimation(anim, prefix, motion.move, each.ToString(), true);           break;
                case eUnitMotion.Hold:           AddAnimation(anim, prefix, motion.hold, each.ToString(), true);           break;
                case eUnitMotion.Rise:           AddAnimation(anim, prefix, motion.rise, each.ToString(), false);          break;
                case eUnitMotion.Ready:          AddAnimation(anim, prefix, motion.ready, each.ToString(), true);          break;
                case eUnitMotion.AttackNormal:   AddAnimation(anim, prefix, motion.atk_normal, each.ToString(), false);    break;
                case eUnitMotion.Damage:         AddAnimation(anim, prefix, motion.damage, each.ToString(), false);        break;
                case eUnitMotion.Stun:           AddAnimation(anim, prefix, motion.stun, each.ToString(), true);           break;
                case eUnitMotion.Dead:           AddAnimation(anim, prefix, motion.dead, each.ToString(), false);          break;
                case eUnitMotion.Win:            AddAnimation(anim, prefix, motion.win, each.ToString(), false);           break;
                case eUnitMotion.Lose:           AddAnimation(anim, prefix, motion.lose, each.ToString(), false);          break;
            }
        }

        // motList must be non-empty, because indexing [0] on an empty array throws.
        anim.Play(motList[0].ToString());
        return unit_tm;
    }

    /// <summary>
    /// Adds reaction clips to an existing Animation and registers each clip under its own file
    /// name. A name that anim already holds is skipped, so repeated calls do not add it again. The
    /// SKILL_MOT and SKILLID handling matches RequestLoadReaction.
    /// </summary>
    static public void SetReactionAnimation(Animation anim, ReactionInfo[] reaction_list)
    {
        foreach (ReactionInfo each in reaction_list)
        {
            if (each.action.type == (int)eCHECK_TYPE.SKILL_MOT)
            {
                if (anim[each.action.param_s1] == null)
                {
                    AddAnimation(anim, "Motion/", each.action.param_s1, each.action.param_s1, false);
                }
            }
            else if (each.action.type == (int)eCHECK_TYPE.SKILLID)
            {
                ActiveSkillInfo skill = DataManager.skill.GetActiveSkillByMstID(each.action.param_i1);
                if (skill != null && skill.mot_name != null && anim[skill.mot_name] == null)
                {
                    AddAnimation(anim, "Motion/", skill.mot_name, skill.mot_name, false);
                }
            }
        }
    }

    /// <summary>
    /// Loads header + file as an AnimationClip, sets its wrap mode and adds it under name. A null
    /// file does nothing. A null clip logs the full path and the name, then returns without adding
    /// anything.
    /// </summary>
    static public void AddAnimation(Animation anim, string header, string file, string name, bool isLoop)
    {
        if(file != null)
        {
            ResourceData res_data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(header + file);
            AnimationClip clip = (AnimationClip)res_data.m_data;

            // クリップが取得できなかった場合はエラーログを吐く
            if (clip == null)
            {
                string str = "[UnitFactory::AddAnimation] AnimationClip is NULL!!\n";
                str += "file : " + (header + file) + "\n";
                str += "name : " + name + "\n";
                Debug.LogError(str);
                return;
            }

            // isLoop true gives WrapMode.Loop, and false gives WrapMode.Once. The mode is set on
            // the loaded clip before it is added.
            clip.wrapMode = isLoop ? WrapMode.Loop : WrapMode.Once;
            anim.AddClip(clip,name);
        }
    }

    /// <summary>
    /// Refreshes the party asset set in three steps: retag, re-request, delete. Existing Party
    /// entries are renamed to PartyOld. Each unit in the last-used deck is requested again under
    /// Party. The PartyOld tag is then passed to DeleteCache.
    /// </summary>
    public static void RequestParty()
    {
        ResourceManager manager = Singleton<ResourceManager>.GetInstance();
        manager.ChangeTag(eResourceTag.Party,eResourceTag.PartyOld);

        DeckDataInfo deck_data = DataManager.user.GetDeckData(DataManager.user.last_deck_data_id);
        foreach(DeckUnitInfo each in deck_data.deck_unit_list)
        {
            // A deck entry whose data id resolves to no unit is skipped.
            UnitDataInfo player = DataManager.user.GetUnitDataByDataId(each.unit_player_data_id);
            if(player != null)
            {
                RequestLoadUnit(eUnitType.Player,player.unit_player_mst_id, player.skill_level, eResourceTag.Party);

                PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(player.unit_player_mst_id);
                // Besides the model and motions, each member's icon and deck images are queued
                // under Party.
                manager.ReqLoadAssetbundle(unit.GetImageIconName(),null,eResourceTag.Party);
                manager.ReqLoadAssetbundle(unit.GetImageDeckName(),null,eResourceTag.Party);
            }
        }

        manager.DeleteCache(eResourceTag.PartyOld);
    }

    /// <summary>
    /// バトルで使用するエフェクトのアセットバンドルを取得する
    /// </summary>
    public static void RequestBattleFxAsset()
    {
        ResourceManager manager = Singleton<ResourceManager>.GetInstance();

        // Unlike the other request methods, this passes no tag and returns nothing. The only
        // bundle named is "Effect".
        manager.CheckDownloadAssetBundle("Effect");
    }
}
