/*
 * Pixel size of the command center header image: 1600 wide by 500 high, a ratio of 16:5.
 */
namespace com.SIMDispatcher.Shared.Consts;

public static class GuiConsts
{
    public const int CommandcenterHeaderImageWidth = 1600;
    public const int CommandcenterHeaderImageHeight = 500;
}
