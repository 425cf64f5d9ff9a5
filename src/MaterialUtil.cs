using UnityEngine;

public class MaterialUtil : MonoBehaviour {



	public Color color;

	private Material myMaterial;

	// Use this for initialization
	void Start () {
		// Renderer.material gives this renderer its own instance, so other users of the material
		// keep their colour.
		myMaterial = GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
		myMaterial.color =  this.color;
	}
}
