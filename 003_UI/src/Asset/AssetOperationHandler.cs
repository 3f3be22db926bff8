/*
 * Runs queued asset operations to completion: the first one added starts a per-frame coroutine
 * that updates every operation, completes and removes finished ones and queues their follow-ups.
 * Progress is the finished share of the batch, and OnComplete fires once the queue empties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Asset.Operation;
using UnityEngine;
using Util;
using Logger = gs.log.Logger;

namespace Asset
{
	/// Handler and manager for asset operations.
	public sealed class AssetOperationHandler : IAssetOperationContainer
	{
		public event Action<float>	OnProgress;
		public event Action			OnComplete;

		public float Progress { get; private set; }

		public bool IsLoading
		{
			get { return operations.Count > 0; }
		} // IsLoading

		private int operationCounter;

		private readonly List<AssetOperation> operations = new List<AssetOperation>();

		public void Add( AssetOperation operation )
		{
			// Duplicates are ignored; an operation whose prerequisites are not done starts later,
			// from its own Update.
			if( !operations.Contains( operation ) )
			{
				operations.Add( operation );
				operation.Start();

				operationCounter++;
				
				if( operations.Count == 1 )
				{
					GlobalState.Instance.RunCoroutine( CompleteOperations() );
				}
			}
		} // Add

		private IEnumerator CompleteOperations()
		{
			while( operations.Count > 0 )
			{
				yield return null;

				// With four operations added and one left, Progress becomes 1 - 1/4 = 0.75.
				UpdateOperations();

				// Update progress
				Progress = 1f - ( ( float ) operations.Count / ( float ) operationCounter );

				if( OnProgress != null )
				{
					OnProgress( Progress );
				}
			}

			operationCounter = 0;

			if( OnComplete != null )
			{
				OnComplete();
			}
		} // CompleteOperations
		
		private void UpdateOperations()
		{
			int i = 0;
			int operationCount = operations.Count;
			AssetOperation operation = null;

			while( i < operationCount )
			{
				operation = operations[i];

				// True from Update means still running or waiting, so the index moves on; false
				// means finished.
				if( operation.Update() )
				{
					i++;
					continue;
				}

				// Finish the operation
				operation.Complete();
				operations.RemoveAt( i );

				IEnumerable<AssetOperation> nextOperations = operation.Next;

				if( nextOperations != null )
				{
					// Follow-ups not already queued are appended and added to operationCounter,
					// and since the count is reread they are updated in this same pass.
					var newOperations = nextOperations.Where( ( newOperation ) => !operations.Contains( newOperation ) );
					int countBefore = operations.Count;
					operations.AddRange( newOperations );
					operationCounter += operations.Count - countBefore;
				}

				operationCount = operations.Count;
			}
		} // UpdateOperations
	} // AssetOperationHandler
} // Asset
