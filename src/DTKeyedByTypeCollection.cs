/*
 * A KeyedCollection whose key for each item is the item's exact runtime type, so it holds at most
 * one item per concrete type. The generic Find, Remove and index helpers instead match with `is
 * T`, so they also hit subclasses and interface implementers, taking the first match in insertion
 * order.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic; 

public class DTKeyedByTypeCollection<TItem> : KeyedCollection<System.Type, TItem>
{
    public DTKeyedByTypeCollection() : base() { }

    public DTKeyedByTypeCollection( IEnumerable<TItem> items ) : base()
    {
        foreach ( TItem item in items )
        {
            Add( item );
        }
    }

    /// <summary>
    /// Returns the position of the first item that is a T, or -1 if none is. Because it uses `is`,
    /// the item found need not have T as its exact key type.
    /// </summary>
    public int GetIndexForKey<T>()
    {
        int i = 0;
        foreach(TItem k in this)
        {
            if(k is T)
            {
                return i;
            }
            ++i;
        }
        return -1;
    }

    /// <summary>
    /// The exact runtime type is the key. Adding a second item of the same concrete type throws, as
    /// KeyedCollection rejects duplicate keys. A null item fails here, since GetType is called on
    /// it.
    /// </summary>
    protected override Type GetKeyForItem( TItem item )
    {
        return item.GetType();
    }

    public T Find< T >()
    {
        foreach( TItem k in this )
        {
            // The cast goes through object because the compiler knows of no conversion from TItem
            // to T.
            if( k is T )
                return ( T ) ( object ) k;
        }
        // When nothing is a T, the result is null for reference types and zero or empty for value
        // types.
        return default( T );
    }

    public Collection< T > FindAll< T >()
    {
        Collection< T > results = new Collection< T >();

        foreach( TItem k in this )
        {
            if( k is T )
                results.Add( ( T ) ( object ) k );
        }

        return results;
    }

    protected override void InsertItem( Int32 index, TItem kind )
    {
        base.InsertItem( index, kind );
    }

    protected override void SetItem( Int32 index, TItem kind )
    {
        base.SetItem( index, kind );
    }

    public T Remove< T >()
    {
        foreach( TItem k in this )
        {
            if( k is T )
            {
                // The method returns right after removing, so the foreach never advances over the
                // changed collection, which would throw.
                Remove( k );
                return ( T ) ( object ) k;
            }
        }
        return default( T );
    }

    public Collection< T > RemoveAll< T >()
    {
        // Matches are gathered into a separate list first, so items are removed while iterating
        // that list rather than this collection.
        Collection< T > results = FindAll< T >();

        foreach( T k in results )
        {
            Remove( ( TItem ) ( object ) k );
        }

        return results;
    }
}
