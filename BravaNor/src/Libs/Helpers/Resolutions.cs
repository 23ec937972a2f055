/*
 * Three enum values with implicit numbers: WVGA 0, WXGA 1, HD720p 2.
 */
namespace BravaNor.Libs.Helpers
{
	public enum Resolutions
	{
		WVGA, WXGA, HD720p
	}
}
