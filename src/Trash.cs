/*
 * Registers with TrashManager on Start. FadeTrash lowers the _Tint alpha on all child materials by
 * 0.1 each frame for three seconds, skipping materials without that property, then destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Trash : MonoBehaviour 
{
	// Use this for initialization
	private void Start () 
	{
		TrashManager.instance.AddTrash (this);
	}
	
	public IEnumerator FadeTrash()
	{
		float fadeTimer = Time.time;
		Renderer[] renderers = GetComponentsInChildren<Renderer> ();
		while( fadeTimer + 3 > Time.time )
		{
			for (int i = 0; i < renderers.Length; ++i)
			{
				foreach (Material mat in renderers[i].materials)
				{
					if (mat.HasProperty ("_Tint"))
					{
						Color tempColor = mat.GetColor ("_Tint");
						// Starting from alpha 1, the tint reaches zero after about ten frames.
						if (tempColor.a > 0)
						{
							mat.SetColor ("_Tint", new Color (tempColor.r, tempColor.g, tempColor.b, tempColor.a - 0.1f));
						} 
					}
				}
			}
			yield return null;
		}
		Destroy (gameObject);
	}
}
