/*
 * Event arguments carrying one value of type T, set in the constructor and read through Data.
 */
using System;

public class EventArgs<T> : EventArgs
{
    public T Data { get { return _Data; } }

    private T _Data;

    public EventArgs(T data)
    {
        _Data = data;
    }
}
