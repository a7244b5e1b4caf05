/*
 * Loads one audio clip at a time through an AsyncAudioDownload added to this object, and plays it
 * on an AudioSource found here or in children. OnInit must run first. SetUrl resets state and
 * starts a load; LoadCompleteCallback then loads the cached file as a clip, sets complete,
 * notifies Lua, and plays if autoPlay is set. Calling Play before completion only requests
 * playback once loading finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using Debugger;

/// <summary>
/// 声音组件,用于载入音频，并播放,支持ogg,mp3
/// </summary>
public class AudioComponent : MonoBehaviour
{
    private string url = string.Empty;
    private AsyncAudioDownload loadComponent;
    private LuaTable caller;
    private LuaFunction completeFunc;
    private AudioSource audioSource;
    public string stateStr;
    /// <summary>
    /// True only after a clip has loaded. SetUrl resets it, but Clear does not.
    /// </summary>
    public bool complete;
    /// <summary>
    /// Once set, by OnInit or by a Play call before loading, it stays set, so later tracks also
    /// start as soon as they load.
    /// </summary>
    private bool autoPlay;

    public float GetCurrentTimeMs()
    {
        if (null == audioSource || null == audioSource.clip)
        {
            return 0;
        }
        // AudioSource.time is in seconds; this returns milliseconds, as ARVideoComponent does.
        return audioSource.time * 1000f;
    }

    public void OnInit(LuaTable _caller, LuaFunction _completeFunc, bool _auto)
    {
        caller = _caller;
        completeFunc = _completeFunc;
        autoPlay = _auto;
        // Without any AudioSource, every later method returns early or does nothing.
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = this.gameObject.GetComponentInChildren<AudioSource>();
        }
    }

    /// <summary>
    /// 设置是否循环播放
    /// </summary>
    /// <param name="_loop"></param>
    public void SetLoop(bool _loop)
    {
        if (null != audioSource)
        {
            audioSource.loop = _loop;
        }
    }

    /// <summary>
    /// 设置声音的载入路径
    /// </summary>
    public void SetUrl(string _url, LuaTable _param)
    {
        if (audioSource == null)
        {
            return;
        }
        // Cleared until the new file path arrives in LoadCompleteCallback.
        url = null;
        complete = false;
        // One loader is kept; an earlier track's download and clip load stop here, so only this
        // track's clip arrives.
        if (null == loadComponent)
            loadComponent = this.gameObject.AddComponent<AsyncAudioDownload>();
        StopAllCoroutines();
        loadComponent.StopAllCoroutines();
        loadComponent.SetAudio(_url, LoadCompleteCallback, _param);
    }

    /// <summary>
    /// 播放
    /// 需要确保加载成功后再点击播放
    /// </summary>
    public void Play()
    {
        if (audioSource == null)
        {
            return;
        }
        if (!complete)
        {
            // Playing before the clip has loaded only records the request; LoadLocalAudio calls
            // Play once the clip is set.
            autoPlay = true;
            return;
        }
        audioSource.Play();
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        if (audioSource == null)
        {
            return;
        }
        audioSource.Stop();
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {
        if (audioSource == null)
        {
            return;
        }
        audioSource.Pause();
    }

    public void Clear()
    {
        if (null != audioSource)
        {
            audioSource.Stop();
        }
        url = string.Empty;
        // Stops this component's loads and its loader's. complete and the current clip are left as
        // they are.
        StopAllCoroutines();
        if(null != loadComponent)
            loadComponent.StopAllCoroutines();
    }

    //加载音频回调函数
    private void LoadCompleteCallback(string _url, LuaTable _param)
    {
        url = _url;
        // The loader calls this synchronously on a cache hit, or when its download ends. Either
        // way the clip loads in this component's own coroutine, which SetUrl and Clear stop.
        StartCoroutine(LoadLocalAudio(url, _param));
    }

    private IEnumerator LoadLocalAudio(string url, LuaTable _param)
    {
        using (WWW audioRequest = new WWW(url))
        {
            yield return audioRequest;
            // On error complete stays false, so a pending Play never happens and no Lua callback
            // fires.
            if (audioRequest.isDone && string.IsNullOrEmpty(audioRequest.error))
            {
                audioSource.clip = audioRequest.GetAudioClip();
                complete = true;
                //调起API接口完整音频加载
                if (null != caller && null != completeFunc)
                {
                    // The Lua function receives the caller table first and the param table given
                    // to SetUrl second.
                    completeFunc.Call(caller, _param);
                }
                if (autoPlay)
                {
                    Play();
                }                                  
            }
            else
            {
                LogSystem.Log("AudioComponent error: audioRequest----" + audioRequest.error);
            }
        }
    }
}
