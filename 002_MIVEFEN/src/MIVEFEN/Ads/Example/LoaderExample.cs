/*
 * Bootstrap behaviour that creates and initialises the ad manager, then waits before it shows the
 * entry interstitial. The wait lasts until an ad is cached or the timeout passes. It then blocks
 * until that ad is closed, and afterwards draws a test GUI for the in-game, rewarded and banner
 * ads. Start runs as a coroutine and drives the sequence. EntryClosed and the GUI's force-close
 * button both clear entryShowing to release it. OnGUI picks its screen from the loaderFinished and
 * entryShowing flags.
 */
using UnityEngine;
using System.Collections;

namespace MIVEFEN.Ads.Example
{
	public class LoaderExample : MonoBehaviour {
		
		IEnumerator Start() {
			bool entryShown = false;
			AdManagerExample.Create();
			AdManagerExample.Instance.Init();
			// Waits one second after Init before starting the wait clock, giving the ad SDK a head
			// start.
			yield return new WaitForSeconds( 1f );
			AdManagerExample.Instance.MarkSceneLoaded();
			
			//Show entry
			while( !AdManagerExample.Instance.IsReady() )
				yield return null;

			// If no entry ad can be shown, entryShowing stays false, so the loop below is skipped
			// and loading finishes at once.
			if( AdManagerExample.Instance.CanShowEntry() ) {

				// Subscribes before showing, so a close event raised during or right after
				// TryShowEntry still reaches EntryClosed.
				AdManagerExample.InterstitialClosedEvent += EntryClosed;
				entryShown = AdManagerExample.Instance.TryShowEntry();
				if( !entryShown ) {
					
					// The show failed, so no close event will come; the handler is removed so it
					// cannot fire on a later interstitial.
					AdManagerExample.InterstitialClosedEvent -= EntryClosed;
				} else {
					entryShowing = true;
				}
			}
			
			// Holds the loader here until EntryClosed or the force-close button clears the flag.
			while( entryShowing )
				yield return null;
			
			AdManagerExample.Instance.MarkLoaderFinished();
			
			loaderFinished = true;
		}

		private bool loaderFinished = false;
		private bool entryShowing = false;
		
		
		/// <summary>
		/// Unsubscribes itself so that later in-game interstitial closes do not touch the loader
		/// state.
		/// </summary>
		void EntryClosed() {
			AdManagerExample.InterstitialClosedEvent -= EntryClosed;
			entryShowing = false;
		}
		

		void OnGUI() {
			if( loaderFinished ) {
				GUILayout.Box( "Games: " + AdManagerExample.Instance.gameCounter );
				if( GUILayout.Button( "Add game", GUILayout.MinHeight( 100 ) ) ) {

					AdManagerExample.Instance.GameFinished();
				}

				GUILayout.Box( "Can show game: " + AdManagerExample.Instance.CanShowIngame() );
				if( GUILayout.Button( "Try show game", GUILayout.MinHeight( 100 ) ) ) {
					AdManagerExample.Instance.TryShowIngame();
				}

				
				GUILayout.Box( "Can show video: "  + AdManagerExample.Instance.IsRewardedVideoCached() );
				if( GUILayout.Button(  "Try show video", GUILayout.MinHeight( 100 ) ) ) {
					
					AdManagerExample.Instance.TryShowRewardedVideo();
				}

				GUILayout.Box( "Banner loaded: "  + AdManagerExample.Instance.IsBannerLoaded()  + "\nBanner visible: "  + AdManagerExample.Instance.IsBannerVisible(), GUILayout.MinHeight( 100 ) );
				// The && evaluates IsBannerLoaded first, so the toggle button is not drawn at all
				// until a banner has loaded.
				if( AdManagerExample.Instance.IsBannerLoaded() && GUILayout.Button(  "Toggle banner", GUILayout.MinHeight( 100 ) ) ) {
					
					AdManagerExample.Instance.SetBannerVisibility( !AdManagerExample.Instance.IsBannerVisible() );
				}
			} else if( entryShowing ) {
				
				GUILayout.Box( "Showing entry" );
				// Clearing the flag lets Start leave its wait loop even if the ad never reports
				// closing.
				if( GUILayout.Button( "Force close entry" ) ) {
					entryShowing = false;
				}
			} else {
				
				GUILayout.Box( "Waiting for entry" );
			}
		}
	}
}
