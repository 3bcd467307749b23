/*
 * Gives derived classes one cleanup hook: Dispose only calls OnDispose, which does nothing unless
 * overridden.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 可释放对象的基类：Dispose 交给子类的 OnDispose
    /// </summary>
    public abstract class XObject
    {
        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }
    }
}
