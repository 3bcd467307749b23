/*
 * Gives each type T one shared instance, made with new T() on the first read of Instance and
 * returned on every later read.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 单例基类：Instance 在第一次使用时创建
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new T();
                }
                return mInstance;
            }
        }
    }
}
