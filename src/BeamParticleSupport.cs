/*
 * Runs a beam effect's timed lifetime each time its object is enabled. After distanceTime it fires
 * beamCollision and stops the 2D rigidbody; after a further disableTime it deactivates the object
 * and fires disableAction. Renderer sorting is applied from the public fields on enable, and
 * OnDisable moves the object back to its parent's origin for its next use.
 */
using System;
using UnityEngine;
using System.Collections;

public class BeamParticleSupport : MonoBehaviour 
{
	bool init = false;
	ParticleSystem _particle;
	TrailRenderer _trail;
	public float disableTime = 1.0f;
	public float distanceTime = 0.0f;
	public gameSortingLayers sortingLayer;
	public int sortingOrder = 0;
	public Action beamCollision;
	public Action disableAction;
	
	private void OnEnable() 
	{
		if(false == init)
		{
			this._trail = GetComponent<TrailRenderer>();
			if(null != this._trail)
			{
				this._trail.sortingLayerName = this.sortingLayer.ToString();
				this._trail.sortingOrder = this.sortingOrder;
			}
			
			this._particle = GetComponent<ParticleSystem>();
			if(null != this._particle)
			{
				this._particle.renderer.sortingLayerName = this.sortingLayer.ToString();
				this._particle.renderer.sortingOrder = this.sortingOrder;
			}
		
		}
		
		StartCoroutine("distanceProc");
	}

	private void OnDisable() 
	{
		transform.localPosition = Vector3.zero;
	}

	IEnumerator distanceProc()
	{		
		yield return new WaitForSeconds(distanceTime);
		
		if(null != beamCollision)
			beamCollision();
		
		rigidbody2D.velocity = Vector2.zero;
		StartCoroutine("setDelayActive", disableTime);
	}

	IEnumerator setDelayActive(float time)
	{
		yield return new WaitForSeconds(time);
		
		// The object is deactivated before disableAction runs, so the callback sees it inactive
		// and with its local position already reset by OnDisable.
		gameObject.SetActive(false);
		if(null != disableAction)
			disableAction();
	}
}
