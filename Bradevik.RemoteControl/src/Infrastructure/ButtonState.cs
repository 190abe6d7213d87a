/*
 * Four button states, numbered 0 to 3 in declaration order.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public enum ButtonState
    {
        Active,
        Pressed,
        Disabled,
        Default
    }
}
