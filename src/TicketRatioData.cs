/*
 * Pairs an item with an integer weight that defaults to 1; Init builds one in a single call.
 */
using UnityEngine;

public class TicketRatioData<T>
{
    public T item = default(T);
    public int ratio = 1;
    public static TicketRatioData<T> Init(T item, int ratio) { return new TicketRatioData<T> { item = item, ratio = ratio }; }
}
