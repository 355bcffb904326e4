/*
 * Holds one friend or player entry from a social source: its kind, id, display name, photo url and
 * loaded photo texture, plus star count, stage, last send time, character and whether it is the
 * local player. The constructor sets every value, and all of them except the buddy type can be
 * changed later through setters.
 */
using UnityEngine;

public class Buddy {
	public enum BuddyType {
		TYPE_UNKNOWN = 0,
		TYPE_FACEBOOK = 1,
		/// <summary>
		/// TYPE_GAMECENTER takes the value after 1, which is 2.
		/// </summary>
		TYPE_GAMECENTER,
	}

	private BuddyType 		_buddy_type;
	private string 			_id;
	private string 			_name;	
	private string 			_photo_url;
	private Texture2D		_photo_texture;

	private int 			_total_star_count;
	private int				_stage;
	private bool			_isMe;
	private double _last_send_dt;

    private int _character;

	/// <summary>
	/// Values the caller leaves out keep their defaults: -1 for star count, stage and character,
	/// null for the texture, 0 for the last send time and false for isMe.
	/// </summary>
	public Buddy(BuddyType buddy_type, string id, string name, string photo_url, Texture2D photo_texture = null, int total_star_count = -1, int stage = -1, bool isMe = false, double last_send_dt = 0, int character = -1) {
		this._buddy_type = buddy_type;
		this._id = id;
		this._name = name;
		this._photo_url = photo_url;
		this._photo_texture = photo_texture;
		this._total_star_count = total_star_count;
		this._stage = stage;
		this._isMe = isMe;
		this._last_send_dt = last_send_dt;
        this._character = character;
	}

	/// <summary>
	/// The buddy type has no setter, so it cannot change after construction.
	/// </summary>
	public BuddyType buddy_type {
		get {
			return this._buddy_type;
		}
	}
	
	public string id {
		get {
			return this._id;
		}
		set {
			this._id = value;
		}
	}
	
	public string name {
		get {
			return this._name;
		}
		set {
			this._name = value;
		}
	}
	
	public string photo_url {
		get {
			return this._photo_url;
		}
		set {
			this._photo_url = value;
		}
	}
	
	public Texture2D photo_texture {
		get {
			return this._photo_texture;
		}
		set {
			this._photo_texture = value;
		}
	}
	
	public int total_star_count {
		get {
			return this._total_star_count;
		}
		set {
			this._total_star_count = value;
		}
	}
	
	public int stage {
		get {
			return this._stage;
		}
		set {
			this._stage = value;
		}
	}

	public bool isMe {
		get {
			return this._isMe;
		}
		set {
			this._isMe = value;
		}
	}

	public double last_send_dt {
		get {
			return this._last_send_dt;
		}
		set {
			this._last_send_dt = value;
		}
	}

    public int character {
        get {
            return this._character;
        }
        set {
            this._character = value;
        }
    }
}
