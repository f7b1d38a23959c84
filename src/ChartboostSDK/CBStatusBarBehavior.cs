/*
 * Three explicitly numbered status-bar options, 0 through 2, with Ignore as zero.
 */
namespace ChartboostSDK
{
	public enum CBStatusBarBehavior
	{
		Ignore = 0,
		RespectButtons = 1,
		Respect = 2
	}
}
