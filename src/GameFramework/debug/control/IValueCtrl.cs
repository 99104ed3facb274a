/*
 * Exposes a control's value as an object that can be read and written.
 */
namespace GameFramework.debug.control
{
    public interface IValueCtrl
    {
        object Value { get; set; }
    }
} // GameFramework.debug.control
