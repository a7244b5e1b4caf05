/*
 * Wraps an AVPro MediaPlayer found under this object so Lua code can play a URL, stop or close
 * playback, read the position and learn when the first frame is ready. Awake binds the player and
 * its event listener, SetVideo stores the Lua callback, and OnMediaPlayerEvent calls it on
 * FirstFrameReady.
 */
using System;
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using Debugger;
using LuaInterface;

/// <summary>
/// 视频播放组件
/// </summary>
public class ARVideoComponent : MonoBehaviour
{
    private string      playUrl     = string.Empty;
    private GameObject videoObject;
    private LuaFunction     luaPlayFunc;
    private LuaTable        luaCaller;
    private MediaPlayer videoPlayer;  //多媒体播放器

    private void Awake()
    {
        videoObject = this.gameObject;
        // Searches children, inactive ones included. Without a MediaPlayer the following lines
        // throw, and the other methods depend on this binding.
        videoPlayer = videoObject.GetComponentInChildren<RenderHeads.Media.AVProVideo.MediaPlayer>(true);
        videoPlayer.VideoObj = videoObject;
        videoPlayer.Events.AddListener(OnMediaPlayerEvent);
    }

    public void SetVideo(LuaTable caller, LuaFunction func)
    {
        luaCaller = caller;
        luaPlayFunc = func;
    }
    public void SetVideoAlphaPacking(bool isTransParent, int type, GameObject obj)
    {
        if (!isTransParent)
            return;
        // Type 1 selects left-right packing and type 2 top-bottom. Any other type leaves the
        // packing unchanged, yet the transparent shader is still applied to obj.
        if (type == 1)
            this.videoPlayer.m_AlphaPacking = AlphaPacking.LeftRight;
        else if (type == 2)
            this.videoPlayer.m_AlphaPacking = AlphaPacking.TopBottom;
        else
        { }
        if (obj != null)
        {
            Renderer r = obj.transform.GetComponent<Renderer>();
            if (r != null)
            {
                // Reading Renderer.material gives this renderer its own material instance, so the
                // shader change leaves the shared material untouched.
                r.material.shader = Shader.Find("AVProVideo/Unlit/Transparent (texture+color+fog+packed alpha)");
            }
        }
    }

    /// <summary>
    /// 播放视频列表中指定的视频
    /// </summary>
    /// <param name="_url"></param>
    public void Play(string _url)
    {
        playUrl = _url;
        if (string.IsNullOrEmpty(playUrl))
            return;
        // EscapeUriString percent-encodes characters such as spaces, e.g. "a b.mp4" becomes
        // "a%20b.mp4". An empty URL returns before the player is touched, although playUrl is
        // still overwritten.
        videoPlayer.m_VideoPath = Uri.EscapeUriString(playUrl);
        videoPlayer.StartPlay();
    }

    public void Stop()
    {
        if (videoPlayer != null)
        {
            videoPlayer.Stop();
        }
    }

    public void Close()
    {
        if (videoPlayer != null)
        {
            videoPlayer.CloseVideo();
        }
    }

    public float GetCurrentTimeMs()
    {
        if (videoPlayer == null)
        {
            return 0;
        }
        if (videoPlayer.Control == null)
        {
            return 0;
        }
        return videoPlayer.Control.GetCurrentTimeMs();
    }

    //视频渲染之前开启renderer组件
    public void UpdateRenderComponents(bool _render=true)
    {
        // Includes inactive children, so renderers can be switched on before the first frame.
        Renderer[] renders = videoPlayer.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].enabled = _render;
        }
    }

    private void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                if (null != luaCaller && null != luaPlayFunc)
                {
                    // The caller table is passed as the first argument, so the Lua function
                    // receives it like self. Error, Closing and all other events are ignored.
                    luaPlayFunc.Call(luaCaller);
                }
                break;
            case MediaPlayerEvent.EventType.Error:
            case MediaPlayerEvent.EventType.Closing:
                break;
        }
    }
}
