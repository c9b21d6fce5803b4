/*
 * Names two button states: normal, or with the mouse over it.
 */
namespace Bellabex.Modules.SnowWeather
{
    public enum EButtonState
    {
        Normal,
        MouseOver
    }
}
