using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Text.RegularExpressions;  //正则表达式匹配的命名空间
using Debugger;

/// <summary>
/// 异步视频下载
/// </summary>
public class AsyncVideoDownload : MonoBehaviour
{
    public delegate void VideoSetHandler(string videoURL);
    /// <summary>
    /// Static, so it is resolved once for all instances.
    /// </summary>
    private static string m_sVideoDownLoadUrl;

    private void Awake()
    {
        if (string.IsNullOrEmpty(m_sVideoDownLoadUrl))
        {
            m_sVideoDownLoadUrl = UtilTools.GetVideoDownLoadUrl();
        }
        if (!Directory.Exists(m_sVideoDownLoadUrl))
        {
            Directory.CreateDirectory(m_sVideoDownLoadUrl);
        }
    }

    #region 下载视频

    /// <summary>
    /// 下载视频
    /// </summary>
    private IEnumerator DownLoadVideo(string url, VideoSetHandler handler)
    {
        using (WWW www = new WWW(url))
        {    
            yield return www;                 
            if (www.error != null)
            {
                if (handler != null)
                {
                    handler(null);
                }              
            }
            else if (www.bytes != null && www.bytes.Length > 0)
            {         
                // Uses the same name rule as SetVideo: folder, hash digits without the minus sign,
                // then .mp4, appended with no separator.
                string sNewUrl = m_sVideoDownLoadUrl + DeleteURLSpecialString(url.GetHashCode()) + ".mp4";
                File.WriteAllBytes(sNewUrl, www.bytes);

                if (handler != null)
                {
                    handler("file://" + sNewUrl);              
                }              
            }
            else
            {
                if (handler != null)
                {
                    handler(null);
                }                  
            }
        }                
    }

    /// <summary>
    /// 去除网址中的特殊字符
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private string DeleteURLSpecialString(int name)
    {
        return Regex.Replace(name.ToString(), @"[-]", string.Empty);
    }

    #endregion
    /// <summary>
    /// 设置视频
    /// </summary>
    public void SetVideo(string url, VideoSetHandler handler)
    {                    
        if (string.IsNullOrEmpty(url) || handler == null)
        {
            return;
        }
        // Regex.Unescape turns escapes such as \/ into plain characters. The unescaped URL is both
        // hashed for the cache name and downloaded, so the lookup and the write use the same key.
        url = System.Text.RegularExpressions.Regex.Unescape(url);
        string sOldUrl = m_sVideoDownLoadUrl + DeleteURLSpecialString(url.GetHashCode()) + ".mp4"; 
        if (File.Exists(sOldUrl))
        {
            // A cache hit calls the handler before SetVideo returns.
            handler("file://" + sOldUrl);
            return;
        }
        //通过网址下载视频资源
        StartCoroutine(DownLoadVideo(url, handler));            
    }

    /// <summary>
    /// 停止异步载入
    /// </summary>
    public void StopLoading()
    {
        LogSystem.Log("AsyncVideoDownload:StopLoading()------" + this.gameObject.name);
        StopAllCoroutines();
    }
}
