// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
namespace TeppichsTools.Creation
{
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance => instance ??= new T();
    }
}
