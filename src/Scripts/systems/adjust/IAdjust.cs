/*
 * Contract for a tracking client's lifecycle and data calls; getIdfa returns its identifier
 * directly, while getGoogleAdId hands its result to a callback.
 */
using System;

namespace com.adjust.sdk
{
	public interface IAdjust
	{
		bool isEnabled();
		void onPause();
		void onResume();
		void setEnabled(bool enabled);
		void setOfflineMode(bool enabled);
		void start(AdjustConfig adjustConfig);
		void trackEvent(AdjustEvent adjustEvent);
		void setDeviceToken(string deviceToken);
		string getIdfa();
		void setReferrer(string referrer);
		void getGoogleAdId(Action<string> onDeviceIdsRead);
	}
}
