// Stand-in for BetterList<T>, the outside helper list (a List<T> with its own Count and indexer)
// used by the tick relay handler and the text style: the members the code calls, over a List<T>.
using System.Collections.Generic;

public class BetterList<T>
{
    readonly List<T> _items;

    public BetterList()
    {
        _items = new List<T>();
    }

    public BetterList(int capacity)
    {
        _items = new List<T>(capacity);
    }

    public int Count
    {
        get { return _items.Count; }
    }

    public T this[int i]
    {
        get { return _items[i]; }
        set { _items[i] = value; }
    }

    public void Add(T item)
    {
        _items.Add(item);
    }

    public bool Remove(T item)
    {
        return _items.Remove(item);
    }

    public void RemoveAt(int index)
    {
        _items.RemoveAt(index);
    }
}
