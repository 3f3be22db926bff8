/*
 * Makes a live slide-out block popups and input from Start until destroyed, notifying OnComplete
 * listeners just before the block is lifted.
 */
using System;
using UnityEngine;

namespace Slideout
{
	public sealed class SlideoutInstance : MonoBehaviour, Registry.Blockade
	{
		public event Action<SlideoutInstance> OnComplete;

		public Registry.BlockadeType BlockadeType { get { return Registry.BlockadeType.Popups | Registry.BlockadeType.Input; } }


		public void Start ()
		{
			GlobalState.Blockade.Add( this );
		}


		public void OnDestroy ()
		{
			if( OnComplete != null )
				OnComplete( this );

			GlobalState.Blockade.Remove( this );
		}
	}
}
