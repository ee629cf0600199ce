using UnityEngine;

/// <summary>
/// Runs Start in the editor too, so the sorting applies outside Play mode.
/// </summary>
[ExecuteInEditMode]
public class SetLayerTextMesh : MonoBehaviour {
	public string layer;
	public int order;
	// Use this for initialization
	void Start () {
		// Needs a MeshRenderer on this object.
		GetComponent<MeshRenderer>().sortingLayerName = layer;
		GetComponent<MeshRenderer> ().sortingOrder = order;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
