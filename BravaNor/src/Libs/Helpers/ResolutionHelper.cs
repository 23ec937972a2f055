using System;
using Windows.Graphics.Display;

namespace BravaNor.Libs.Helpers
{
	/// <summary>
	/// Names the phone's resolution from its scale: WVGA is 480x800 at 1.0, WXGA 768x1280 at 1.6
	/// and HD720p 720x1280 at 1.5, so all three are 480 wide in view pixels.
	/// </summary>
	public static class ResolutionHelper
	{
		public static Resolutions CurrentResolution
		{
			get
			{
				switch (DisplayInformation.GetForCurrentView().ResolutionScale)
				{
					case ResolutionScale.Scale100Percent:
						return Resolutions.WVGA;
					case ResolutionScale.Scale160Percent:
						return Resolutions.WXGA;
					case ResolutionScale.Scale150Percent:
						return Resolutions.HD720p;
					default:
						throw new InvalidOperationException("Unknown resolution type");
				}
			}
		}
	}
}
