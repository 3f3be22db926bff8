using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Responsible for showing the Asynchronous loading fillbar indicator.
/// </summary>
public class AsyncLoadingFill : MonoBehaviour
{
	[SerializeField]
	private Image fillBar;

    /// <summary>
    /// Will setup the fillbar to have the fillamount progress according 
    /// to the AsyncOperation. The given callback will be executed at the end of the process.
    /// </summary>
    /// <param name="op">The asynchronous operation reference</param>
    /// <param name="cb">The callback to be executed at the end of the operation</param>
    public void StartFill(AsyncOperation op, Action<GameObject> cb)
	{		
		// The coroutine belongs to this MonoBehaviour, so disabling or destroying the object stops
		// the fill and the callback never runs.
		this.StartCoroutine(ProgressFill(op, cb));
	}

    private IEnumerator ProgressFill(AsyncOperation op, Action<GameObject> cb)
	{
		while (!op.isDone)
		{
			// Polls about 33 times a second. The bar is updated after each wait, so the first
			// frame still shows the previous fill.
			yield return new WaitForSeconds(0.03f);
            this.fillBar.fillAmount = op.progress;
        }

        // Runs once the operation reports done. The bar is not set to 1 here, so it may stay at
        // the last polled progress.
        cb(this.gameObject);
    }
}
