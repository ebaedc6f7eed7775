/*
 * Plain-object singleton. Instance creates T through its parameterless constructor on first access
 * and caches it. The base constructor throws if an instance is already cached, and otherwise calls
 * Init.
 */
namespace Framework.Common.Singleton
{
    public abstract class Singleton<T> where T : class, new()
    {
        protected static T _Instance;
        protected Singleton()
        {
            // _Instance is only assigned after the first constructor returns, so the check rejects
            // only constructions made after Instance has been read once.
            if (_Instance != null)
            {
                throw new SingletonException("This " + typeof(T).ToString()
                                             + " Singleton Instance is not null !!!");
            }
            // Init runs from the base constructor before the derived constructor's body, so fields
            // that body assigns are still unset inside an override.
            Init();
        }

        public static T Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new T();
                }
                return _Instance;
            }
        }

        public virtual void Init()
        {

        }
    }

    public class SingletonException : System.Exception
    {
        public SingletonException(string msg)
            : base(msg)
        {
        }
    }

}
