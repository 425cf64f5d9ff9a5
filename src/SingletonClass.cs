/// シングルトンクラス
public class SingletonClass<T> where T : class, new()
{
    static T instance;
    public static T Instance {
        get
        {
            // Builds one T with new on the first read and returns that same object afterwards.
            T i = instance;
            if (i == null) {
                i = new T();
                instance = i;
            }
            return i;
        }
        private set
        {
            instance = value;
        }
    }
}
