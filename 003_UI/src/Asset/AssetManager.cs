/*
 * Loads content by routing each path to a source that contains it, the built-in resources source
 * or the mobile bundle source, with resources preferred when both hold it. Synchronous loads
 * return the asset directly; async loads return a request that completes inside the shared
 * operation handler, whose progress and completion events are re-raised here. Start and end events
 * bracket each load, and a null result only logs a warning. Bundle calls skip routing and go
 * straight to the bundle source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Asset.Operation;
using Asset.Source;
using Service;

namespace Asset
{
	/// Manages loading and unloading asset bundles and assets themselves from the game.
	public sealed class AssetManager : AssetService, SharedService
	{
		// The editor only asset mode.
		public enum EditorAssetMode
		{
			Database,
			Manifest
		} // EditorAssetMode

		/// <summary>
		/// Raised with the requested path before and after a load; for async loads the end event
		/// fires when the source finishes, not when the request is returned.
		/// </summary>
		public event Action<string>	OnLoadStart;
		public event Action<string>	OnLoadEnd;
		public event Action<float>	OnProgress;
		public event Action			OnComplete;

		public const string EDITOR_ASSET_MODE = "EditorAssetMode";

		public float Progress
		{
			get { return handler.Progress; }
		} // Progress

		public bool IsLoading
		{
			get { return handler.IsLoading; }
		} // IsLoading

		/// <summary>
		/// Holds the bundle source first and the resources source last; GetSourceForAsset relies on
		/// that order.
		/// </summary>
		private readonly List<AssetSource>		sources = new List<AssetSource>();
		/// <summary>
		/// Passed to both sources at construction; Progress, IsLoading and the forwarded events all
		/// read from this one handler.
		/// </summary>
		private readonly AssetOperationHandler	handler = new AssetOperationHandler();
		private AssetBundleSource				assetBundleSource;

		public AssetManager()
		{
			CreateSources();

			handler.OnProgress += (progress) =>
			{
				if( OnProgress != null )
				{
					OnProgress( progress );
				}
			};

			handler.OnComplete += () =>
			{
				if( OnComplete != null )
				{
					OnComplete();
				}
			};
		} // AssetManager

		/// Unloads any unused assets and frees the memory held by them.
		public void UnloadUnusedAssets()
		{
			foreach( AssetSource source in sources )
			{
				source.UnloadUnsed();
			}
		} // UnloadUnsedAssets

		// Verifies if the passed in path is a valid Resources path to an asset.
		public bool IsValidPath( string path )
		{
			try
			{
				// GetSourceForAsset throws when no source holds the path, so the exception becomes
				// false.
				return GetSourceForAsset( path ) != null;
			}
			catch( Exception )
			{
				return false;
			}
		} // IsValidPath

		// Loads an asset from the specified path.
		public T LoadAsset<T>( string assetPath ) where T : UnityEngine.Object
		{
			InvokeLoadStartEvent( assetPath );

			// Throws when no source contains the path; a found path whose asset loads as null is
			// returned as null with a warning.
			T asset = GetSourceForAsset( assetPath ).LoadImmediate<T>( assetPath );
			VerifyAsset( assetPath, asset );

			InvokeLoadEndEvent( assetPath );

			return asset;
		} // LoadAsset

		/// Loads an asset asynchronously.
		/// You may provide a callback if you choose to, otherwise you can keep a reference to anAsyncAssetRequest.
		/// Using this reference you can query to see if the operation has completed later on and retrieve the loaded 
		/// asset. This gives you the added benefit of not having to waste memory saving references but rathe doing
		/// so at a time when the requested asset is available.
		public AsyncAssetRequest LoadAssetAsync<T>( string assetName ) where T : UnityEngine.Object
		{
			return LoadAssetAsync<T>( assetName, null );
		} // LoadAssetAsync

		/// Loads an asset asynchronously.
		/// You may provide a callback if you choose to, otherwise you can keep a reference to anAsyncAssetRequest.
		/// Using this reference you can query to see if the operation has completed later on and retrieve the loaded 
		/// asset. This gives you the added benefit of not having to waste memory saving references but rathe doing
		/// so at a time when the requested asset is available.
		public AsyncAssetRequest LoadAssetAsync<T>( string assetPath, Action<T> callback )
			where T : UnityEngine.Object
		{
			InvokeLoadStartEvent( assetPath );

			return
				GetSourceForAsset( assetPath ).LoadAsync<T>( assetPath, ( asset ) =>
				{
					// Runs when the source finishes: the end event fires before verification and
					// before the caller's callback, which may be null.
					InvokeLoadEndEvent( assetPath );
					VerifyAsset( assetPath, asset );

					if( callback != null ) callback( asset );
				} );
		} // LoadAssetAsync

		public bool AssetBundleExistForImage( string assetPath )
		{
			AssetSource source = null;

			try
			{
				source = GetSourceForAsset( assetPath );
			}
			catch( Exception )
			{
				return false;
			}

			// False when no source holds the path or the chosen source reports no bundle for it.
			return source != null && source.CheckIfBundleExistsForImage( assetPath );
		}

		#region Services
		// Gets an asset bundle
		public AssetBundle GetBundle( string name )
		{
			// These bundle calls always use the mobile bundle source created in CreateSources.
			return assetBundleSource.GetBundle( name );
		} // GetBundle

		// Loads a bundle with all its assets into memory
		public void LoadBundle( string name )
		{
			assetBundleSource.LoadBundle( name );
		} // LoadBundle

		// Loads a bundle with all its assets into memory
		public void LoadBundleAsync( string name )
		{
			assetBundleSource.LoadBundleAsync( name );
		} // LoadBundle

		// Unloads a bundle
		public void UnloadBundle( string name )
		{
			assetBundleSource.UnloadBundle( name );
		} // UnloadBundle
		#endregion

		// Helper methods that invokes the load event
		private void InvokeLoadStartEvent( string asset )
		{
			if( OnLoadStart != null )
			{
				OnLoadStart( asset );
			}
		} // InvokeLoadStartEvent

		// Helper methods that invokes the load event
		private void InvokeLoadEndEvent( string asset )
		{
			if( OnLoadEnd != null )
			{
				OnLoadEnd( asset );
			}
		} // InvokeLoadEndEvent

		// Creates the asset sources
		private void CreateSources()
		{
			assetBundleSource = new MobileAssetSource( handler );

			sources.Add( assetBundleSource );
			sources.Add( new ResourcesAssetSource( handler ) );
		} // CreateSources

		// Finds the asset source in which an asset exists, checking the last source first
		private AssetSource GetSourceForAsset( string assetPath )
		{
			// The last source, resources, is tried first: a path held by both sources resolves to
			// resources, while one held only by the bundle source falls through to the loop.
			if( sources[sources.Count - 1].Contains( assetPath ) )
			{
				return sources[sources.Count - 1];
			}

			foreach( AssetSource source in sources )
			{
				if( source.Contains( assetPath ) )
				{
					return source;
				}
			}

			// IsValidPath and AssetBundleExistForImage catch this and return false.
			throw new Exception( string.Format( "Unable to find source for asset at path: {0}", assetPath ) );
		} // GetSourceForAsset

		private void VerifyAsset( string assetPath, UnityEngine.Object asset )
		{
			if( asset == null )
			{
				// Only a warning is logged; the null asset is still returned or passed on.
				GlobalState.GetLogger( GetType() ).Warn( string.Format( "{0} is null or missing!", assetPath ) );
			}
		} // VerifyAsset
	} // AssetManager
} // Asset
