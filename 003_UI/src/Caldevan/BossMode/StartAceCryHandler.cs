/*
 * Calling StartAceCry sets the "BossEscaped" bool on the assigned Animator to true; nothing here
 * sets it back.
 */
using UnityEngine;

namespace Caldevan.BossMode {
	public sealed class StartAceCryHandler : MonoBehaviour {

		[SerializeField]
		Animator caldevan;
		
		//--------------------------------------------------------------------------------------------------------------

		public void StartAceCry() {
			caldevan.SetBool("BossEscaped", true);
		}
	}
}
