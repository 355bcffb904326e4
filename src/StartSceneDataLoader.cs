/*
 * Loads the start scene's data files, keeping the start button disabled until all are ready. Start
 * reads each file from local storage first. If any file is missing, every file is downloaded
 * instead, each in its own coroutine. Successful downloads are saved locally. A shared counter
 * enables the button and starts the BGM once the last download finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartSceneDataLoader : MonoBehaviour
{
    public UIButton startButton ;
    public string[] dataFileNameList;
    private int loadCount = 0;
    public AudioClip bgm;

    void playBGM()
    {
        // Adds a new AudioSource each time it is called.
        AudioSource asBGM = gameObject.AddComponent<AudioSource>();
        asBGM.clip = bgm;
        asBGM.Play();
    }

    void Start()
    {
        if (loadSavedXMLData() == false)
        {
            CGLog.Normal("Load Data First");
            dataLoadBegan();
        }
        else
        {
            playBGM();
        }
    }

    bool loadSavedXMLData()
    {
        foreach (string filename in dataFileNameList)
        {
                byte[] bytes = NGUITools.Load(filename);
                // Stops at the first missing file, which triggers a full download. Files read
                // before it have already been processed. An empty list returns true.
                if (bytes == null)
                    return false;

                string txt = System.Text.Encoding.UTF8.GetString(bytes);
                loadGameDataManagerWithSrc(filename, txt);
        }
        return true;
    }

    public void dataLoadBegan()
    {
        startButton.isEnabled = false;
        // The counter must be set before any coroutine starts, because each coroutine decrements
        // it when it finishes.
        loadCount = dataFileNameList.Length;

        foreach (string filename in dataFileNameList)
            StartCoroutine("dataLoad", filename);
    }

    void dataLoadEnded()
    {
        startButton.isEnabled = true;

        playBGM();
    }

    IEnumerator dataLoad( object _obj )
    {
        string src = "http://mapdata.example/map/" + _obj.ToString() + ".xml";
        WWW url = new WWW( src );

        yield return url;

        loadGameDataManagerWithSrc( _obj.ToString(), url.text );

        // Bytes are saved locally only when there is no error and the body is non-empty, so a
        // failed download is retried on the next start.
        if( string.IsNullOrEmpty( url.error ) && url.bytes != null && url.bytes.Length > 0 )
            NGUITools.Save( _obj.ToString(), url.bytes );

        loadCount--;

        CGLog.Normal(loadCount + " / " + _obj);
        // Runs once, after the last file finishes.
        if (loadCount == 0)
        {
            dataLoadEnded();
        }
    }

    void loadGameDataManagerWithSrc( string _src, string _data )
    {
        int idx = 0;
        // Finds the position of _src in dataFileNameList, stopping at the first match. If _src is
        // absent, idx ends equal to the list length.
        foreach( string str in dataFileNameList )
        {
            if( str.Equals( _src ) == true )
            {
                break;
            }
            idx++;
        }
    }
}
