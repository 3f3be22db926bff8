/*
 * Builds a GSDescriptor for the running platform from a JSON TextAsset. The factory maps the
 * platform to a subclass and creates it by reflection, passing the asset to the subclass
 * constructor. Each subclass fills store, OS, platform and app id into the shared Contents
 * dictionary through InitializePlatformValues, and some override Locale. The WebGL variant also
 * rewrites the http and dependency-injection sections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace GSConfig
{
	public static class GSDescriptorFactory
	{
		/// <summary>
		/// A platform missing from this map makes the indexer throw KeyNotFoundException.
		/// AmazonGSDescriptor is not listed, so it is only used when constructed directly.
		/// </summary>
		private static Dictionary<RuntimePlatform, Type> platformClassMap = new Dictionary<RuntimePlatform, Type>() {
			{RuntimePlatform.Android, typeof(AndroidGSDescriptor)},
			{RuntimePlatform.IPhonePlayer, typeof(iOSGSDescriptor)},
			{RuntimePlatform.WindowsPlayer, typeof(WindowsGSDescriptor)},
			{RuntimePlatform.WebGLPlayer, typeof(WebGLGSDescriptor)}
		};

		public static GSDescriptor CreateByPlatform(RuntimePlatform platform, TextAsset source)
		{
			// Activator needs a public constructor that takes a single TextAsset, which every
			// subclass declares.
			return (GSDescriptor)Activator.CreateInstance(platformClassMap[platform], source);
		}
	}

	public class WindowsGSDescriptor : GSDescriptor
	{
		public WindowsGSDescriptor(TextAsset gsDescriptorJSON) : base(gsDescriptorJSON) { }

		protected override void InitializePlatformValues()
		{
			Contents["store"] = "windows";
			Contents["osVersion"] = "windows";
			Contents["platform"] = "desktop";
			Contents["appId"] = "YOUR_DESKTOP_APP_ID";
		}
	}
	
	public class iOSGSDescriptor : GSDescriptor
	{
		public iOSGSDescriptor(TextAsset gsDescriptorJSON) : base(gsDescriptorJSON) { }

		protected override void InitializePlatformValues()
		{
			Contents["store"] = "ios";
			Contents["osVersion"] = "iPhone";
			Contents["platform"] = "ios";
			Contents["appId"] = "YOUR_MOBILE_APP_ID";
		}
	}

	public class WebGLGSDescriptor : GSDescriptor
	{
		public WebGLGSDescriptor(TextAsset gsDescriptorJSON) : base(gsDescriptorJSON) { }

		protected override string Locale {
			get {
				// On WebGL the locale comes from the game's selected language rather than from the
				// device.
				return SingletonBehaviour<GlobalState>.Instance.CurrentLanguage;
			}
		}

		protected override void InitializePlatformValues()
		{
			Contents["store"] = "web";
			Contents["osVersion"] = "webgl";
			Contents["platform"] = "web";
			Contents["appId"] = "YOUR_WEB_APP_ID";

			// This requires the JSON to contain "http" and "di" objects that deserialize to
			// dictionaries; otherwise the as casts give null and the writes below throw.
			var http = Contents["http"] as Dictionary<string,object>;
			// When staging is selected, the URL from the JSON is kept as it is.
			if (!SingletonBehaviour<GlobalState>.Instance.useGSStaging) {
				http["url"] = "https://game-server.example/gs/";
			}
			
			var di = Contents["di"] as Dictionary<string, object>;
			// Keys name service types and values name the implementations to inject. The web build
			// swaps in null persistence, DLC and companion services, plus server bootstrap, remote
			// store and web state management.
			di["gs.persist.Persistence"] = "gs.persist.NullPersistence";
			di["gs.persist.DeviceOnlyPersistence"] = "gs.persist.NullPersistence";
			di["gs.persist.MandatoryPersistence"] = "gs.persist.StorePersistence";
			di["gs.bootstrap.Bootstrap"] = "gs.bootstrap.ServerBootstrap";
			di["gs.store.Store"] = "gs.store.RemoteStore";
			di["gs.util.GSGameObjectFactory"] = "gs.util.UnityGameObjectFactory";
			di["gs.dlc.DLC"] = "gs.dlc.NullDLC";
			di["gs.dlc.DLCAdapter"] = "gs.dlc.NullDLCAdapter";
			di["gs.companion.CompanionService"] = "gs.companion.NullCompanionService";
            di["gs.state.StateManager"] = "gs.state.WebStateManager";
		}
	}
	
	public class AndroidGSDescriptor : GSDescriptor
	{
		public AndroidGSDescriptor(TextAsset gsDescriptorJSON) : base(gsDescriptorJSON) { }

		protected override string Locale {
			get {
				// Reads java.util.Locale.getDefault() through JNI and returns its toString form,
				// such as "en_US".
				using (var localeClass = new AndroidJavaClass("java/util/Locale"))
				using (var locale = localeClass.CallStatic<AndroidJavaObject>("getDefault"))
				{
					return locale.Call<string>("toString");
				}
			}
		}
		
		protected override void InitializePlatformValues() {
			Contents["store"] = "android";
			Contents["osVersion"] = "Android";
			Contents["platform"] = "android";
			Contents["appId"] = "YOUR_MOBILE_APP_ID";
		}
	}

	public class AmazonGSDescriptor : AndroidGSDescriptor {
		public AmazonGSDescriptor(TextAsset gsDescriptorJSON) : base(gsDescriptorJSON) { }

		protected override void InitializePlatformValues() {
			// The Android values are written first, then only store is replaced; reversing the
			// order would put "android" back.
			base.InitializePlatformValues();
			Contents["store"] = "amazon";
		}
	}
}
