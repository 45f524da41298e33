/*
 * A growable list over a public array: buffer holds the items and size counts how many leading
 * slots are in use, so slots at size and beyond are spare capacity. Add and Insert grow the array
 * by doubling through AllocateMore. Removals shift later items down and clear the freed slot.
 * ToArray shrinks the array to fit before handing it out. Callers may read buffer directly, but
 * only indices below size hold items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T> : IList<T>
{
    public T[] buffer;

    public int size;

    public int Count
    {
        get
        {
            return this.size;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        if (this.buffer != null)
        {
            for (int i = 0; i < this.size; i++)
            {
                yield return this.buffer[i];
            }
        }
        yield break;
    }

    public T this[int i]
    {
        get
        {
            return this.buffer[i];
        }
        set
        {
            this.buffer[i] = value;
        }
    }

    private void AllocateMore()
    {
        // Capacity starts at 32 and doubles, so a full 32-slot buffer becomes 64 and then 128. The
        // whole old array is copied, so item order and indices stay the same.
        T[] array = (this.buffer == null) ? new T[32] : new T[Mathf.Max(this.buffer.Length << 1, 32)];
        if (this.buffer != null && this.size > 0)
        {
            this.buffer.CopyTo(array, 0);
        }
        this.buffer = array;
    }

    private void Trim()
    {
        if (this.size > 0)
        {
            if (this.size < this.buffer.Length)
            {
                T[] array = new T[this.size];
                for (int i = 0; i < this.size; i++)
                {
                    array[i] = this.buffer[i];
                }
                this.buffer = array;
            }
        }
        else
        {
            // An empty list drops its array entirely, so ToArray then returns null.
            this.buffer = null;
        }
    }

    /// <summary>
    /// Only resets the count; the array and the old items in it are kept and get overwritten by
    /// later Adds. Release also drops the array.
    /// </summary>
    public void Clear()
    {
        this.size = 0;
    }

    public void Release()
    {
        this.size = 0;
        this.buffer = null;
    }

    public void Add(T item)
    {
        if (this.buffer == null || this.size == this.buffer.Length)
        {
            this.AllocateMore();
        }
        this.buffer[this.size++] = item;
    }

    public void Insert(int index, T item)
    {
        if (this.buffer == null || this.size == this.buffer.Length)
        {
            this.AllocateMore();
        }
        // An index below 0, or at or past size, appends instead: Insert(5, x) on a 3-item list
        // puts x at index 3. Otherwise items from index up shift one slot right, into the room the
        // growth check above guarantees.
        if (index > -1 && index < this.size)
        {
            for (int i = this.size; i > index; i--)
            {
                this.buffer[i] = this.buffer[i - 1];
            }
            this.buffer[index] = item;
            this.size++;
        }
        else
        {
            this.Add(item);
        }
    }

    public bool Contains(T item)
    {
        if (this.buffer == null)
        {
            return false;
        }
        for (int i = 0; i < this.size; i++)
        {
            if (this.buffer[i].Equals(item))
            {
                return true;
            }
        }
        return false;
    }

    public int IndexOf(T item)
    {
        if (this.buffer == null)
        {
            return -1;
        }
        for (int i = 0; i < this.size; i++)
        {
            if (this.buffer[i].Equals(item))
            {
                return i;
            }
        }
        return -1;
    }

    public bool Remove(T item)
    {
        if (this.buffer != null)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < this.size; i++)
            {
                if (comparer.Equals(this.buffer[i], item))
                {
                    // The count drops first so the shift loop stops before reading past the last
                    // item; the vacated last slot is then set to default.
                    this.size--;
                    this.buffer[i] = default(T);
                    for (int j = i; j < this.size; j++)
                    {
                        this.buffer[j] = this.buffer[j + 1];
                    }
                    this.buffer[this.size] = default(T);
                    return true;
                }
            }
        }
        return false;
    }

    public void RemoveAt(int index)
    {
        if (this.buffer != null && index > -1 && index < this.size)
        {
            this.size--;
            this.buffer[index] = default(T);
            for (int i = index; i < this.size; i++)
            {
                this.buffer[i] = this.buffer[i + 1];
            }
            this.buffer[this.size] = default(T);
        }
    }

    /// <summary>
    /// Returns default(T) on an empty list instead of throwing.
    /// </summary>
    public T Pop()
    {
        if (this.buffer != null && this.size != 0)
        {
            T result = this.buffer[--this.size];
            this.buffer[this.size] = default(T);
            return result;
        }
        return default(T);
    }

    /// <summary>
    /// Returns the list's own trimmed array, not a copy, so writes to it show in the list; it is
    /// null when the list is empty.
    /// </summary>
    public T[] ToArray()
    {
        this.Trim();
        return this.buffer;
    }

    /// <summary>
    /// Bubble sort that stops after a pass with no swaps. It is stable, and start moves the beginning
    /// of the next pass forward past the sorted prefix.
    /// </summary>
    public void Sort(BetterList<T>.CompareFunc comparer)
    {
        int start = 0;
        // For an empty or one-item list, max is -1 or 0, so the first pass does nothing and the
        // loop ends.
        int max = this.size - 1;
        bool changed = true;
        while (changed)
        {
            changed = false;
            for (int i = start; i < max; i++)
            {
                if (comparer(this.buffer[i], this.buffer[i + 1]) > 0)
                {
                    T t = this.buffer[i];
                    this.buffer[i] = this.buffer[i + 1];
                    this.buffer[i + 1] = t;
                    changed = true;
                }
                else if (!changed)
                {
                    start = ((i != 0) ? (i - 1) : 0);
                }
            }
        }
    }

    /// <summary>
    /// Writes size items starting at arrayIndex; the caller's array must have room for all of them.
    /// </summary>
    public void CopyTo(T[] array, int arrayIndex)
    {
        for (int i = 0; i < this.size; i++)
        {
            array[arrayIndex + i] = this[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        for (int i = 0; i < this.size; i++)
        {
            yield return this[i];
        }
        yield break;
    }

    public delegate int CompareFunc(T left, T right);
}
