/*
 * Static helpers shared by the UI and game code. They turn NGUI screen and touch coordinates into
 * centred window units, read XML values with fallback defaults, and persist values, lists and
 * dictionaries as UTF-8 text through NGUITools. A self-replacing delegate checks for an Amazon
 * device once and then reuses the cached answer. The file also parses the per-chapter map guide
 * text assets and maps between item categories and EItemUID values. The cached UIRoot and camera
 * lookups feed WindowSize, and WindowSize feeds every coordinate conversion below.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class Utility
{
    private static UIRoot uiRoot;
    /// <summary>
    /// Looked up with FindObjectOfType only while the cache is null. Unity reports a destroyed
    /// object as null, so after the root is destroyed the next call searches again.
    /// </summary>
    public static UIRoot UIRoot
    {
        get
        {
            if (uiRoot == null)
            {
                uiRoot = GameObject.FindObjectOfType(typeof(UIRoot)) as UIRoot;
            }
            return uiRoot;
        }
    }

    private static Camera mainCamera;
    /// <summary>
    /// Caches whichever Camera FindObjectOfType returns first, which need not be Camera.main.
    /// PositionInScreen relies on this camera for its viewport conversion.
    /// </summary>
    public static Camera MainCamera
    {
        get
        {
            if( mainCamera == null )
            {
                mainCamera = GameObject.FindObjectOfType(typeof(Camera)) as Camera;
            }
            return mainCamera;
        }
    }

    /// <summary>
    /// Width is derived from the screen's aspect ratio at NGUI's fixed manualHeight. For example,
    /// manualHeight 800 on a 1080x1920 screen gives 1080*800/1920 = 450, so the size is (450, 800).
    /// Without a UIRoot the result is (0, 0).
    /// </summary>
    public static Vector2 WindowSize
    {
        get
        {
            if (UIRoot != null)
            {
                //NGUI Window는 상수로 사용되므로, 폰 정보로부터 계산해서 보냄.
                float height = UIRoot.manualHeight;
                float resolution = Screen.width * height / Screen.height;

                Vector2 size = new Vector2(resolution,height);
                return size;
            }
            else return Vector2.zero;
        }
    }

    /// <summary>
    /// Three quarters of the window height, for example 600 when the height is 800.
    /// </summary>
    public static float defaultMaxWidth
    {
        get
        {
            return WindowSize.y * 0.75f;
        }
    }

    /// <summary>
    /// Window width relative to a 480-unit base, for example 450/480 = 0.9375.
    /// </summary>
    public static float WindowScaleFactor
    {
        get
        {
            //NOTE: hard-coded klutz Window size
            return WindowSize.x/480;
        }
    }
    
    /// <summary>
    /// Filled in by CheckAmazonDevice on the first query only, and read by AmazonDevice afterwards.
    /// </summary>
    private static bool isAmazonDevice = false;
    
    public static bool IsAmazonDevice
    {
        get
        {
            return IsAmazonDeviceFunc();
        }
    }

    /// <summary>
    /// Runs once: logs the device info, sets the flag when deviceModel contains "Amazon", and then
    /// points IsAmazonDeviceFunc at AmazonDevice, so later queries skip the logging and the string
    /// check.
    /// </summary>
    private static bool CheckAmazonDevice()
    {
        Debug.Log(string.Format("SystemInfo [ deviceModel : {0}, deviceName : {1}, deiveType: {2} ]", SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType));
        
        if(SystemInfo.deviceModel.Contains("Amazon"))
        {
            isAmazonDevice = true;
        }

        IsAmazonDeviceFunc = AmazonDevice;
        return isAmazonDevice;
    }

    private static bool AmazonDevice()
    {
        return isAmazonDevice;
    }


    /// <summary>
    /// Starts at the checking function and is replaced after the first call. Static initializers
    /// run in textual order, so isAmazonDevice is already set when this one runs.
    /// </summary>
    private static System.Func<bool> IsAmazonDeviceFunc = CheckAmazonDevice;

    /// <summary>
    /// Persisted dictionaries look like "k,v^k,v^" and lists like "a,b,". Keys, values and items
    /// must not contain either divider, or they will be split apart on load.
    /// </summary>
    private static char itemDivider = '^';
    private static char objectDivider = ',';

    /// <summary>
    /// Uses the current NGUI touch when there is one, and otherwise falls back to the last recorded
    /// touch position, then converts the result to centred window units.
    /// </summary>
    public static Vector2 TouchedPosition()
    {
        Vector2 touchedPosition = UICamera.lastTouchPosition;
        if( UICamera.currentTouch != null )
        {
            touchedPosition = UICamera.currentTouch.pos;
        }

        Vector2 positionInScreen = PositionInScreen(touchedPosition);
        return positionInScreen;
    }


    /// <summary>
    /// Loads a TextAsset from Resources and wraps its raw bytes in a stream.
    /// </summary>
    public static System.IO.MemoryStream GetMemoryStreamAt(string _path)
    {
        TextAsset textAsset = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
        System.IO.MemoryStream ms = new System.IO.MemoryStream(textAsset.bytes);
        return ms;
    }

    public static System.IO.MemoryStream GetMemoryStreamWithString( string _s )
    {
        byte[] arr = System.Text.Encoding.UTF8.GetBytes(_s);
        System.IO.MemoryStream ms = new System.IO.MemoryStream(arr);
        return ms;
    }

    /// <summary>
    /// Same Resources loading as GetMemoryStreamAt, then parsed as XML.
    /// </summary>
    public static System.Xml.XmlNodeList GetXmlNodeListAt( string _path, string nodeName )
    {
        TextAsset textAsset = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
        System.IO.MemoryStream ms = new System.IO.MemoryStream(textAsset.bytes);
    
        return GetXmlNodeListWithStream(ms, nodeName);
    }

    public static System.Xml.XmlNodeList GetXmlNodeListWithString( string _s, string nodeName )
    {
        byte[] arr = System.Text.Encoding.UTF8.GetBytes(_s);
        System.IO.MemoryStream ms = new System.IO.MemoryStream(arr);

        return GetXmlNodeListWithStream(ms, nodeName);
    }

    /// <summary>
    /// Both resolvers are set to null, so external DTDs and entities are not fetched while loading.
    /// GetElementsByTagName returns every element with that name at any depth, in document order.
    /// </summary>
    public static System.Xml.XmlNodeList GetXmlNodeListWithStream( System.IO.MemoryStream _stream, string nodeName )
    {
        System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(_stream);
        reader.XmlResolver = null;

        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
        xml.XmlResolver = null;
        xml.Load(reader);

        System.Xml.XmlNodeList nodeList = xml.GetElementsByTagName(nodeName);
        return nodeList;
    }
    
    /// <summary>
    /// Converts a screen pixel position to viewport space, shifts it so the screen centre is (0,
    /// 0), and scales it to WindowSize. With a 450x800 window, viewport (0.75, 0.25) becomes
    /// (0.25*450, -0.25*800) = (112.5, -200).
    /// </summary>
    private static Vector2 PositionInScreen( Vector2 _pos )
    {
        Vector2 positionInScreen = Vector2.zero;
        
        Vector2 windowSize = WindowSize;
        Vector3 viewportBasedPosition = MainCamera.ScreenToViewportPoint(_pos);
        viewportBasedPosition.x -= 0.5f;
        viewportBasedPosition.y -= 0.5f;
        
        positionInScreen.x = windowSize.x * viewportBasedPosition.x;
        positionInScreen.y = windowSize.y * viewportBasedPosition.y;

        return positionInScreen;
    }

    /// <summary>
    /// Desktop and editor builds report the single mouse position. Android and iPhone report one
    /// entry per active touch, so the list is empty when no finger is down.
    /// </summary>
    public static List<Vector2> AllTouchedPosition()
    {
        List<Vector2> touchedPosition = new List<Vector2>();

        if ((Application.platform != RuntimePlatform.Android) && (Application.platform != RuntimePlatform.IPhonePlayer))
        {
            Vector3 mousePosition = Input.mousePosition;
            touchedPosition.Add(PositionInScreen(mousePosition));
        }
        else
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Vector2 touchPosition = Input.GetTouch(i).position;
                touchedPosition.Add(PositionInScreen(touchPosition));
            }
        }

        return touchedPosition;
    }
    
    /// <summary>
    /// Returns 0 for a null node or key (logged as an error), for a missing child element, and for
    /// text that int.Parse rejects. A stored 0 therefore can't be told apart from a failure; use
    /// XmlHasKey for that.
    /// </summary>
    public static int XmlParseInt(System.Xml.XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");

            return 0;    
        }
        if (!XmlHasKey(_node, _key))
        {
            return 0;
        }

        try{
            int value = int.Parse(_node[_key].InnerText);
            return value;
        }
        catch( System.Exception e )
        {
        }
        
        return 0;
    }
    

    /// <summary>
    /// Forwards only when a DebugPanel instance exists; otherwise the message is dropped.
    /// </summary>
    public static void Log (string str)
	{
        if(DebugPanel.Instance != null)
        {
            DebugPanel.Instance.Log(str);
        }
	}
    
    /// <summary>
    /// Same fallback-to-0 rules as XmlParseInt, but for floats.
    /// </summary>
    public static float XmlParseFloat(System.Xml.XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");
            return 0;
        }
        if (!XmlHasKey(_node, _key))
        {
            return 0;
        }
        
        try{
            // float.Parse uses the invariant culture, so '.' is the decimal separator regardless
            // of the device locale.
            float value = float.Parse(_node[_key].InnerText, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }
        catch( System.Exception e )
        {
        }
        
        return 0;
    }

    /// <summary>
    /// Reads the value as an integer, so any nonzero number is true. Text such as "true" fails int
    /// parsing, becomes 0, and so reads as false.
    /// </summary>
    public static bool XmlParseBool(System.Xml.XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");
            return false;
        }
        if (!XmlHasKey(_node, _key))
        {
            return false;
        }
        
        int parsedValue = XmlParseInt(_node, _key);
        if( parsedValue == 0 )
            return false;
            
        return true;
    }

    /// <summary>
    /// Null arguments, a missing key, or a failed read all yield "-". That sentinel is what
    /// isParsedStringValid and CharListFromString test for.
    /// </summary>
    public static string XmlParseString(System.Xml.XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            return "-";
        }
        string result = null;
        
        if (!XmlHasKey(_node, _key))
        {
            return "-";
        }

        try{
            result = _node[_key].InnerText;    
            return result;
        }
        catch( System.Exception e )
        {
            Debug.LogWarning ("IN THAT KEY : " + _key + " / NODE : " + _node);
            result = "-";
        }

        return result;   
    }

    /// <summary>
    /// True only when _node has a direct child element named _key. The XmlNode indexer looks at
    /// child elements, not attributes.
    /// </summary>
    public static bool XmlHasKey(System.Xml.XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            return false;
        }
        if (_node[_key] == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rejects null, the empty string, and the "-" sentinel returned by XmlParseString.
    /// </summary>
    public static bool isParsedStringValid(string _value)
    {
        if (_value == null)
            return false;

        if( _value.Equals( string.Empty ) )
            return false;

        if( _value.Equals( "-" ) )
            return false;

        return true;
    }

    /// <summary>
    /// Reads the string in chunks of _row characters and writes them in reverse chunk order. With
    /// "abcdef", _row 2 and _col 3, chunk "ab" goes to indices 4-5, "cd" to 2-3 and "ef" to 0-1,
    /// giving "efcdab". Targets at or past the string length are skipped, so shorter input leaves
    /// '\0' gaps. Chunks past the first column keep overwriting indices 0.._row-1.
    /// </summary>
    public static char[] CharListFromString( string _s, int _row, int _col )
    {
        if( _s.Equals("-") )
        {
            return null;
        }

        char[] charList = new char[_s.Length];

        int row = 0;
        int col = _col - 1;

        for(int i=0; i<_s.Length;i++)
        {
            int index = col * _row + row;
            char c = _s.ToCharArray()[i];

            if( index < _s.Length )
            {
                charList[index] = c;
            }

            row++;

            if( row >= _row )
            {
                row = 0;
                col--;
                
                if(col < 0 )
                {
                    col = 0;
                }
            }
        }

        return charList;
    }
    
    /// <summary>
    /// Splits on commas and keeps only the pieces that parse as integers, so "3,x,5" gives the
    /// values 3 and 5. Numbers are converted with Enum.ToObject without checking that they name a
    /// defined member.
    /// </summary>
    public static List<T> EnumListFromString<T>( string _data )
    {
        List<T> enumList = new List<T>();

        string[] strList = _data.Split( ',' );

        foreach( string s in strList )
        {
            int num = 0;
            if(int.TryParse(s, out num)) {
                T enumData = (T) System.Enum.ToObject(typeof(T), num);
                enumList.Add(enumData);
            }
        }

        return enumList;
    }

    #region JSON으로 저장/로드

    /// <summary>
    /// When nothing is stored, returns default(T), which is null for reference types, rather than a
    /// new T. Logs the whole raw JSON before deserializing.
    /// </summary>
    public static T LoadDataFromJSON<T>(string path) where T : new()
    {
        string dataStr = loadString(path);

        if (dataStr == null)
        {
            return default(T);
        }

        Debug.Log(dataStr);

        T data = RenlavioJSON.Json.Deserialize<T>(dataStr);
        return data;
    }

    /// <summary>
    /// Returns false without writing anything if serialization yields null.
    /// </summary>
    public static bool SaveDataToJSON(string path, object obj)
    {
        string dataStr = RenlavioJSON.Json.Serialize(obj);

        if (dataStr == null)
        {
            return false;
        }

        saveString(path, dataStr);

        return true;
    }

    #endregion

    #region dictionary
    /// <summary>
    /// A missing file gives an empty dictionary. The trailing '^' written by saveDictionary
    /// produces an empty last item; its empty first element short-circuits the check, so
    /// elements[1] is never read for it. A duplicate key makes Dictionary.Add throw.
    /// </summary>
    public static Dictionary<TKey, TValue> loadDictionary<TKey, TValue>( string _path )
    {
        Dictionary<TKey, TValue> newDic = new Dictionary<TKey, TValue>();
        
        string loaded = loadString( _path );

        if( loaded == null )
        {
            return newDic;
        }

        string[] itemList = loaded.Split( itemDivider );

        foreach( string item in itemList )
        {
            string[] elements = item.Split( objectDivider );
            if( !string.IsNullOrEmpty( elements[0] ) && !string.IsNullOrEmpty( elements[1] ) )
            {
                TKey key = parseValue<TKey>(elements[0]);
                TValue value = parseValue<TValue>(elements[1]);
                newDic.Add( key, value );
            }
        }
        
        return newDic;
    }

    /// <summary>
    /// Writes every pair as "key,value^", including after the last pair. Both sides are stored with
    /// ToString, and parseValue reads them back.
    /// </summary>
    public static bool saveDictionary<TKey,TValue>( string _path,  Dictionary<TKey,TValue> _dic )
    {
        string value = string.Empty;

        foreach( TKey key in _dic.Keys )
        {
            TValue dicValue = _dic[ key ];
            value += key.ToString() + objectDivider.ToString() + dicValue.ToString() + itemDivider.ToString() ;
        }

        return saveString(_path, value);
    }

    #endregion

    #region list
    /// <summary>
    /// The trailing comma from saveList leaves an empty item, which is skipped. An item that fails
    /// to parse is logged and dropped, and the remaining items still load.
    /// </summary>
    public static List<T> loadList<T>( string _path )
    {
        List<T> newList = new List<T>();
        
        string loaded = loadString( _path );
        
        if( loaded == null )
        {
            return newList;
        }

        string[] itemList = loaded.Split( objectDivider );

        foreach( string item in itemList )
        {
            if( !string.IsNullOrEmpty( item ) )
            {
                T key = default(T);
                try{
                    key = parseValue<T>( item );
                    newList.Add( key );
                }catch( System.Exception e)
                {
                    Debug.LogWarning( e + ": NO " + item + " IS THERE" );
                }
            }
        }

        return newList;
    }

    /// <summary>
    /// Each item is written as ToString plus a comma, so a list of 1 and 2 becomes "1,2,".
    /// </summary>
    public static bool saveList<T>( string _path,  List<T> _list )
    {
        string value = string.Empty;

        foreach( T item  in _list )
        {
            value += item.ToString() + objectDivider.ToString() ;
        }

        return saveString(_path, value);
    }

    #endregion

    #region load/save util
    /// <summary>
    /// Returns null when NGUITools.Load returns no bytes; otherwise decodes the bytes as UTF-8.
    /// </summary>
    private static string loadString( string _path )
    {
        byte[] bytes = NGUITools.Load( _path );

        if( _path == null || bytes == null )
        {
            return null;
        }

        string value = System.Text.Encoding.UTF8.GetString( bytes );

        return value;
    }

    /// <summary>
    /// Returns null for a null key or a key that PlayerPrefs doesn't have, so a stored empty string
    /// is still distinguishable from a missing key.
    /// </summary>
    private static string loadStringFromPref( string _key )
    {
        if( _key == null )
        {
            return null;
        }
        
        if( !PlayerPrefs.HasKey( _key ) )
        {
            return null;
        }

        string value = PlayerPrefs.GetString( _key );

        return value;
    }

    /// <summary>
    /// A null _value is passed on to NGUITools.Save as null bytes; resetSavedData depends on this.
    /// </summary>
    private static bool saveString( string _path, string _value )
    {
        if( _path == null )
        {
            return false;
        }

        byte[] bytes = null;
        
        if(_value != null)
        {
            bytes = System.Text.Encoding.UTF8.GetBytes(_value);    
        }

        return NGUITools.Save( _path, bytes );
    }

    private static bool saveStringToPref( string _key, string _value )
    {
        if( _key == null )
        {
            return false;
        }

        PlayerPrefs.SetString( _key, _value );
        return true;
    }
    #endregion


    #region saveUtil
    /// <summary>
    /// True whenever loadString returns any string, including an empty one.
    /// </summary>
    public static bool isValueStored( string _path )
    {
        string loaded = loadString( _path );

        if( loaded == null )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A missing value yields default(T), for example 0 for int or false for bool.
    /// </summary>
    public static T loadValue<T>( string _path ) 
    {
        string loaded = loadString( _path );

        if( loaded == null )
        { 
            return default(T);
        }

        return parseValue<T>(loaded);
    }

    /// <summary>
    /// Stores _value.ToString(). For enums this is the member name, which parseValue turns back
    /// into the enum with Enum.Parse.
    /// </summary>
    public static bool saveValue<T>( string _path, T _value )
    {
        string value = _value.ToString();

        return saveString(_path, value);
    }

    /// <summary>
    /// An empty or null string gives default(T). Enums go through Enum.Parse, which accepts names
    /// or numeric text; any other type goes through Convert.ChangeType. An unconvertible string
    /// throws, and loadList catches that.
    /// </summary>
    private static T parseValue<T>( string _s )
    {
        System.Type t = typeof( T );

        if( string.IsNullOrEmpty( _s )  )
        {
            return default(T);
        }

        if( t.IsEnum )
        {
            return (T)System.Enum.Parse(t, _s);
        }

        return (T)System.Convert.ChangeType(_s, typeof(T));
    }

    /// <summary>
    /// Saves null through saveString, which hands null bytes to NGUITools.Save for this path.
    /// </summary>
    public static bool resetSavedData( string _path )
    {
        return saveString( _path, null );
    }
    #endregion

    /// <summary>
    /// Formats whole seconds as m:ss, for example 125 gives "2:05" and 600 gives "10:00". Minutes
    /// are not capped at 59.
    /// </summary>
    public static string SecondString( int _second )
    {
        int minutes = _second/60;
        int seconds = _second%60;

        string result = minutes.ToString() + ":";
        if( seconds < 10 )
        {
            result += "0";
        }
        result += seconds.ToString();

        return result;
    }

    /// <summary>
    /// Index 0 maps to the first member after each _Start_ marker. For example, BeforeGame 0 gives
    /// -1+0+1 = 0 (BGame_AddMoveCount), InGame 2 gives 99+2+1 = 102 (InGame_RemoveOneColor), and
    /// AfterGame 12 gives 212 (Etc_ResetRoulette). Other and Undefined leave type at -1, which is
    /// _BGame_Start_. The index is not range-checked.
    /// </summary>
    public static EItemUID FindItemType(int _index, EItemCategory _kindType )
    {
        int type = -1;
        if( _kindType == EItemCategory.BeforeGame )
        {
            type = (int)EItemUID._BGame_Start_ + _index + 1;
        }
        else if( _kindType == EItemCategory.InGame )
        {
            type = (int)EItemUID._InGame_Start_ + _index + 1;
        }
        else if( _kindType == EItemCategory.AfterGame )
        {
            type = (int)EItemUID._Etc_Start_ + _index + 1;
        }

        EItemUID itemuid = (EItemUID)type;
        return itemuid;
    }

    /// <summary>
    /// Inverse of FindItemType: InGame_RemoveOneColor (102) gives 102-99-1 = 2. Returns -1 for
    /// Other and Undefined. It does not check that type actually belongs to _kindType.
    /// </summary>
    public static int FindItemIndex( EItemCategory _kindType, EItemUID type )
    {
        if( _kindType == EItemCategory.BeforeGame )
        {
            return (int)type - (int)EItemUID._BGame_Start_ - 1;
        }
        else if( _kindType == EItemCategory.InGame )
        {
            return (int)type - (int)EItemUID._InGame_Start_ - 1;
        }
        else if( _kindType == EItemCategory.AfterGame )
        {
            return (int)type - (int)EItemUID._Etc_Start_ - 1;
        }

        return -1;
    }

    /// <summary>
    /// Every '/' in the text becomes a newline.
    /// </summary>
    public static string lineChangeConvertedString( string _origin )
    {
        string newString = _origin.Replace("/", "\n");

        return newString;
    }

    /// <summary>
    /// Takes the sprite by ref because a non-UITexture widget is swapped for a new UITexture, and
    /// the caller's variable must point at the replacement. Does nothing if either argument is
    /// null.
    /// </summary>
    public static void SafeSetTexture( ref UIBasicSprite basicSprite, Texture texture )
    {
        if( basicSprite == null || texture == null )
        {
            return;
        }

        if( !( basicSprite is UITexture ) )
        {
            basicSprite = ReplaceUISpriteToUITexture( basicSprite );
        }

        basicSprite.mainTexture = texture;
    }

    /// <summary>
    /// Clears the UIButton's tweenTarget on the widget's GameObject, so the button no longer drives
    /// that target's state tweens. Does nothing when there is no UIButton.
    /// </summary>
    public static void DisassemblySpriteWithButton( UIWidget widget )
    {
        UIButton button = widget.gameObject.GetComponent<UIButton>();
        if( button != null )
        {
            button.tweenTarget = null;
        }
    }



    /// <summary>
    /// Only width, height and depth are carried over to the new UITexture. Object.Destroy takes
    /// effect at the end of the frame, so both components exist on the GameObject until then.
    /// </summary>
    public static UITexture ReplaceUISpriteToUITexture( UIBasicSprite basicSprite )
    {
        if( basicSprite == null )
        {
            return null;
        }

        GameObject go = basicSprite.gameObject;
        UIBasicSprite oldSprite = basicSprite;

        UITexture newSprite = go.AddComponent<UITexture>();
        newSprite.width = oldSprite.width;
        newSprite.height = oldSprite.height;
        newSprite.depth = basicSprite.depth;
        
        Object.Destroy(oldSprite);
        return newSprite;
    }


    public static string[] GetMapGuide( int chapter
        , ref string bgTextureName
        , ref List<Vector3> positionList
        , ref Vector3 prevChapterPos
        , ref Vector3 nextChapterPos
        )
    {
        string chapterPath = string.Empty;
        chapterPath = "MapGuide/m_guide_";

        TextAsset textAsset = Resources.Load<TextAsset>( chapterPath + chapter );

        if( textAsset == null )
        {
            return null;
        }

        string text = textAsset.text;
        if( text == null )
        {
            return null;
        }

        string[] lists = text.Split( '\n' );
        bgTextureName = lists[0];
        
        string[] splitted = lists[1].Split(';');
        for( int i=0; i<splitted.Length; i++ )
        {
            string[] splittedPos = splitted[i].Split(',');
            float x = System.Convert.ToSingle(splittedPos[0], System.Globalization.CultureInfo.InvariantCulture);
            float y = System.Convert.ToSingle(splittedPos[1], System.Globalization.CultureInfo.InvariantCulture);

            Vector3 pos = new Vector3(x,y,-10f);
            positionList.Add(pos);
        }

        // Reset before the optional lines are read, so a chapter without them reports (0, 0, 0)
        // instead of the caller's old values.
        prevChapterPos = Vector3.zero;
        nextChapterPos = Vector3.zero;

        if( lists.Length > 2 )
        {
            string prevLine = lists[2];
            if( !string.IsNullOrEmpty( prevLine ) )
            {
                string[] prevSplittedSplitted = prevLine.Split(',');
                float x = System.Convert.ToSingle(prevSplittedSplitted[0], System.Globalization.CultureInfo.InvariantCulture);
                float y = System.Convert.ToSingle(prevSplittedSplitted[1], System.Globalization.CultureInfo.InvariantCulture);
                
                Vector3 prevPos = new Vector3(x,y,-10f);
                prevChapterPos = prevPos;
            }
        }
        if( lists.Length > 3 )
        {
            string nextLine = lists[3];
            if( !string.IsNullOrEmpty( nextLine ) )
            {
                string[] nextSplittedSplitted = nextLine.Split(',');
                float x = System.Convert.ToSingle(nextSplittedSplitted[0], System.Globalization.CultureInfo.InvariantCulture);
                float y = System.Convert.ToSingle(nextSplittedSplitted[1], System.Globalization.CultureInfo.InvariantCulture);
                
                Vector3 nextPos = new Vector3(x,y,-10f);
                nextChapterPos = nextPos;
            }
        }

        return lists;
    }

    public static string[] GetMapGuide( int chapter
        , ref string bgTextureName
        , ref List<Vector3> positionList
        , ref Vector3 prevChapterPos
        , ref Vector3 nextChapterPos
        , ref Vector3 facebookNativeAdPos
        )
    {
        string[] lists = GetMapGuide(chapter, ref bgTextureName, ref positionList, ref prevChapterPos, ref nextChapterPos);

        if( lists == null )
        {
            return null;
        }

        if( lists.Length > 4 )
        {
            string nativeAdLine = lists[4];
            if( !string.IsNullOrEmpty( nativeAdLine ) )
            {
                string[] nativeAdSplittedSplitted = nativeAdLine.Split(',');
                float x = System.Convert.ToSingle(nativeAdSplittedSplitted[0], System.Globalization.CultureInfo.InvariantCulture);
                float y = System.Convert.ToSingle(nativeAdSplittedSplitted[1], System.Globalization.CultureInfo.InvariantCulture);
                
                Vector3 nextPos = new Vector3(x,y,-10f);
                facebookNativeAdPos = nextPos;
            }
        }

        return lists;
    }

    /// <summary>
    /// Swaps each slot with a slot drawn from the whole list; Random.Range's integer maximum is
    /// exclusive. An empty or one-item list is left as it is.
    /// </summary>
    public static void ShuffleList<T>(List<T> list)
    {
        for(int i=0; i<list.Count; i++)
        {
            int randIndex = UnityEngine.Random.Range(0, list.Count);

            T temp = list[i];
            list[i] = list[randIndex];
            list[randIndex] = temp;
        }
    }
    
    /// <summary>
    /// Records each distinct non-empty key once, with value 1, in the JSON dictionary
    /// "localization_count", and then rewrites "localization_count_list" as the sorted key list. A
    /// key already present returns immediately, so both files are written only when the key is new.
    /// </summary>
    public static void SaveLocal(string key)
    {
        if( string.IsNullOrEmpty( key ) )
        {
            return;
        }

        string path = "localization_count";
        string keyPath = "localization_count_list";

        Dictionary<string, int> countDic = LoadDataFromJSON<Dictionary<string, int>>(path);

        if( countDic == null )
        {
            countDic = new Dictionary<string, int>();
        }

        if( countDic.ContainsKey( key ) )
        {
            return;
        }
        else
        {
            countDic.Add( key, 1 );
            SaveDataToJSON(path, countDic);

            List<string> keyList = new List<string>(countDic.Keys);
            keyList.Sort();
            SaveDataToJSON(keyPath, keyList);
        }
    }

    /// <summary>
    /// Extension form of ShuffleList, with the same swap-with-any-index loop.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for(int i=0; i<list.Count; i++)
        {
            int randIndex = UnityEngine.Random.Range(0, list.Count);
            
            T temp = list[i];
            list[i] = list[randIndex];
            list[randIndex] = temp;
        }
    }


    /// <summary>
    /// Includes inactive children. Only MonoBehaviours and Colliders are toggled; other component
    /// types returned for the given type, such as Renderers, are left unchanged.
    /// </summary>
    public static void SetEnabledComponentsInChildren(this GameObject go, System.Type type, bool enabled)
    {
        Component[] components = go.GetComponentsInChildren(type, true);

        for (int i = 0; i < components.Length; i++)
        {
            MonoBehaviour script = components[i] as MonoBehaviour;

            if (script != null)
            {
                script.enabled = enabled;
            }
            else
            {
                Collider collider = components[i] as Collider;

                if (collider != null)
                {
                    collider.enabled = enabled;
                }
            }
        }
    }

    /// <summary>
    /// Treats a screen diagonal of 6.8 inches or more as a tablet.
    /// </summary>
    public static bool isTablet
    {
        get
        {
            return DisplayMetricsAndroid.Inches >= 6.8f;
        }
    }

    /// <summary>
    /// Returns a constant, so every check of this property takes the same branch.
    /// </summary>
    public static bool IS_CANVAS_VERSION
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Returns a constant, so every check of this property takes the same branch.
    /// </summary>
    public static bool USE_NEW_SERVER
    {
        get
        {
            return true;
        }
    }
}
