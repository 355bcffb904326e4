/*
 * Weighted random picker where each added item takes a half-open range [min, max) stacked after
 * the previous ones. A uniform draw in [0, max) returns the item whose range contains it.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class TicketMachine<T>
{
	public float max;
	public List<TicketMachineData<T>> dataList = new List<TicketMachineData<T>>();

	public TicketMachine()
	{ }

	/// <summary>
	/// The ratio becomes the width of the new range. Example: adding ratios 2 then 3 gives ranges
	/// [0,2) and [2,5), with max 5.
	/// </summary>
	public void AddItem(float ratio, T item)
	{
		float val = max;

		max += ratio;

        TicketMachineData<T> md = new TicketMachineData<T>(val, max, item);
		dataList.Add(md);
	}

	public T GetItem()
	{
		// Unity's float Random.Range includes its upper bound, so a draw equal to max fits no
		// range and falls through to default(T). An empty list also returns default(T).
		float pick = Random.Range(0, max);

		for (int cur = 0; cur < dataList.Count; ++cur)
		{
			TicketMachineData<T> td = dataList[cur];

			if (pick >= td.min && pick < td.max)
				return td.item;
		}

		return default(T);
	}

    public bool HasItem
    {
        get
        {
            if (dataList.Count > 0)
                return true;

            return false;
        }
    }

    public int Count
    {
        get
        {
            return dataList.Count;
        }
    }
}

[System.Serializable]
public class TicketMachineData<T>
{
	public float min;
	public float max;
	public T item;

	public TicketMachineData(float min, float max, T item)
	{
		this.min = min;
		this.max = max;
		this.item = item;
	}
}

[System.Serializable]
public class TicketMachineSourceData<T>
{
	public float ratio;
	public T item;

	public TicketMachineSourceData(float ratio, T item)
	{
		this.ratio = ratio;
		this.item = item;
	}
}
