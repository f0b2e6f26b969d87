// Stand-in for Stan's Assets SA.Common.Pattern.Singleton (plug-in not installed here).
namespace SA.Common.Pattern
{
    public abstract class Singleton<T> where T : new()
    {
        static T instance;
        public static T Instance => instance ??= new T();
    }
}
