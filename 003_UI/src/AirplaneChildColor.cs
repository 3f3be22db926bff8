using UnityEngine;

public class AirplaneChildColor : MonoBehaviour
{
	// public variables
	// ________________
	public BubbleColor color; // the SEEKER color of the plane
	public SpriteRenderer seeker, // seeker layer
						  bubble; // bubble layer
	public GameObject burst; // the bubble burst effect
	[HideInInspector]
	public Animator animator;
	public GameObject[] particleIdle;


	// Use this for initialization
	void Start ()
	{
		// This is looked up in Start, so it is null before Start has run.
		animator = GetComponentInChildren<Animator> ();
	}

	public void BurstFX()
	{
		burst.SetActive (true);
		foreach (GameObject gObj in particleIdle)
			gObj.SetActive (false);
	}

	public void KillSeeker()
	{
		// Hides only the seeker layer; the bubble layer stays visible.
		seeker.enabled = false;
	}
}
