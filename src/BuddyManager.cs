/*
 * Keeps one in-memory list of friend entries that survives scene loads, which callers fill,
 * update, look up by id or position, sort and clear by type. Awake lets only one copy live: a copy
 * that wakes while another already exists destroys its own GameObject. At most one "me" entry is
 * meant to exist. AddBuddy overwrites an existing one in place, and AddBuddyForGameCenter drops a
 * new one when one is already present.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuddyManager : SceneSingleton<BuddyManager>
{
    public enum SortType
    {
        Type_Score,
        Type_Stage
    }

    public static bool requestSelectFriends = false;
	private List< Buddy > _listBuddy;

    public BuddyManager()
    {
        _listBuddy = new List<Buddy>();
    }

	void Awake()
	{
		// Counts every live instance, including this one, so a value above one means an earlier
		// copy already holds the list.
		var multiple = FindObjectsOfType<BuddyManager>();
		
		if( multiple.Length > 1)
		{
			Destroy( this.gameObject );
		}
		else
		{
	        this.gameObject.name = this.GetType().ToString();
        	DontDestroyOnLoad( this );
		}
	}

    public void Sort(SortType type)
    {
        if (type == SortType.Type_Score) {
            _listBuddy.Sort(new IBuddySort.Sort_Buddy_Score());
        }
        else if (type == SortType.Type_Stage) {
            _listBuddy.Sort(new IBuddySort.Sort_Buddy_Stage());
        }
    }

    public void AddBuddy( Buddy.BuddyType buddy_type, string id, string name, string photo_url, int total_star_count, int stage, bool isMe, double last_send_dt, int character )
    {
		if( _listBuddy == null) return;

        // An existing "me" entry is updated in place rather than duplicated; its texture is
        // cleared, and last_send_dt and character are reset to 0 and -1 whatever was passed.
        if (isMe) {
            Buddy buddy = Me();
            if (buddy != null) {
                buddy.id = id;
                buddy.name = name;
                buddy.photo_url = photo_url;
                buddy.photo_texture = null;
                buddy.total_star_count = total_star_count;
                buddy.stage = stage;
                buddy.isMe = isMe;
                buddy.last_send_dt = 0;
                buddy.character = -1;
                return;
            }
        }

        Buddy aNewBuddy = new Buddy( buddy_type, id, name, photo_url, null, total_star_count, stage, isMe, last_send_dt, character );
        if (aNewBuddy != null) {
            _listBuddy.Add( aNewBuddy );
        }
    }

    public void AddBuddyForGameCenter( Buddy.BuddyType buddy_type, string id, string name, Texture2D photo_texture, int total_star_count, int stage, bool isMe )
    {
        if (_listBuddy == null) return;

        // A "me" entry from this path is skipped when any "me" entry is already present, so the
        // earlier one keeps its data.
        if (isMe) {
            Debug.Log("##### addBuddyForGameCenter ::: ME !!!!!! #########");
            Buddy buddy = Me();
            if (buddy != null) {
                Debug.Log("##### addBuddyForGameCenter ::: but already facebook me is exist. return!!!! #########");
                return;
            }
        }

        Buddy aNewBuddy = new Buddy( buddy_type, id, name, string.Empty, photo_texture, total_star_count, stage, isMe, 0, -1 );
        if (aNewBuddy != null) {
            _listBuddy.Add( aNewBuddy );
        }
    }

    public void UpdateBuddy( string id, string name, Texture2D photo_texture, string photo_url, int total_star_count )
    {
        if( _listBuddy == null) return;

		Buddy buddy = FindBuddy( id );
		if( buddy != null ) {
            // Empty strings, a null texture and a star count of zero or less leave the stored
            // value as it is, so callers can pass only the fields that changed.
            if (name.Length > 0) {
			    buddy.name = name;
            }
            if (photo_url.Length > 0) {
                buddy.photo_url = photo_url;
            }

            if (photo_texture != null) {
                buddy.photo_texture = photo_texture;
            }

            if (total_star_count > 0) {
                buddy.total_star_count = total_star_count;
            }
		}
    }

	public int BuddyCount
	{
		get
		{
			if( _listBuddy == null ) return 0;
			return _listBuddy.Count;
		}
	}

	public Buddy GetBuddy( int index )
	{
		if( _listBuddy == null ) return null;

		// An index at or past the end returns null instead of throwing.
		if( _listBuddy.Count <= index ) return null;

		return _listBuddy[ index ];
	}

	public Buddy FindBuddy( string id )
	{
		// Linear scan that returns the first entry whose id matches exactly, or null if none does.
		foreach( Buddy buddy in _listBuddy )
		{
			if( buddy.id.Equals( id ) )
			{
				return buddy;
			}
		}

		return null;
	}

	public void RemoveBuddys( Buddy.BuddyType buddy_type )
	{
		// Matches are gathered first and removed afterwards, because removing from _listBuddy
		// inside its own foreach would throw.
		List < Buddy > willRemove = new List< Buddy >();
		foreach( Buddy buddy in _listBuddy )
		{
			if( buddy.buddy_type == buddy_type ) {
				willRemove.Add( buddy );
			}
		}

		if( willRemove.Count > 0 ) {
			foreach( Buddy buddy in willRemove ) {
				_listBuddy.Remove( buddy );
			}

			willRemove.Clear();
		}
	}

    public Buddy Me()
    {
        // Returns the first entry flagged isMe, or null when there is none.
        foreach( Buddy buddy in _listBuddy )
        {
            if( buddy.isMe ) {
                return buddy;
            }
        }

        return null;
    }
}
