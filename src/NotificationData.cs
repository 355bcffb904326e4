/*
 * Holds one notice's index, title and content; setInitial fills all three, and the properties only
 * read them.
 */
using UnityEngine;

public class NotificationData {
	private int mIndex;
	private string mTitle;
	private string mContent;
	
	public NotificationData(){}
	
	public void setInitial( int _index, string _title, string _content ){
		mIndex = _index;
		mTitle = _title;
		mContent = _content;
	}
	
	public int index{
		get{return mIndex;}
	}

	public string title{
		get{return mTitle;}
	}
	
	public string content{
		get{return mContent;}
	}
}
