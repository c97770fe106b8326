/*
 * Records which web platform and market the game runs on, and the user's ID on that platform; both
 * arrive as strings through messages sent from outside the C# code. A caller registers a callback
 * with RequestPlatformType or RequestPlatformUserID, and the matching receive method later stores
 * the result and reports success or failure through that callback. A recognised platform code
 * switches both platform and market, then refreshes WWWDef's market path and GADef's tracking IDs.
 * The instance is created on first access if none is in the scene, is parented under GlobalBox and
 * survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quarotor.Common.Network
{
	public class MultiPlatformWebAPI : Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI> {

		
		public delegate void OnEventReceivePlatform(bool isSuccess);
		
		#region private field
		
		private static Dictionary<string, int> tb;
		
		/// <summary>
		/// Nijiyome stays the platform and market until a recognised platform code arrives.
		/// </summary>
		private WWWDef.Platform currentPlatform = WWWDef.Platform.Nijiyome;
		private WWWDef.MarketType currentMarket = WWWDef.MarketType.Nijiyome;
		private OnEventReceivePlatform	delegateReceivePlatformCode;
		private OnEventReceivePlatform	delegateReceivePlatformUserID;
		
		private string platformUserID = string.Empty;
		
		#endregion private field
		
		#region kis public field
		
		public static MultiPlatformWebAPI Instance{
			get{
				if(instance==null){
					// Reuses a component already present in the scene before creating a new
					// GameObject for one.
					instance = GameObject.FindObjectOfType(typeof(MultiPlatformWebAPI)) as MultiPlatformWebAPI;
					if(instance==null){
						GameObject container = new GameObject(typeof(MultiPlatformWebAPI).Name);
						instance = container.AddComponent<MultiPlatformWebAPI>();
						instance.transform.SetParent (GlobalBox.Instance.transform);
					}
				}
				return instance;
			}
		}
		
		public static WWWDef.Platform CurrentPlatform{
			get{ return Instance.currentPlatform;}
		}
		
		public static WWWDef.MarketType CurrentMarket{
			get{ return Instance.currentMarket;}
		}
		
		public static string PlatformUserID {
			get{ return Instance.platformUserID;}
		}
		
		void Awake()
		{
			// A second copy destroys its whole GameObject, so the first registered instance keeps
			// the singleton role.
			if (instance!=null && instance != this) {
				Destroy (this.gameObject);
				return;
			}
			DontDestroyOnLoad (this.gameObject);
		}
		
		void OnDestroy()
		{
			// Clears the static reference only when this object is the registered one, so the next
			// Instance access finds or creates a fresh component.
			if (instance == this) {
				instance = null;
			}
		}
		#endregion kis public field
		
		#region kis public function

		
		/// <summary>
		/// Only stores the callback; a later call replaces it, and a null callback means results
		/// are stored without any notification.
		/// </summary>
		public void RequestPlatformType(OnEventReceivePlatform callback=null){
			delegateReceivePlatformCode = callback;
		}

		
		/// <summary>
		/// SendMessageで呼び出される、システム側から改変不要
		/// </summary>
		/// <param name="platformCode">Platform code.</param>
		public void OnReceivePlatform(string platformCode){
			if(string.IsNullOrEmpty(platformCode)){
				// 受け取った文字列がなければコールバックでfalseを返却して終了
				if(delegateReceivePlatformCode != null)
					delegateReceivePlatformCode(false);
				return;
			}
			
			// Matching is done on the lower-cased code, so "GSTN" and "gstn" both select Gesoten.
			switch(platformCode.ToLower ()){
			case "gstn":
				currentPlatform = WWWDef.Platform.Gesoten;

				currentMarket = WWWDef.MarketType.Gesoten;

				WWWDef.RefreshMarketPath();
				GADef.RefreshTrackingIDs (currentPlatform);

				break;
			case "gcity":
				currentPlatform = WWWDef.Platform.GameCity;
				currentMarket = WWWDef.MarketType.GameCity;
				WWWDef.RefreshMarketPath();
				GADef.RefreshTrackingIDs (currentPlatform);
				break;
			case "mixi":
				currentPlatform = WWWDef.Platform.Mixi;
				currentMarket = WWWDef.MarketType.Mixi;
				WWWDef.RefreshMarketPath();
				GADef.RefreshTrackingIDs (currentPlatform);
				break;
			case "niji":
				currentPlatform = WWWDef.Platform.Nijiyome;
				
				currentMarket = WWWDef.MarketType.Nijiyome;
				
				WWWDef.RefreshMarketPath();
				GADef.RefreshTrackingIDs (currentPlatform);
				break;
			case "hang":
				currentPlatform = WWWDef.Platform.Hangame;
				currentMarket = WWWDef.MarketType.Hangame;
				WWWDef.RefreshMarketPath();
				GADef.RefreshTrackingIDs (currentPlatform);
				break;
			// An unknown code leaves the current platform, market, path and tracking IDs
			// unchanged.
			default:
				// ヒットしなかった場合はfalseでコールバック
				if(delegateReceivePlatformCode != null)
					delegateReceivePlatformCode(false);
				// 想定外の文字列ならfalseでコールバック
				return;
			}

			if(delegateReceivePlatformCode != null)
				delegateReceivePlatformCode(true);
		}
		
		
		/// <summary>
		/// Like RequestPlatformType, this only stores or replaces the callback that the user-ID
		/// messages report to.
		/// </summary>
		public void RequestPlatformUserID(OnEventReceivePlatform callback=null){
			delegateReceivePlatformUserID = callback;
		}
		
		
		/// <summary>
		/// SendMessageで呼び出される、システム側から改変不要
		/// </summary>
		/// <param name="error">Error.</param>
		public void OnErrorUserID(string error){
			// 失敗を返却して終了
			if(delegateReceivePlatformUserID != null)
				delegateReceivePlatformUserID(false);
			return;
		}
		
		/// <summary>
		/// SendMessageで呼び出される、システム側から改変不要
		/// </summary>
		/// <param name="userID">User ID.</param>
		public void OnReceiveUserID(string userID){
			DebugEx.Log("platformUserID:"+userID);
			platformUserID = string.Copy(userID);
			
			if(delegateReceivePlatformUserID != null){
				// Success needs a non-empty ID, except on Nijiyome, where an empty ID still counts
				// as success; the callback is kept, so a later message calls it again.
				bool isSuccess = !string.IsNullOrEmpty(userID) || currentPlatform == WWWDef.Platform.Nijiyome;
				delegateReceivePlatformUserID(isSuccess);
			}
		}
		#endregion kis public function
	}
}
