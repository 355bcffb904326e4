/*
 * Read-only record for one event popup: its index, map id, image, title, description, event type
 * and action type and target. The string fields start empty rather than null, and the numeric
 * fields start at 0. The stored int is exposed as EStageEventType through a cast.
 */
using System;

public class EventPopupData
{
	private int index;
	private int mapid;
	private string imgName;
	private int imageIndex;
	private string title;
	private string desc;
	private int eventType;
	private string actionType;
	private string actionTarget;

	public EventPopupData()
	{
		this.imgName = string.Empty;
		this.title = string.Empty;
		this.desc = string.Empty;
		this.actionType = string.Empty;
		this.actionTarget = string.Empty;
	}

	public int Index
	{
		get
		{
			return this.index;
		}
	}

	public int MapID
	{
		get
		{
			return this.mapid;
		}
	}

	public int ImageIndex
	{
		get
		{
			return this.imageIndex;
		}
	}

	/// <summary>
	/// The raw int is cast without any range check, so a value that has no enum member still comes
	/// back as an EStageEventType.
	/// </summary>
	public EStageEventType EventType
	{
		get
		{
			return (EStageEventType)this.eventType;
		}
	}

	public string Title
	{
		get
		{
			return this.title;
		}
	}

	public string Description
	{
		get
		{
			return this.desc;
		}
	}

	public string ImageName
	{
		get
		{
			return this.imgName;
		}
	}

	public string ActionType
	{
		get
		{
			return this.actionType;
		}
	}

	public string ActionTarget
	{
		get
		{
			return this.actionTarget;
		}
	}
}
