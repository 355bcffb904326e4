/*
 * Holds one chapter's mini-map entry: its number, episode name, total and earned star counts,
 * unlock flag, and lowest and highest stage.
 */
using UnityEngine;

public class MiniMapItem 
{
	private int _chapter;
	private string _episode_name;
	private int _total_star_count;
	private int _current_star_count;
	private bool _unlock;
	private int _minStage;
	private int _maxStage;
	
	/// <summary>
	/// Stores the seven values as given, with no range checks. Each can be changed later through
	/// its property, and callers read the current values from there.
	/// </summary>
	public MiniMapItem(int chapter, string episode_name,
						int total_star_count, int current_star_count,
						bool unlock, int min_stage, int max_stage )
	{
		 _chapter = chapter;
		_episode_name = episode_name;
		_total_star_count = total_star_count;
		_current_star_count = current_star_count;
		_unlock = unlock;
		
		_minStage = min_stage;
		_maxStage = max_stage;
	}
	
	public int chapter
	{
		get { return _chapter;}
		set { _chapter = value;}
	}
	
	public string episode_name
	{
		get { return _episode_name;}
		set { _episode_name = value;}
	}
	
	public int total_star_count
	{
		get { return _total_star_count;}
		set { _total_star_count = value;}
	}
	
	public int current_star_count
	{
		get { return _current_star_count;}
		set { _current_star_count = value;}
	}
	
	public bool unlock
	{
		get { return _unlock;}
		set { _unlock = value;}
	}
	
	public int min_stage
	{
		get { return _minStage; }
		set { _minStage = value; }
	}
	
	public int max_stage
	{
		get { return _maxStage; }
		set { _maxStage = value; }
	}
	
}
