/*
 * Lazily creates one instance of T per type through its non-public parameterless constructor,
 * using double-checked locking so that concurrent first reads construct it only once.
 */
using System;
using System.Reflection;

public static class Singleton<T> where T : class
{
    private static volatile T _instance = null;
    private static object _lock = new object();
 
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        ConstructorInfo oConstructorInfo = null;
                        oConstructorInfo = typeof(T).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new System.Type[]{}, null);
                        // If T lacks such a constructor, GetConstructor returns null and this line
                        // throws.
                        _instance = (T)oConstructorInfo.Invoke(null);
                    }
                }
            }
            return _instance;
        }
    }
}
