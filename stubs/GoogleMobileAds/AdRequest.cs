// Stand-in for the Google Mobile Ads Unity plugin's AdRequest, AdSize and AdPosition
// (GoogleMobileAds.Api); not the real library.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private List<string> testDevices;

		private AdRequest(Builder builder)
		{
			testDevices = new List<string>(builder.testDevices);
		}

		public class Builder
		{
			internal List<string> testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(this);
			}
		}
	}

	public class AdSize
	{
		public int Width { get; private set; }
		public int Height { get; private set; }

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	// The game casts its own BannerPosition to this, so the values line up by number.
	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class Reward : System.EventArgs
	{
	}
}
