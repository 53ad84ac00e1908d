/*
 * Plays a video through a child MediaPlayerCtrl, scaling it to the screen and enabling this object
 * and its camera while it runs. Play and PlayStrAssets store a one-shot callback that runs once,
 * from the player's end event or from Update on an error, and is then cleared.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// ムービー再生専用クラス
/// </summary>
public class MoviePlayer : MonoBehaviour
{
    MediaPlayerCtrl mMediaPlayer;
    GameObject mObjVideo;
    int mOrgWidth;
    int mOrgHeight;
    System.Action mOnEnd;

    /// <summary>
    /// Monobehaviour
    /// </summary>
    void Awake()
    {
        // Requires a MediaPlayerCtrl on this object or a child; every other method uses it.
        mMediaPlayer = GetComponentInChildren<MediaPlayerCtrl>();
        mObjVideo = mMediaPlayer.gameObject;
        mMediaPlayer.OnEnd += OnEnd;
    }

    /// <summary>
    /// Monobehaviour
    /// </summary>
    void Start()
    {
        Resize();
    }

    /// <summary>
    /// Monobehaviour
    /// </summary>
    void Update()
    {
        if (mOrgWidth != Screen.width || mOrgHeight != Screen.height)
        {
            Resize();
        }
        // On error the player is stopped and unloaded, the view hidden and the pending callback
        // run, so a caller waiting on it is not left hanging.
        if (mMediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
        {
            mMediaPlayer.Stop();
            mMediaPlayer.Load(string.Empty);
            mMediaPlayer.UnLoad();

            gameObject.SetActive(false);

            camera.enabled = false;

            if (mOnEnd != null)
            {
                mOnEnd();
                mOnEnd = null;
            }
        }
    }

    /// <summary>
    /// サイズ変更処理
    /// </summary>
    void Resize()
    {
        mOrgWidth = Screen.width;
        mOrgHeight = Screen.height;
        // Scale is 20.1 * width / height: at 1920x1080 the rate is 0.5625, giving about 35.73 on X
        // and Y.
        float aRate = (float)mOrgHeight / (float)mOrgWidth;
        mObjVideo.transform.localScale = new Vector3(20.1f / aRate, 20.1f / aRate, 1f);
        
        mMediaPlayer.Resize();
    }

    /// <summary>
    /// A normal end only runs the callback; hiding the view is left to Hide.
    /// </summary>
    void OnEnd()
    {
        if (mOnEnd != null)
        {
            mOnEnd();
            mOnEnd = null;
        }
    }

    public bool Play(string aMovName, bool aIsLoop = false, System.Action aOnEnd = null)
    {
        string aMovFile = Application.persistentDataPath + "/assets/" + aMovName;
        // ロードミスで無いかの確認
        if (!mMediaPlayer.IsNoUpdate && File.Exists(aMovFile))
        {
            mMediaPlayer.m_bLoop = aIsLoop;
            mMediaPlayer.Load("file://" + aMovFile);
            gameObject.SetActive(true);

            camera.enabled = true;

            mOnEnd = aOnEnd;

            return true;
        }
        else
        {
            Debug.Log("ファイルが無い IsNoUpdate:" + mMediaPlayer.IsNoUpdate);
            if (aOnEnd != null)
            {
                aOnEnd();
            }
        }
        return false;
    }

    /// <summary>
    /// Passes the name to Load unchanged, with no path prefix and no existence check; only
    /// IsNoUpdate decides failure.
    /// </summary>
    public bool PlayStrAssets(string aMovName, bool aIsLoop = false, System.Action aOnEnd = null)
    {
        // ロードミスで無いかの確認
        if (!mMediaPlayer.IsNoUpdate)
        {
            mMediaPlayer.m_bLoop = aIsLoop;
            mMediaPlayer.Load(aMovName);
            gameObject.SetActive(true);

            camera.enabled = true;

            mOnEnd = aOnEnd;

            return true;
        }
        else
        {
            Debug.Log("ファイルが無い IsNoUpdate:" + mMediaPlayer.IsNoUpdate);
            if (aOnEnd != null)
            {
                aOnEnd();
            }
        }
        return false;
    }

    public void Stop()
    {
        mMediaPlayer.Stop();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        camera.enabled = false;
    }
}
