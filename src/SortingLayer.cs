/*
 * Copies the chosen sorting layer name and order onto this object's SkinnedMeshRenderer at start,
 * looking the renderer up once in Awake; objects without one are left unchanged.
 */
using UnityEngine;

public class SortingLayer : MonoBehaviour {

	private SkinnedMeshRenderer _renderer;
	public gameSortingLayers sortingLayerName;
	public int sortingOrder;
	
	private bool init = false;
	
	void Awake ()
	{
		if(!init){
			init = true;
			_renderer = this.gameObject.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		}
	}
	
	// Use this for initialization
	void Start () {
		if(_renderer != null){
			// The enum value's name becomes the layer name, so each member of gameSortingLayers
			// has to match a sorting layer name in the project.
			_renderer.sortingLayerName = sortingLayerName.ToString();
			_renderer.sortingOrder = sortingOrder;
		}
	}
}
