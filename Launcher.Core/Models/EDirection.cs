/*
 * Names the two horizontal directions: left and right.
 */
namespace Launcher.Core.Models
{
    public enum EDirection
    {
        LEFT,
        RIGHT
    }
}
