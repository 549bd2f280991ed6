/*
 * A list row for one announcement: a click plays a button sound and passes the row's info to
 * ClickAct, and reading banner starts a load whose texture reaches listeners through
 * onBannerDownloaded. OnDestroy cancels and disposes downloader when one is set.
 */
using System;
using UnityEngine;

public class AnnouncementChild : MonoBehaviour
{
    public AnnouncementInfo info;
    public GameObject ClickObj;
    public UISprite KindSp;
    public UILabel KindLbl;
    public UILabel InfoLbl;
    public Action<AnnouncementInfo> ClickAct;

    public event Action<Texture2D> onBannerDownloaded;

    private HttpClient downloader;
    private Texture2D cachedBanner;

    void Start()
    {
        // Hooked in Start, so ClickObj must be assigned before the row's first frame.
        UIEventListener.Get(ClickObj).onClick += DoClick;
    }

    public Texture2D banner
    {
        get
        {
            // A load starts only when no banner is cached and info names one, and each read
            // meeting those conditions starts another load.
            if (!(cachedBanner) && info != null && !string.IsNullOrEmpty(info.banner))
            {
                AssetLoader.loadBanner(info.banner, (texture) =>
                {
                    if (texture && onBannerDownloaded != null)
                        onBannerDownloaded(texture);
                });
            }
            return cachedBanner;
        }
    }

    void DoClick(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        if (ClickAct != null)
            ClickAct(info);
    }

    void OnDestroy()
    {
        if (downloader != null)
        {
            downloader.cancel();
            downloader.Dispose();
            downloader = null;
        }
    }
}
