/*
 * Shows a dust-cloud object when the character enters the scene or catches an item, and hides it
 * at start, on transfer and on exit. Start and CatchItem then hand on to the base controller.
 */
using UnityEngine;

namespace PowerUps {
	public class PigpenCharacterController : PowerUpCharacterController 
	{
		[SerializeField]
		private GameObject dustCloud;

		public override void Start () 
		{
			// Hidden before base Start runs, so the cloud never shows before the first scene step.
			dustCloud.SetActive(false);

			base.Start();
		}

		public void EnterScene()
		{
			dustCloud.SetActive(true);
		}

		public void Transfer()
		{
			dustCloud.SetActive(false);
		}

		public override void CatchItem()
		{
			dustCloud.SetActive(true);

			base.CatchItem();
		}

		public void ExitScene()
		{
			dustCloud.SetActive(false);
		}
	}
}
