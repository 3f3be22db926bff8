/*
 * Watches a shot bubble until it settles. If its model is deactivated first, the bubble is moved
 * onto the nearest grid slot, reactivated, and its snap completed, and then this component is
 * removed. Once the bubble settles normally, both subscriptions are dropped.
 */
using UnityEngine;

sealed public class BreakOnDeactivate : MonoBehaviour
{
	public void Start()
	{
		Bubble tempModel = GetComponent<BubbleModelBehaviour>().Model;
		tempModel.OnActivationChanged += OnActivationChanged;

		GlobalState.EventService.AddEventHandler<BubbleSettledEvent>(OnSettled);
	}

	private void OnSettled(BubbleSettledEvent gameEvent)
	{
		if (gameEvent.shooter == gameObject)
		{
			GetComponent<BubbleModelBehaviour>().Model.OnActivationChanged -= OnActivationChanged;
			GlobalState.EventService.RemoveEventHandler<BubbleSettledEvent>(OnSettled);
		}
	}
	
	private void OnActivationChanged(Bubble model, bool active)
	{
		if (!active)
		{
			model.OnActivationChanged -= OnActivationChanged;
			MoveToValidLocation();
			model.Active = true;
			GetComponent<BubbleSnap>().CompleteSnap();
			Destroy(this);
		}
	}

	private void MoveToValidLocation()
	{
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		Vector3 velocity = rb.velocity;
		Vector3 pos = transform.position;

		pos -= velocity * Time.deltaTime; // Move once for colliding to clear a wall

		GameConfig config = Util.SingletonBehaviour<GlobalState>.Instance.Config;

		float rowHeight = Util.MathUtil.GetRowHeight();
		
		// Row 0 is centered half a row below the camera's top edge, and rows count downward from
		// there.
		float maxHeight = Level.MainCamera.orthographicSize - 0.5f* rowHeight;
		// Example: 10 per row and size 1 give xOffset -4.5. Odd rows shift by 0.5, so x 0.2 on row
		// 1 rounds to column 4 and lands at 0.0.
		float xOffset = -(config.bubbles.numPerRow - 1) * config.bubbles.size / 2.0f;
		int modRow = Mathf.RoundToInt((maxHeight - pos.y)/ rowHeight);
		float rowOffset = (modRow & 1) * config.bubbles.size / 2.0f;
		int modCol = Mathf.RoundToInt((pos.x - xOffset - rowOffset) / config.bubbles.size);
		
		transform.position = new Vector3(xOffset + modCol * config.bubbles.size + rowOffset, maxHeight - modRow * rowHeight);
	}
}
