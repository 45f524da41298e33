/*
 * Callback contract for code notified when an anim controller updates.
 */
namespace UnityCommon.Anim2D
{
    public interface IAnimControllerUpdateHandler
    {
        void OnAnimControllerUpdate();
    }
}
