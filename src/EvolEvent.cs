/*
 * On Awake, prepares an evolution event display. It moves the root hierarchy's Default and GUI
 * layers to the overlay layers and sets the rarity text from the rarity of the unit reached
 * through evol_unit_mst_id. It also assigns the event texture, then spawns the event model under
 * the first two character roots with the loaded motion clips. Each spawned model's Animation is
 * handed to the matching CharacterAnime. When this object is destroyed, for example by the skip
 * handler, UnitEvoSceneController.s_bOnEndEvent is set.
 */
using UnityEngine;

public class EvolEvent : MonoBehaviour {
	public GameObject m_Root;
    public UITexture[] m_Texture;
	public Transform[] m_CharacterRoot;
	public CharacterAnime[] m_CharacterAnim;
	public ChangeObjects m_ChangeRarityText;
	/// <summary>
	/// Holds the most recently spawned model, which setUnitMotion reads, so it is overwritten on
	/// each setUnitModel call.
	/// </summary>
	private GameObject m_Model;	//前
	private GameObject m_ModelAfter;	//後ろ
	public Transform[] m_IconRoot;
	
	void Awake() {
		SetLayerRecursively(m_Root.transform, LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("OverFront3D"));
        SetLayerRecursively(m_Root.transform, LayerMask.NameToLayer("GUI"), LayerMask.NameToLayer("OverFront2D"));

        PlayerMstUnit eventGetUnit = DataManager.unit.GetPlayerUnit(DataManager.EventGetUnitMstID);
        PlayerMstUnit MaterialUnit = DataManager.unit.GetPlayerUnit(eventGetUnit.evol_unit_mst_id);
        UnitRarity	after_rarity = (UnitRarity)MaterialUnit.rarity;

		if(m_ChangeRarityText != null)
		{
            m_ChangeRarityText.objectNumber = GachaSceneUtil.getGetEventRarityText(after_rarity);
		}
        
        
        // Only the first slot is set, so a non-null array needs at least one element.
        if (m_Texture != null) {
            m_Texture[0].mainTexture = (Texture)DataManager.EventUnitTexture.m_data;
        }
        // Indices 0 and 1 are used, so m_CharacterRoot and m_CharacterAnim each need at least two
        // entries.
        if (m_CharacterRoot != null) {
            setUnitModel(0);
			setUnitModel(1);
        }
		
	}
	
	void OnDestroy()
	{
		UnitEvoSceneController.s_bOnEndEvent = true;
	}
	
	void setUnitModel(int number) {
    	// setUnitMotion reads m_Model, so the spawn has to come before the motion setup.
    	m_Model = Instantiate(DataManager.EventUnitModel.m_data) as GameObject;
    	Transform t = m_Model.transform;
    	t.parent = m_CharacterRoot[number];
    	t.localScale = new Vector3(1000, 1000, 1000);
    	t.localPosition = new Vector3(0, 0, 0);
    	t.rotation = new Quaternion();
    	UnitSceneUtil.SetLayerRecursively(m_Model.transform, UnitSceneUtil.Layer.OverFront3D);
		
    
    	setUnitMotion(number);
	}
	
	void setUnitMotion(int number) {
    	Animation animation = m_Model.GetComponent<Animation>();
    	// Only non-null, ready entries are added, each under the name of the EventUnitMotionType
    	// at the same index, so that list must be at least as long.
    	for (int i = 0; i < DataManager.EventUnitMotion.Count; i++) {
        	ResourceData data = DataManager.EventUnitMotion[i];
        	if (data != null && data.m_is_ready == true) {
            	AnimationClip clip = (AnimationClip)data.m_data;
            	// AlwaysAnimate keeps the clips running even when the model is off screen.
            	animation.cullingType = AnimationCullingType.AlwaysAnimate;
            	animation.AddClip(clip, DataManager.EventUnitMotionType[i].ToString());
        	}
    	}
    	// The CharacterAnime at the same index then plays clips by name on this Animation.
    	m_CharacterAnim[number].charaAnime = animation;
	}
	
	/// <summary>
	/// Visits the hierarchy depth first. Only objects currently on layerNo change layer, but the
	/// children of every object are still visited.
	/// </summary>
	void SetLayerRecursively(Transform target, int layerNo, int newLayerNo) {
    	if (target.gameObject.layer == layerNo) {
        	target.gameObject.layer = newLayerNo;
    	}
    	foreach (Transform child in target) {
        	SetLayerRecursively(child, layerNo, newLayerNo);
    	}
	}
    
    /// <summary>
    /// Destroying this object runs OnDestroy, which raises the end-of-event flag.
    /// </summary>
    private void OnClickSkip() {
		if (DLEF.Verbose)
		{
			Debug.Log("うおおおスキップ");
		}
        GameObject.Destroy(gameObject);
    }
}
