/*
 * Type-keyed registry of single instances: Register stores an instance under T, replacing any
 * earlier one for that type, and Instance returns it, or null when nothing has been registered.
 */
using System;

public class Facades<T> where T : class
{
    private static DTKeyedByTypeCollection<Object> facades = new DTKeyedByTypeCollection<Object>();
    public static void Register(T instance)
    {
        int indexForType = facades.GetIndexForKey<T>();

        if (indexForType < 0)
        {
            facades.Add(instance);
        }
        else
        {
            facades[indexForType] = instance;
        }
    }

    public static T Instance
    {
        get
        {
            if (facades.GetIndexForKey<T>() >= 0)
            {
                return facades.Find<T>();
            }
            return null;
        }
    }
}
