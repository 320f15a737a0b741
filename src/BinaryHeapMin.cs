/*
 * Min-heap stored in a list using 1-based positions: position p sits at list[p - 1], and its
 * children sit at positions 2p and 2p + 1. Ordering uses Comparer.Default, and Enqueue ignores an
 * element already in the list.
 */
using System.Collections;
using System.Collections.Generic;

public class BinaryHeapMin<T>
{
    private List<T> list = new List<T>();

    //	追加
    public void Enqueue(T _obj)
    {
        if (this.list.Contains(_obj))
        {
            return;
        }
        this.list.Add(_obj);
        int idx = this.list.Count;
        // Moves larger parents down until _obj's slot is found; for example, enqueuing 3 into [5]
        // shifts 5 to list[1] and places 3 at list[0].
        while (idx > 1 && Comparer.Default.Compare(this.list[idx / 2 - 1], _obj) > 0)
        {
            this.list[idx - 1] = this.list[idx / 2 - 1];
            idx /= 2;
        }
        this.list[idx - 1] = _obj;
    }

    //	最小要素取得
    public T FindMin()
    {
        // An empty heap returns default(T) rather than throwing.
        if (this.list.Count == 0)
        {
            return default(T);
        }
        return this.list[0];
    }

    //	最小要素を取得し、削除
    public T DequeueMin()
    {
        int len = this.list.Count;
        if (len == 0)
        {
            return default(T);
        }
        T ret = FindMin();
        // Walks the hole from the root down through the smaller child at each step; ret is written
        // into each vacated child slot only as a placeholder.
        int pos = 1;
        while (2 * pos + 1 <= len)
        {
            if (Comparer.Default.Compare(this.list[2 * pos - 1], this.list[2 * pos]) <= 0)
            {
                this.list[pos - 1] = this.list[2 * pos - 1];
                this.list[2 * pos - 1] = ret;
                pos = 2 * pos;
            }
            else
            {
                this.list[pos - 1] = this.list[2 * pos];
                this.list[2 * pos] = ret;
                pos = 2 * pos + 1;
            }
        }
        if (pos != len)
        {
            // The last element fills the hole, then moves up past any larger parents.
            T last = this.list[len - 1];
            while (pos > 1 && Comparer.Default.Compare(this.list[pos / 2 - 1], last) > 0)
            {
                this.list[pos - 1] = this.list[pos / 2 - 1];
                pos /= 2;
            }
            this.list[pos - 1] = last;
        }
        this.list.RemoveAt(len - 1);
        return ret;
    }

    public int nSize
    {
        get
        {
            return this.list.Count;
        }
    }
}
