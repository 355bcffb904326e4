/*
 * Serializable inbox message holding a type, ids, sender name and photo, remaining time, a read
 * flag, an optional Gift and a metadata string, all exposed through properties.
 */
using UnityEngine;
using RenlavioJSON;

[System.Serializable]
public class MessageData {
	/// <summary>
	/// Values 0 to 7 are received message types; the local types follow MT_LOCAL_START, so
	/// MT_LOCAL_HEART_1 is 101, running through MT_LOCAL_GIFT at 104.
	/// </summary>
	public enum EMessageType
	{
		// Recv 타입 - 001 ~ 100 보존
		MT_RECV_HEART = 0,					// 하트만 받기
		MT_REQ_HEART = 1,					// 하트 요청하기
		MT_RECV_MASTER_GIFT = 2,	// 운영으로 부터 하트 + 추가 아이템 받기
		MT_RECV_TICKET = 3,				// 티켓 받기
		MT_REQ_TICKET = 4,					// 티켓 요청하기
		MT_RECV_DAILYMISSION_REWARD = 5,	// 일일미션 보상받기
		Gift_Shield = 6,
		Gift_AdLife = 7,
		
		// RECV 타입이 아닌 local 처리용 type 위치
		MT_LOCAL_START = 100,
		MT_LOCAL_HEART_1, 					// local처리용 하트만 받기
		MT_LOCAL_HEART_2, 					// local처리용 하트만 받기
		MT_LOCAL_HEART_UNLIMIT, 			// local처리용 하트만 받기
		MT_LOCAL_GIFT, 						// local처리용 하트 + 아이템 받기
	}
	[SerializeField] EMessageType _message_type;
	[SerializeField] string		_msg_id;
	[SerializeField] string		_user_id;
	[SerializeField] string		_name;
	[SerializeField] string		_photo_url;	
	[SerializeField] long			_remain_time;
	[SerializeField] bool			_read;
	[SerializeField] Gift			_gift;
	[SerializeField] string		_meta_data;

	public MessageData()
	{
	}

	/// <summary>
	/// A message built here starts unread; the gift and metadata stay unset until they are assigned
	/// through their properties.
	/// </summary>
	public MessageData (EMessageType message_type, string msg_id, string user_id, string name, string photo_url, long remain_time) {
		this._message_type = message_type;
		this._msg_id = msg_id;
		this._user_id = user_id;				
		this._name = name;
		this._photo_url = photo_url;
		this._read = false;
		this._remain_time = remain_time;
	}
	
	public EMessageType message_type {
		get { return _message_type; }
	}

	public bool IsLocalSavedMessage
	{
		get
		{
			// The comparison is strictly greater, so MT_LOCAL_START itself does not count as
			// local; MT_LOCAL_HEART_1 (101) and later values do.
			if(_message_type > EMessageType.MT_LOCAL_START ) return true;
			return false;
		}
	}
	
	public string message_id {
		get { return _msg_id; }
		set { _msg_id = value; }
	}
	
	public string userid {
		get { return _user_id; }
		set { _user_id = value; }
	}
	
	public string name {
		get { return _name; }
		set { _name = value; }
	}
	
	public string photo_url {
		get { return _photo_url; }
		set { _photo_url = value; }
	}

	public bool Read {
		get { return _read; }
		set { _read = value; }
	}

	public long remain_time {
		get { return _remain_time; }
		set { _remain_time = value; }
	}

	public Gift Gift {
		// Returns null both when no gift is stored and when the stored gift still has
		// display_item_type -1, the default from Gift's parameterless constructor.
		get { if(_gift!=null && _gift.display_item_type != -1) return _gift;return null;}
		set { _gift = value; }
	}

	public string metadata {
		get { return _meta_data; }
		set { _meta_data = value; }
	}
}
