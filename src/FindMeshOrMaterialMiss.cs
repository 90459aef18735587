using UnityEngine;

/// <summary>
/// Runs in edit mode, but every callback below is empty.
/// </summary>
[ExecuteInEditMode]
public class FindMeshOrMaterialMiss : MonoBehaviour {	

	public GameObject targetObject = null;

	void Awake(){
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

}
