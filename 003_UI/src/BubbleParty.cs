using UnityEngine;

public class BubbleParty : MonoBehaviour {

	Rigidbody2D rb;
	// Use this for initialization
	protected void Start () {
		this.rb = this.GetComponent<Rigidbody2D> ();
	}
	
	// Update is called once per frame
	protected void Update () {
		// Switches layer on the first frame the body moves downward.
		if (this.rb.velocity.y < 0 && this.gameObject.layer != 8) {
			this.gameObject.layer = 8;
		}
	}
}
