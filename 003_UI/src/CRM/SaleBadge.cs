/*
 * Displays the sale countdown held by a CRMEventMonitor and dispatches SalePressed when clicked.
 * Enabling the badge after Initialize starts a timer coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace CRM
{
	public sealed class SaleBadge : MonoBehaviour
	{

		public const string SALE_BADGE = "sale_badge";

		[SerializeField]
		private Text countdown;

		private CRMEventMonitor monitor;

		public void Initialize(CRMEventMonitor monitor)
		{
			this.monitor = monitor;
		}

		public void Click()
		{
			Placement.PlacementEvent.Dispatch(Placement.BasicPlacementType.SalePressed);
		}

		public void OnEnable()
		{
			// If the badge is enabled before Initialize, no timer starts.
			if (monitor != null)
			{
				StartCoroutine(UpdateTimer());
			}
		}

		private IEnumerator UpdateTimer()
		{
			// The text is refreshed every half second. The loop ends when the countdown reaches
			// zero or the monitor reports no active sale, and the badge then destroys itself.
			while (monitor.SaleCountdown > 0)
			{
				if (!monitor.SaleActive)
				{
					Debug.LogError("Salecountdown dead but doesn't know it");
					break;
				}

				// Get a string
				string outputString = DateTimeUtil.ReadableStringForUnixTimestamp( monitor.SaleCountdown );
				if (outputString != countdown.text) // check for changes to save ui rebuilds
				{
					countdown.text = outputString;
				}
				yield return new WaitForSeconds(0.5f);
			}
			// Destroy badge when finished
			Destroy(this.gameObject);
		}
	}
}
