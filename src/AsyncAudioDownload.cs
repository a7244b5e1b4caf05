using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using LuaInterface;
using System.Text.RegularExpressions;  //正则表达式匹配的命名空间
using Debugger;


/// <summary>
/// 异步下载音频
/// </summary>
public class AsyncAudioDownload : MonoBehaviour
{
    public delegate void AudioSetHandler(string audioURL, LuaTable param);
    /// <summary>
    /// Static, so the folder is resolved once and shared by every instance.
    /// </summary>
    private static string sMediaDownLoadUrl = string.Empty;

    private void Awake()
    {
        if (string.IsNullOrEmpty(sMediaDownLoadUrl))
        {
            sMediaDownLoadUrl = UtilTools.GetAudioDownLoadUrl();
        }
        if (!Directory.Exists(sMediaDownLoadUrl))
        {
            Directory.CreateDirectory(sMediaDownLoadUrl);
        }
    }

    /// <summary>
    /// 创建文件
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private string makeAudioURL(string url)
    {
        // The extension is taken from the URL's path alone, without host or query; with none it is
        // empty.
        string type = Path.GetExtension(url.Split('?', '#')[0]).TrimStart('.'); //获取下载文件类型
        return sMediaDownLoadUrl + DeleteURLSpecialString(url.GetHashCode()) + '.' + type;
    }

    /// <summary>
    /// 替换字符串
    /// </summary>
    /// <param name="SpecialString"></param>
    /// <returns></returns>
    private string DeleteURLSpecialString(int SpecialString)
    {
        // Only the minus sign is removed, e.g. -12345 becomes 12345, so the name holds digits
        // only.
        return Regex.Replace(SpecialString.ToString(), @"[-]", string.Empty);
    }

    #region 下载声音

    /// <summary>
    /// 下载声音
    /// </summary>
    private IEnumerator DownLoadAudio(string url, AudioSetHandler handler, LuaTable param)
    {
        WWW www = new WWW(url);
        yield return www;
        // On error the handler is not called, so callers get no notice of a failed download.
        if (www.error != null)
        {
            Debug.Log("获取audio错误" + www.error);
        }
        else if (www.bytes != null)
        {
            string audioURL = makeAudioURL(url);
            File.WriteAllBytes(audioURL, www.bytes);
            yield return new WaitForEndOfFrame();
            if (handler != null)
            {
                LogSystem.Log("MapDataManager-----------DownLoadAudio---------------------转存音频文件file://" + audioURL);
                handler("file://" + audioURL, param);
            }
        }
        www.Dispose();
    }

    #endregion

    public void SetAudio(string url, AudioSetHandler handler, LuaTable param)
    {
        if (string.IsNullOrEmpty(url) || handler == null)
        {
            return;
        }

        string audioURL = makeAudioURL(url);
        if (File.Exists(audioURL))
        {
            LogSystem.Log("MapDataManager-----------SetAudio---------------------本地已缓存音频文件file://" + audioURL);
            // On a cache hit the handler runs synchronously, before SetAudio returns.
            handler("file://" + audioURL, param);
            return;
        }

        StartCoroutine(DownLoadAudio(url, handler, param));
    }

    /// <summary>
    /// 停止异步载入
    /// </summary>
    public void StopLoading()
    {
        LogSystem.Log("AsyncVideoDownload:StopLoading()------" + this.gameObject.name);
        // This also stops downloads started for any other caller of this same component.
        StopAllCoroutines();
    }
}
