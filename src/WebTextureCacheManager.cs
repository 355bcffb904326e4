/*
 * Serves textures for URLs from three tiers: an in-memory dictionary, PNG files in
 * Application.persistentDataPath named by the MD5 hex of the URL, and a WWW download. A request
 * for a URL that is already loading only adds its callback to the shared callback dictionary, and
 * all callbacks for that URL run when the single load finishes. Downloads and file loads each run
 * at most MaxtCoroutineCount coroutines at once; extra URLs wait in FIFO lists, and a finishing
 * coroutine starts the next one. The dictionaries are created in Start, so GetTexture must not be
 * called before Start has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Security.Cryptography;
using System.Text;

public class WebTextureCacheManager : SceneSingleton<WebTextureCacheManager>
{
    private Dictionary<string, Texture2D> textureCacheDict; // 로드한 텍스쳐들의 dictionary
    private Dictionary<string, List<WebTextureCacheCallback>> reqeustTextureCallbackDict; // 요청된 텍스쳐로드에 대한 callback 함수들
    private List<string> waitingJobList; // 다음 다운로드를 처리하기 위한 리스트 FIFO
    private List<string> waitingLoadingJobList; // 다음 로딩을 처리하기 위한 리스트 FIFO
    private int CurrentCoroutineCount; // 현재 진행중인 로딩 Coroutine 갯수
    private int CurrentLoadingCoroutineCount; // 현재 진행중인 파일 로딩 Coroutine 갯수
    private int MaxtCoroutineCount = 3; // 최대 동시에 처리될 수 있는 Coroutine 갯수

    void Awake()
    {
        WebTextureCacheManager[]	yetAnotherInstances = (WebTextureCacheManager[])FindObjectsOfType(typeof(WebTextureCacheManager));
        // A duplicate from a later scene is destroyed at once, so the persistent instance keeps
        // its cache and queues.
        if( 1 < yetAnotherInstances.Length ) {
            DestroyImmediate(gameObject);
            return;
        }

        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);
    }

	void Start ()
	{
		this.textureCacheDict = new Dictionary<string, Texture2D> ();
		this.reqeustTextureCallbackDict = new Dictionary<string, List<WebTextureCacheCallback>> ();
		this.waitingJobList = new List<string>();
		this.waitingLoadingJobList = new List<string>();
		this.CurrentCoroutineCount = 0;
		this.CurrentLoadingCoroutineCount = 0;
	}
	
	void Update ()
	{
	
	}

    /// <summary>
    /// Drops queued downloads that have not started, along with their callbacks, which are then
    /// never invoked; running downloads and queued file loads are not touched.
    /// </summary>
    public void RemoveWaitingJob()
    {
        foreach (string url in this.waitingJobList)
            this.reqeustTextureCallbackDict.Remove(url);
        this.waitingJobList.Clear();
    }

	public void AddTexture (String url, Texture2D texture)
	{
		if (textureCacheDict == null)
			return;
		// Dictionary.Add throws if the URL is already cached.
		textureCacheDict.Add (url, texture);
	}

	public void RemoveTexture (String url)
	{
		if (this.textureCacheDict.ContainsKey (url)) {
			Texture2D texture = this.textureCacheDict [url];
			if (texture != null) {
				// DestroyImmediate frees the texture at once, so anything still holding it is left
				// with a destroyed object.
				GameObject.DestroyImmediate (texture);
			}
			this.textureCacheDict.Remove (url);
		}
  }

  public  void RemoveAllTexture ()
  {
    foreach (Texture2D texture in this.textureCacheDict.Values) {
      GameObject.DestroyImmediate(texture);
    }
    this.textureCacheDict.Clear();
    System.GC.Collect();
  }

	public void RemoveTexture (Texture2D texture)
	{
		if (texture == null)
			return;

		string key = String.Empty;
		// The URL is found by a linear search over the cached values, and the first match is used.
		foreach (KeyValuePair<string, Texture2D> kvp in this.textureCacheDict) {
			if (kvp.Value == texture) {
				key = kvp.Key;
				break;
			}
		}

        if (texture !=null)
			GameObject.DestroyImmediate(texture,true);
		this.RemoveTexture(key);
	}

	public void GetTexture (String url, WebTextureCacheCallback callback)
	{
		// A cached texture is handed back at once; a null callback is simply not invoked.
		if (textureCacheDict.ContainsKey (url)) {
			if (callback != null)
				callback.Invoke (textureCacheDict [url]);
		} else {
			// The file name is the 32-character MD5 hex of the URL, so the same URL always maps to
			// the same file.
			String filename = this.MD5Sum (url);
			String path = Application.persistentDataPath + "/" + filename;
			if (System.IO.File.Exists (path)) {
				LoadTextureFromFile (path, url, callback);
			} else {
				DownloadImage (url, callback);
			}
		}
	}

	/**
	 * On-demand로 이미지를 다운로드 받는데, 2개 이상의 요청이 오는 경우 대기하도록 한다.
	 */ 
	private void DownloadImage (String url, WebTextureCacheCallback callback)
	{
		
		// The first request for a URL creates its callback list and starts the work; later
		// requests only join that list and return.
		if (!this.reqeustTextureCallbackDict.ContainsKey (url)) {
			List<WebTextureCacheCallback> callbackList = new List<WebTextureCacheCallback> ();
			callbackList.Add (callback);
			this.reqeustTextureCallbackDict.Add (url, callbackList);
		} else {
			List<WebTextureCacheCallback> callbackList = this.reqeustTextureCallbackDict [url];
			callbackList.Add (callback);
			return;
		}

		// With three downloads running, a fourth URL waits in waitingJobList until one of them
		// finishes.
		if (this.CurrentCoroutineCount < this.MaxtCoroutineCount) {
			StartCoroutine (coDownloadImage (url));
		} else {
			this.waitingJobList.Add (url);
		}
	}

	private IEnumerator coDownloadImage (String url)
	{
		
		CurrentCoroutineCount++;
		using (WWW www = new WWW( url )) {
			yield return www;
			
			// A null or empty error counts as success; on failure, every waiting callback receives
			// null.
			Texture2D texture = (www.error == null || www.error == String.Empty) ? www.texture : null;
			if (this.reqeustTextureCallbackDict.ContainsKey (url)) {
				List<WebTextureCacheCallback> callbackList = this.reqeustTextureCallbackDict [url];
                foreach (WebTextureCacheCallback callback in callbackList) {
                    if (www.error != null && www.error != String.Empty) {
					    callback.Invoke (null);
                    }
                    else {
                        callback.Invoke(texture);
                    }
				}
				callbackList.Clear ();
				this.reqeustTextureCallbackDict.Remove (url);
			}
			// Only successful downloads are cached and written to disk, so a failed URL is
			// downloaded again on the next request.
			if (www.error == null || www.error == String.Empty) {
				this.AddTexture (url, texture);
				String filename = MD5Sum (url);
				this.SaveFile (texture, filename);
			}
			// The slot is freed before waiting one frame, so ProcessNextJob finds room and starts
			// at most one queued URL.
			CurrentCoroutineCount--;
			yield return null;
			
			ProcessNextJob ();
		}
	}

	private void ProcessNextJob ()
	{
		if (this.CurrentCoroutineCount < this.MaxtCoroutineCount &&
            this.waitingJobList.Count > 0) {
			string url = this.waitingJobList [0];
			this.waitingJobList.RemoveAt (0);
			StartCoroutine (this.coDownloadImage (url));
		}
	}

	private void LoadTextureFromFile (String path, String key, WebTextureCacheCallback callback)
	{
		
		// Uses the same callback dictionary as downloads, so while either kind of load is pending
		// for a URL, a new request joins it.
		if (!this.reqeustTextureCallbackDict.ContainsKey (key)) {
			List<WebTextureCacheCallback> callbackList = new List<WebTextureCacheCallback> ();
			callbackList.Add (callback);
			this.reqeustTextureCallbackDict.Add (key, callbackList);
		} else {
			List<WebTextureCacheCallback> callbackList = this.reqeustTextureCallbackDict [key];
			callbackList.Add (callback);
			return;
		}

		if (this.CurrentLoadingCoroutineCount < this.MaxtCoroutineCount) {
			StartCoroutine (this.coLoadTextureFromFile (path, key));
		} else {
			this.waitingLoadingJobList.Add (key);
		}
	}

	private IEnumerator coLoadTextureFromFile (String path, String key)
	{
		
		CurrentLoadingCoroutineCount++;
		using (WWW www = new WWW( "file://" + path )) {
			yield return www;
			
			Texture2D texture = www.texture;
			if (this.reqeustTextureCallbackDict.ContainsKey (key)) {
				List<WebTextureCacheCallback> callbackList = this.reqeustTextureCallbackDict [key];
  			    foreach (WebTextureCacheCallback callback in callbackList) {
					callback.Invoke (texture);
				}
				callbackList.Clear ();
				this.reqeustTextureCallbackDict.Remove (key);
			}
			// The loaded texture goes into the memory cache, so the next GetTexture for this URL
			// does not read the disk.
			this.AddTexture (key, texture);

			CurrentLoadingCoroutineCount--;
			
			// The next queued file load starts half a second later, through Invoke, which calls
			// the method by name.
			Invoke("ProcessNextLoadingJob",0.5f);
		}
	}

	private void ProcessNextLoadingJob ()
	{
		if (this.CurrentLoadingCoroutineCount < this.MaxtCoroutineCount &&
			this.waitingLoadingJobList.Count > 0) {
			// The queue holds URLs, so the file path is rebuilt from the MD5 name the same way
			// GetTexture builds it.
			string url = this.waitingLoadingJobList [0];
			this.waitingLoadingJobList.RemoveAt (0);
			String filename = MD5Sum (url);
			String path = Application.persistentDataPath + "/" + filename;
			StartCoroutine (this.coLoadTextureFromFile (path, url));
		}
	}

    private void SaveFile(Texture2D texture, String filename)
    {
        // File.WriteAllBytes replaces any file that already has this name.
        byte[] pngData = texture.EncodeToPNG();
    	System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + filename, pngData);
    }

    private string MD5Sum(string strToEncrypt) {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";
        for (int i = 0; i < hashBytes.Length; i++) {
            // Each hash byte becomes two lowercase hex digits, e.g. 10 gives "a", padded to "0a";
            // 16 bytes give 32 characters, so the final PadLeft leaves the string unchanged.
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
