/*
 * Picks a screen-size-specific height or packaged image URI for the current display, reading
 * ResolutionHelper.CurrentResolution on every property access. Each getter switches over the same
 * three resolutions: HD720p gets its own value or 720p image, while WXGA and WVGA share one value
 * or file. Any other resolution makes the getter throw InvalidOperationException, so adding a
 * resolution means adding a case to every property.
 */
using System;

namespace BravaNor.Libs.Helpers
{
	public class MultiResImageChooserUri
	{
		/// <summary>
		/// Returns 853 for HD720p and 800 for both WXGA and WVGA.
		/// </summary>
		public int MaxHeight
		{
			get
			{
				// The resolution is read fresh on each access, so the result follows whatever
				// resolution is current at that moment.
				switch (ResolutionHelper.CurrentResolution)
				{
					case Resolutions.HD720p:
						return 853;
					case Resolutions.WXGA:
						return 800;
					case Resolutions.WVGA:
						return 800;
					default:
						throw new InvalidOperationException("Unknown resolution type");
				}
			}
		}

		/// <summary>
		/// These URIs point inside the SyreVexSDKWP8 assembly, so the images must ship in that
		/// assembly under the same paths. Renaming a file or the assembly breaks every getter.
		/// </summary>
		public Uri LoadingPopupBackground
		{
			get
			{
				switch (ResolutionHelper.CurrentResolution)
				{
					// Each 720p variant lives under the 720p subfolder with a -720p suffix. WXGA
					// and WVGA both use the file with the base name.
					case Resolutions.HD720p:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/720p/Splashscreen-720p.png", UriKind.RelativeOrAbsolute);
					case Resolutions.WXGA:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/Splashscreen.png", UriKind.RelativeOrAbsolute);
					case Resolutions.WVGA:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/Splashscreen.png", UriKind.RelativeOrAbsolute);
					default:
						throw new InvalidOperationException("Unknown resolution type");
				}
			}
		}

		public Uri BackgroundArticle
		{
			get
			{
				// A new Uri is built on each read. RelativeOrAbsolute accepts the relative
				// "/assembly;component/..." path.
				switch (ResolutionHelper.CurrentResolution)
				{
					case Resolutions.HD720p:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/720p/Background-article-720p.png", UriKind.RelativeOrAbsolute);
					case Resolutions.WXGA:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/Background-article.png", UriKind.RelativeOrAbsolute);
					case Resolutions.WVGA:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/Background-article.png", UriKind.RelativeOrAbsolute);
					default:
						throw new InvalidOperationException("Unknown resolution type");
				}
			}
		}

		public Uri BackgroundDiaporama
		{
			get
			{
				switch (ResolutionHelper.CurrentResolution)
				{
					// The files are named Background-diapoimage rather than after this property,
					// so a search by property name will not find them.
					case Resolutions.HD720p:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/720p/Background-diapoimage-720p.png", UriKind.RelativeOrAbsolute);
					case Resolutions.WXGA:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/Background-diapoimage.png", UriKind.RelativeOrAbsolute);
					case Resolutions.WVGA:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/Background-diapoimage.png", UriKind.RelativeOrAbsolute);
					default:
						throw new InvalidOperationException("Unknown resolution type");
				}
			}
		}

		public Uri BackgroundCategory
		{
			get
			{
				switch (ResolutionHelper.CurrentResolution)
				{
					case Resolutions.HD720p:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/720p/Background-category-720p.png", UriKind.RelativeOrAbsolute);
					case Resolutions.WXGA:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/Background-category.png", UriKind.RelativeOrAbsolute);
					case Resolutions.WVGA:
						return new Uri("/SyreVexSDKWP8;component/Content/Images/Background-category.png", UriKind.RelativeOrAbsolute);
					default:
						throw new InvalidOperationException("Unknown resolution type");
				}
			}
		}
	}
}
