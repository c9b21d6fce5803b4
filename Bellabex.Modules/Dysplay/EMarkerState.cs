/*
 * Names the two states a marker can be in: normal or selected.
 */
namespace Bellabex.Modules.Dysplay
{
    public enum EMarkerState
    {
        Normal,
        Selected
    }
}
