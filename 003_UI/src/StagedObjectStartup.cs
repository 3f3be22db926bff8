/*
 * Activates the objects array one entry at a time from a coroutine, started in Awake or Start
 * depending on startOnAwake. Each object is switched on and kept for gcDelay seconds. It is then
 * switched off again if it appears in toDeactivate. Between objects the routine waits
 * nextStartDelay seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public class StagedObjectStartup : MonoBehaviour
{	
	[SerializeField,Tooltip("Begin startup sequence on Awake otherwise begin on Start")]
	private bool startOnAwake;
	[SerializeField]
	private bool forceGC;
	[SerializeField]
	private float gcDelay;
	[SerializeField]
	private float nextStartDelay;
	[SerializeField]
	private GameObject[] objects;
	[SerializeField]
	private GameObject[] toDeactivate;

	private void Awake ()
	{
		if(startOnAwake)
		{
			StartCoroutine(StartupRoutine());
		}
		
	}
	
	private void Start ()
	{
		if(!startOnAwake)
		{	
			
			StartCoroutine(StartupRoutine());
		}
	}

	private IEnumerator StartupRoutine()
	{
		int i = 0;
		int count = objects.Length;
		while(i < count)
		{	
			var currentObject = objects[i];
			currentObject.SetActive(true);
			yield return new WaitForSeconds(gcDelay);
			// IndexOf returns -1 when the object is absent, so objects not listed in toDeactivate
			// stay active.
			currentObject.SetActive(Array.IndexOf(toDeactivate, currentObject) == -1);
			if(forceGC)
			{
				Clean();
			}
			yield return new WaitForSeconds(nextStartDelay);
			i++;
		}
		// The asset unload and garbage collection run once after the loop whether or not forceGC
		// is set.
		Clean();
	}

	private void Clean()
	{
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
	}
}
