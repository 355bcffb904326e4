using UnityEngine;

public class TicketRatioData<T>
{
    public T item = default(T);
    /// <summary>
    /// Relative weight, default 1.
    /// </summary>
    public int ratio = 1;
}
