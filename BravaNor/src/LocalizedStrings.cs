/*
 * Exposes one static ResourceLoader, shared by every instance, through an instance property.
 */
using Windows.ApplicationModel.Resources;

namespace BravaNor
{
	public class LocalizedStrings
	{
		private static ResourceLoader _localizedResources = new ResourceLoader();

		public ResourceLoader LocalizedResources
		{
			get { return _localizedResources; }
		}
	}
}
