/*
 * Holds two ad helpers: a named pair of readiness check and show action, and a cache entry for one
 * Facebook native ad with its icon and cover textures. Callers set NativeAd first, which stamps
 * the entry's age. They then call CheckHasUITexture to decide which images are wanted, and then
 * AdDidLoadedCallback to fetch them through WebTextureCacheManager. The fetch callbacks fill the
 * textures and raise flags that IsTextureDownloadComplete combines. The finalizer hands the
 * textures back to that manager and disposes the ad.
 */
using System;
using System.Threading;
using UnityEngine;
using AudienceNetwork;

public class AdsTemplate
{
    public string name;
    public Func<bool> isReadyFunc;
    public Action showAction;

    public AdsTemplate(string name, Func<bool> isReadyFunc, Action showAction)
    {
        this.name = name;
        this.isReadyFunc = isReadyFunc;
        this.showAction = showAction;
    }
}

public class FacebookNativeAdsCacheData
{
    private NativeAd nativeAd;  //페이스북 기본 광고 객체
    private DateTime cacheTime; //캐시 데이터 생성 시간
    private Texture iconTexture;    //아이콘 텍스처
    private Texture coverTexture;   //커버 텍스처
    /// <summary>
    /// Captured when the entry is constructed. On a thread with no synchronization context this is
    /// null, and the finalizer's cleanup then runs directly on the finalizer thread.
    /// </summary>
    private readonly SynchronizationContext mainContext = SynchronizationContext.Current;

    public bool hasIcon = false;    //아이콘 유무
    public bool hasCover = false;   //커버 유무

    private bool iconDownload = false;  //아이콘 다운로드 상태
    private bool coverDownload = false; //커버 다운로드 상태

    /// <summary>
    /// Runs on the GC finalizer thread at an unpredictable time, and posts the release of scene
    /// objects to the thread that created this entry.
    /// </summary>
    ~FacebookNativeAdsCacheData()
    {
        // The lambda reads the fields when it runs, so it releases whatever textures and ad the
        // entry held at collection time.
        SendOrPostCallback release = _ =>
        {
            if (iconTexture != null)
            {
                SceneSingleton<WebTextureCacheManager>.Instance.RemoveTexture(iconTexture as Texture2D);
            }
            if (coverTexture != null)
            {
                SceneSingleton<WebTextureCacheManager>.Instance.RemoveTexture(coverTexture as Texture2D);
            }
        
            if (nativeAd != null)
            {
                nativeAd.Dispose();
            }
        };
        if (mainContext != null)
        {
            mainContext.Post(release, null);
        }
        else
        {
            release(null);
        }
    }

    public NativeAd NativeAd
    {
        get
        {
            return this.nativeAd;
        }
        set
        {
            this.nativeAd = value;
            // Assigning the ad restarts the age, so an entry set 90 seconds ago reports a
            // CacheTimeMinutes of 1.5.
            cacheTime = DateTime.UtcNow;
        }
    }

    public double CacheTimeMinutes
    {
        get
        {
            // If NativeAd was never assigned, cacheTime is DateTime.MinValue, and the age is very
            // large.
            return (DateTime.UtcNow - cacheTime).TotalMinutes;
        }
    }

    public Texture IconTexture
    {
        get
        {
            return iconTexture;
        }
    }
    public Texture CoverTexture
    {
        get
        {
            return coverTexture;
        }
    }

    //아이콘, 커버이미지 전부 다운로드 됐는지 아닌지 판단
    public bool IsTextureDownloadComplete
    {
        get
        {
            if (iconDownload && coverDownload)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// This must run before AdDidLoadedCallback, because hasIcon and hasCover decide which
    /// downloads that method starts.
    /// </summary>
    public void CheckHasUITexture(FacebookNativeAds adsObject)
    {
        if (adsObject.iconTexture != null)
        {
            hasIcon = true;
        }
        else
        {
            hasIcon = false;
        }

        if (adsObject.coverTexture != null)
        {
            hasCover = true;
        }
        else
        {
            hasCover = false;
        }
    }

    public void IconTextureCallback(Texture2D texture)
    {
        // A null texture leaves the flag false, so IsTextureDownloadComplete stays false for this
        // entry.
        if (texture != null)
        {
            iconTexture = texture;
            iconDownload = true;
        }
    }

    public void CoverTextureCallback(Texture2D texture)
    {
        if (texture != null)
        {
            coverTexture = texture;
            coverDownload = true;
        }
    }

    //광고가 로드 됐을때 호출할 함수
    public void AdDidLoadedCallback()
    {
        // An image that isn't wanted counts as downloaded, so completeness depends only on the
        // textures actually requested.
        if (hasIcon)
        {
            SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(nativeAd.IconImageURL, IconTextureCallback);
        }
        else
        {
            iconDownload = true;
        }

        if (hasCover)
        {
            SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(nativeAd.CoverImageURL, CoverTextureCallback);
        }
        else
        {
            coverDownload = true;
        }
    }
}
