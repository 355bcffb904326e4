using UnityEngine;
using System;
using System.Collections.Generic;

/********************************************************
 * MessageBoxManager 메세지 박스 관리자
 * 
 * 각 메세지에는 type가 있으며 type에 맞는 파라미터를 파싱해야 한다.
 * 
 * 로컬에서 저장된 메세지 컨테이너는 '로그인안한 상태' 메세지 확인시 유효.
 * 로그인된 상태에서는 서버스토리지에서 가져온 메세지 컨테이너를 사용한다.
 * 
 *********************************************************/
public class MessageBoxManager : SceneSingleton<MessageBoxManager>
{
    /************************************************
     * PROPERTIES
     * **********************************************/
    // 로컬 메세지 파일명
    static string LOCAL_MESSAGE_FILENAME = "local_message_data";

    /************************************************
     * PRIVATE
     * **********************************************/
    List<MessageData> localMessageDataList;
    
    /************************************************
     * PUBLIC
     * **********************************************/
    public List<MessageData> totalMessageDataList;
    /// <summary>
    /// Set when a local message is added. Nothing in this class clears it.
    /// </summary>
    public bool hasNew = false;


    /************************************************
     * PROPERTIES
     * **********************************************/
    // 전체 메세지 개수
    public int Count
    {
        get
        {
            // Throws if read on an instance whose Awake returned early. MessageCount is the
            // null-tolerant version.
            return totalMessageDataList.Count;
        }
    }


    /************************************************
     * UNITY FUNCTIONS
     * **********************************************/
    // AWAKE
    void Awake()
    {
        // Only one instance is kept across scenes. A copy found in a newly loaded scene destroys
        // itself before it can create its lists.
        MessageBoxManager[] SceneSingle = GameObject.FindObjectsOfType<MessageBoxManager>();
        
        if (SceneSingle.Length > 1)
        {
            // 자기 파괴
            GameObject.Destroy(base.gameObject);
            return;
        }

        gameObject.name = "" + this.GetType();
        // Keeps the manager alive through scene loads, so its messages live for the whole session.
        GameObject.DontDestroyOnLoad(this);

        // 메세지 보관용 리스트 생성
        totalMessageDataList = new List<MessageData>();        
    }



    /************************************************
     * FUNCTIONS - PUBLIC
     * **********************************************/

    // 로컬 메세지 생성
    public void AddMessageAtLocal(MessageData.EMessageType message_type, string message_id, string user_id, string name, string photo_url, long remain_time, string meta_data)
    {
        // 로컬 메세지를 로드
        if (null != totalMessageDataList && null == localMessageDataList)
        {
            LoadLocalMessage();
        }
        if (null == localMessageDataList)
        {
            // The local list is loaded lazily on first add. A missing or unreadable file gives an
            // empty list, so earlier saved messages are kept rather than overwritten.
            localMessageDataList = Utility.LoadDataFromJSON<List<MessageData>>(LOCAL_MESSAGE_FILENAME);

            // 유효하지 않다면
            if (null == localMessageDataList)
            {
                localMessageDataList = new List<MessageData>();
            }
        }

        MessageData message_data = new MessageData(message_type, message_id, user_id, name, photo_url, remain_time);
        message_data.metadata = meta_data;

        if (null != message_data)
        {
            localMessageDataList.Add(message_data);

            // 메세지 박스 인스턴스가 있으면 리스트 조정
            if (null != totalMessageDataList)
            {
                // Local messages are also shown in the combined list right away, without waiting
                // for the next LoadLocalMessage.
                totalMessageDataList.Add(message_data);
            }

            // 로컬 메세지 저장
            SaveLocalMessage();

            this.hasNew = true;
        }
    }



    // 기프트 포함 로컬 메세지 생성
    public void AddMessageAtLocalWithGift(MessageData.EMessageType message_type, string message_id, string user_id, string name, string photo_url, long remain_time, string meta_data, Gift gift)
    {
        // 로컬 메세지를 로드
        if (null != totalMessageDataList && null == localMessageDataList)
        {
            LoadLocalMessage();
        }
        if (null == localMessageDataList)
        {
            localMessageDataList = Utility.LoadDataFromJSON<List<MessageData>>(LOCAL_MESSAGE_FILENAME);

            // 유효하지 않다면
            if (null == localMessageDataList)
            {
                localMessageDataList = new List<MessageData>();
            }
        }

        MessageData message_data = new MessageData(message_type, message_id, user_id, name, photo_url, remain_time);
        message_data.metadata = meta_data;
        message_data.Gift = gift;

        if (null != message_data)
        {
            localMessageDataList.Add(message_data);

            // 메세지 박스 인스턴스가 있으면 리스트 조정
            if (null != totalMessageDataList)
            {
                totalMessageDataList.Add(message_data);
            }

            // 로컬 메세지 저장
            SaveLocalMessage();

            this.hasNew = true;
        }
    }

    // 메세지 추가
    public void AddMessage(MessageData.EMessageType message_type,  string message_id, string user_id, string name, string photo_url, long remain_time, string meta_data)
    {
        // MessageBoxManager Instance가 없으면 return
        if (null == totalMessageDataList)
        {
            // Server messages go only into the combined list and are never written to the local
            // file.
            return;
        }

        // 메세지 데이터 생성
        MessageData message_data = new MessageData(message_type, message_id, user_id, name, photo_url, remain_time);
        message_data.metadata = meta_data;

        if (null != message_data)
        {
            totalMessageDataList.Add(message_data);
        }
    }

    // 메세지 추가 (인벤토리 아이템 ID 포함)
    public void AddMessage(MessageData.EMessageType message_type, string message_id, string user_id, string name, string photo_url, long remain_time, string meta_data,
        int item_type, int item_index, int display_item_type, int display_item_value)
    {
        // MessageBoxManager Instance가 없으면 return
        if (null == totalMessageDataList)
        {
            return;
        }

        // 메세지 데이터 생성
        MessageData message_data = new MessageData(message_type, message_id, user_id, name, photo_url, remain_time);
        message_data.metadata = meta_data;

        // 기프트 생성
        Gift gift = new Gift(item_type, item_index, display_item_type, display_item_value);

        // 메세지 데이터에 추가
        message_data.Gift = gift;

        if (null != message_data)
        {
            totalMessageDataList.Add(message_data);
        }
    }

    // 메세지 불러오기
    public MessageData GetMessage(int index)
    {
        if (null == totalMessageDataList)
        {
            return null;
        }

        // An index past the end returns null instead of throwing.
        if (totalMessageDataList.Count <= index)
        {
            return null;
        }

        return totalMessageDataList[index];
    }

    // 메세지를 찾는다,.
    public MessageData FindMessage(string message_id) 
    {
        foreach(MessageData messageData in totalMessageDataList)
        {
            // Returns the first match. Duplicate ids after the first are not reached.
            if (messageData.message_id.Equals(message_id))
            {
                return messageData;
            }
        }

        return null;
    }

    // 메세지 삭제 (메시지 ID로 삭제)
    public void RemoveMessage(string message_id)
    {
        for(int i = 0; i < totalMessageDataList.Count; ++i)
        {
            MessageData message_data = totalMessageDataList[i];

            if(message_data.message_id.Equals(message_id))
            {
                // Removes only the first message with this id from each list.
                totalMessageDataList.Remove(message_data);
                break;
            }
        }

        // 로컬 메세지에도 있는지 확인
        if (null != localMessageDataList)
        {
            for (int i = 0; i < localMessageDataList.Count; ++i)
            {
                MessageData message_data = localMessageDataList[i];

                if (message_data.message_id.Equals(message_id))
                {
                    localMessageDataList.Remove(message_data);
                    break;
                }
            }

            // Rewrites the local file whenever the local list is loaded, even if nothing was
            // removed.
            SaveLocalMessage();
        }
    }

    // 모든 메세지 삭제
    public void RemoveAllMessage()
    {
        // Clears only the combined list. The local list and its file are untouched, so
        // LoadLocalMessage can restore local messages.
        totalMessageDataList.Clear();
    }

    // NotifyReward에 담을 MessageData List 반환
    public List<string> GetNotifyRewardTypeStringList()
    {
        List<string> resultList = new List<string>();

        for (int i = 0; i < totalMessageDataList.Count; ++i)
        {
            MessageData message_data = totalMessageDataList[i];

            if (null != message_data.Gift)
            {
                // One entry per message that has a gift. Messages without a gift add nothing, so
                // the result can be shorter than Count.
                resultList.Add(Utility.FindItemType(message_data.Gift.item_index, (EItemCategory)message_data.Gift.item_kind).ToString());
            }
        }

        return resultList;
    }

    // 모든 로컬 메세지 불러오기
    public void LoadLocalMessage()
    {
        // 로컬 메세지를 로드
        localMessageDataList = Utility.LoadDataFromJSON<List<MessageData>>(LOCAL_MESSAGE_FILENAME);

        // 유효하지 않다면
        if (null == localMessageDataList)
        {
            localMessageDataList = new List<MessageData>();
        }

        // 현재 UTC DateTime
        DateTime currDateTimeUtc = DateTime.UtcNow;

        if (null != localMessageDataList)
        {
            for (int i = 0; i < localMessageDataList.Count; ++i)
            {
                MessageData message_data = localMessageDataList[i];
            
                // 남은 시간 : 받은 UTC 시간 + 메세지 정보 남은시간 - 현재 UTC 시간
                DateTime messageTime = new DateTime(message_data.remain_time * TimeSpan.TicksPerSecond);

                // A positive value means the message has not expired yet. Zero or less counts as
                // expired and is dropped.
                double remainSecond = (messageTime - currDateTimeUtc).TotalSeconds;

                // 남은 시간이 남아 있다면
                if (remainSecond > 0)
                {
                    // 전체 메세지 리스트에 저장
                    totalMessageDataList.Add(message_data);
                }
                else
                { 
                    // 들어있으면 지운다.
                    localMessageDataList.Remove(message_data);
                    //삭제될 인덱스를 뒤로 미뤄 다음 게시물이 인덱스가 같다.
                    i--;
                }
            }
        }
        // 수정된 메세지 박스를 로컬에 업데이트
        SaveLocalMessage();
    }

    // 모든 로컬 메세지 저장하기
    public void SaveLocalMessage()
    {
        // 로컬 메세지를 저장
        Utility.SaveDataToJSON(LOCAL_MESSAGE_FILENAME, localMessageDataList);
    }

    /************************************************
  * PROPERTIES
  * **********************************************/
    // 읽지 않은 메세지 개수를 가져온다.
    public int UnreadMessageCount
    {
        get
        {
            // The first read triggers loading, which also adds local messages to the combined
            // list.
            if (null == localMessageDataList)
            {
                LoadLocalMessage();            
            }

            // 저장된 메세지 박스가 없다면
            if (null == totalMessageDataList)
            {
                return 0;
            }

            int unread_count = 0;
            foreach (MessageData message_data in totalMessageDataList)
            {
                if (false == message_data.Read)
                    ++unread_count;
            }

            return unread_count;
        }
    }

    // 로컬 메시지 보관한 개수 가져온다.
    public int LocalMessageCount
    {
        get
        {
            if (null != localMessageDataList)
            {
                return localMessageDataList.Count;
            }
            return 0;
        }
    }

    // 메시지 개수를 가져온다
    public int MessageCount
    {
        get
        {
            if (null == totalMessageDataList)
            {
                return 0;
            }
            else
            {
                return totalMessageDataList.Count;
            }
        }
    }

    /**
     * 서버 스토어지에서 가져온 메세지박스 리스트를 바탕으로 메세지박스 세팅
     */
    public void SetMessageBoxItemsFromServer(List<object> messages)
    {
        Debug.Log("SetMessageBoxItemsFromServer");

        // Clearing first and then reloading local messages rebuilds the list as local messages
        // followed by server messages. Without the clear, repeated server syncs would pile up
        // duplicates.
        RemoveAllMessage();
        LoadLocalMessage();

        // 메세지 데이터 저장
        foreach (Dictionary<string, object> messageData in messages)
        {
            // 메세지 박스 읽기
            int message_type = Convert.ToInt32(messageData["message_type"]);
            // Expects each entry to be a string-keyed dictionary. Entries of another type make the
            // foreach cast throw.
            string message_id = messageData["message_id"] as string;
            // The sender fields stay empty strings when the keys are absent, so later code never
            // sees null from a missing key.
            string user_id = string.Empty;

            // 페이스북 메세지가 아니면 sender_fbid 는 들어오지 않음
            if (messageData.ContainsKey("sender_fbid"))
            {
                user_id = messageData["sender_fbid"] as string;
            }

            string name = string.Empty;

            // 페이스북 메세지가 아니면 sender_fbname 는 들어오지 않음
            if (messageData.ContainsKey("sender_fbname"))
            {
                name = messageData["sender_fbname"] as string;
            }

            string photo_url = string.Empty;

            // 페이스북 메세지가 아니면 sender_fbphoto 는 들어오지 않음
            if (messageData.ContainsKey("sender_fbphoto"))
            {
                photo_url = messageData["sender_fbphoto"] as string;
            }

            // The server sends expiredAt in milliseconds and the value is stored in seconds.
            // Example: 1,700,000,000,000 ms becomes 1,700,000,000 s. Integer division drops any
            // remainder.
            long remain_time = Convert.ToInt64(messageData["expiredAt"]) / 1000;

            // 메세지 expireAt : msec 단위 -> sec 단위로 바꿈

            string meta_data = string.Empty;

            if (messageData.ContainsKey("metadata"))
            {
                meta_data = messageData["metadata"] as string;
            }

            // 기프트 필요한 타입은 기본 정보 넣어준다.            
            int itemtype = -1;
            // -1 marks "no gift data". These values are only passed on for the gift types below.
            int itemindex = -1;
            int displayitemtype = -1;
            int displayitemvalue = -1;

            // 방패 기프트, 광고 라이프 기프트
            if (message_type == (int)MessageData.EMessageType.Gift_Shield
                || message_type == (int)MessageData.EMessageType.Gift_AdLife)
            {
                // Gift types must carry all four item keys. A missing key throws and stops
                // processing the rest of the list.
                itemtype = Convert.ToInt32(messageData["itemtype"]);
                itemindex = Convert.ToInt32(messageData["itemindex"]);
                displayitemtype = Convert.ToInt32(messageData["displayitemtype"]);
                displayitemvalue = Convert.ToInt32(messageData["displayitemvalue"]);

                AddMessage((MessageData.EMessageType)message_type, message_id, user_id, name, photo_url, remain_time, meta_data, itemtype, itemindex, displayitemtype, displayitemvalue);
            }
            else
            {
                // 그 외는 일반 메세지박스 추가   
                AddMessage((MessageData.EMessageType)message_type, message_id, user_id, name, photo_url, remain_time, meta_data);
            }
        }

        Debug.Log("End :: setMessageBoxItemsFromServer ");
    }
}
