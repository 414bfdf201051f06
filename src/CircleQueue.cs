/*
 * Fixed-capacity ring buffer that keeps the newest values: once full, Push overwrites the oldest
 * entry. Pop removes from head and the indexer counts from head, so index 0 is the oldest item.
 */
using UnityEngine;
using System.Text;

public class CircleQueue<T> {
    private T[] data;
    private int head;
    private int tail;

    private int size;
    public int Count {
        get { return size; }
    }

    public CircleQueue(int cap) {
        data = new T[cap];
        head = 0;
        tail = 0;
        size = 0;
    }

    public void Push(T val) {
        data[tail] = val;
        tail = NextIndex(tail);
        // When full, tail has just landed on the oldest slot, so head follows it; with cap 3
        // holding a,b,c, pushing d leaves b,c,d.
        if(size == data.Length) {
            head = tail;
        } else {
            ++size;
        }
    }

    public bool Pop(out T val) {
        val = default(T);
        if(size == 0) {
            return false;
        }
        val = data[head];
        // Clears the slot so it no longer holds a reference.
        data[head] = default(T);
        head = NextIndex(head);
        --size;
        return true;
    }

    public T Pop() {
        T val;
        // An empty queue yields default(T), which looks the same as a stored default.
        Pop(out val);
        return val;
    }

    public T this[int idx] {
        get {
            return data[(head + idx) % data.Length];
        }
    }

    public T TailValue {
        get {
            if(size == 0) return default(T);
            // tail sits one past the newest item, so step back with wraparound.
            return data[PrevIndex(tail)];
        }
    }

    public T FrontValue {
        get {
            if(size == 0) return default(T);
            return data[head];
        }
    }

    private int NextIndex(int idx) {
        if(idx+1 >= data.Length) return 0;
        return idx + 1;
    }

    private int PrevIndex(int idx) {
        if(idx == 0) return data.Length - 1;
        return idx = idx - 1;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append(base.ToString());
        sb.Append("{ ");
        // Prints raw storage order, including empty slots, not queue order.
        for(int i = 0; i < data.Length; ++i) {
            if(i != 0) sb.Append(", ");
            sb.Append(data[i]);
        }
        sb.Append(" }");
        return sb.ToString();
    }
}
