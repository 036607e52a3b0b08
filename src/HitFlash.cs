/*
 * Tints every material on child renderers with flashColor for flashTime seconds, then resets the
 * tint to white.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HitFlash : MonoBehaviour 
{
	public Color flashColor;
	public float flashTime;

	public IEnumerator Flash()
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer> ()) 
		{
			foreach (Material mat in renderer.materials) {
				mat.SetColor ("_Tint", flashColor);
			}
		}
		yield return new WaitForSeconds (flashTime);
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>()) 
		{
			foreach (Material mat in renderer.materials) 
				mat.SetColor ("_Tint", Color.white);
		}	
	}
}
