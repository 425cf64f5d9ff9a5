/*
 * Checks that the orb slot array and the given result orb info have the same length, and can build
 * an orb model from Resources under a parent transform on the OverFront3D layer.
 */
using UnityEngine;

public class GachaGetInfo : MonoBehaviour {
    public Transform[] m_OrbRoot;


	// Use this for initialization
	public void initialize (ResultOrbInfo[] orbInfo) {
        DebugUtils.Assert(m_OrbRoot.Length == orbInfo.Length, "orb array mismach!");
	}

    void setBallModel(Transform parent, eOrbType type)
    {
        // The prefab path is the fixed prefix plus the name UnitSceneUtil gives for the orb type.
        GameObject go = Instantiate(Resources.Load("Event/Models/gtya_Tama" + UnitSceneUtil.getOrbModelName(type))) as GameObject;
        Transform tf = go.transform;
        tf.parent = parent;
        tf.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        tf.localPosition = new Vector3(0, 0, 0);
		UnitSceneUtil.SetLayerRecursively(go.transform, LayerMask.NameToLayer("OverFront3D"));
	}
}
