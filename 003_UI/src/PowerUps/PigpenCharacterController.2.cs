using UnityEngine;

namespace PowerUps
{
	/// <summary>
	/// Powerup version of the Pigpen character
	/// </summary>
	public class PigpenCharacterController : PowerUpCharacterController
	{
		[SerializeField]
		private GameObject dustCloud;

		/// <summary>
		/// The cloud is shown on entering and catching, and hidden on transfer and exit.
		/// </summary>
		public override void Start()
		{
			dustCloud.SetActive(false);
			base.Start();
		}

		/// <summary>
		/// Called from animation clip
		/// </summary>
		public void EnterScene()
		{
			dustCloud.SetActive(true);
		}

		/// <summary>
		/// Called from animation clip
		/// </summary>
		public void Transfer()
		{
			dustCloud.SetActive(false);
		}

		public override void CatchItem()
		{
			dustCloud.SetActive(true);
			base.CatchItem();
		}

		/// <summary>
		/// Called from animation clip
		/// </summary>
		public void ExitScene()
		{
			dustCloud.SetActive(false);
		}
	}
}
