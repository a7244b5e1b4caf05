/*
 * Fetches images by URL, caches the raw bytes in a file named after the URL's hash code, and hands
 * a Texture plus the caller's Lua table to a handler. SetImage picks LocalLoadImage1 when the
 * cache file exists and DownLoadImage otherwise. An empty URL or a failed download is reported by
 * passing a null texture.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using LuaInterface;

/// <summary>
/// 异步下载图片
/// </summary>
public class AsyncImageDownload : MonoBehaviour
{
    public delegate void ImageSetHandler(Texture texture, LuaTable _param);

    private string sImageDownLoadUrl;

    private void Awake()
    {
        sImageDownLoadUrl = UtilTools.GetImageDownLoadUrl();
        if (!Directory.Exists(sImageDownLoadUrl))
        {
            Directory.CreateDirectory(sImageDownLoadUrl);
        }      
    }

    #region 下载图片

    /// <summary>
    /// 下载图片
    /// </summary>
    public IEnumerator DownLoadImage(string url, ImageSetHandler handler,LuaTable _param)
    {
        // The request uses the encoded URL, but the cache key is the hash of the unencoded url,
        // the same key SetImage checks.
        using (WWW www = new WWW(UtilTools.UrlEncoder(url)))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log("获取图片错误:" + www.url);
                if (handler != null)
                {
                    handler(null, _param);
                }
                www.Dispose();
            }
            else
            {
                if (www.bytes != null)
                {
                    // The cache file name is the folder string followed directly by the hash code,
                    // sign included and with no extension.
                    File.WriteAllBytes(sImageDownLoadUrl + url.GetHashCode(), www.bytes);
                }
                Texture2D mTexture = www.texture;
                Debug.Log("图片下载完成:" + url + "___" + (mTexture != null));
                // Bilinear filtering, anisotropy 8 and compression apply only to freshly
                // downloaded textures. Textures loaded from the cache keep what LoadImage gives
                // them.
                if (mTexture != null)
                {
                    mTexture.filterMode = FilterMode.Bilinear;
                    mTexture.anisoLevel = 8;
                    mTexture.Compress(true);
                }
                if (handler != null)
                {
                    handler(mTexture, _param);
                }
                www.Dispose();
            }
        }
    }

    #endregion

    #region 面数据包载入图片

    /// <summary>
    /// 设置图片
    /// </summary>
    public void SetImage(string url, ImageSetHandler handler, LuaTable param)
    {
        if (string.IsNullOrEmpty(url))
        {
            if (handler != null)
            {
                handler(null, param);
            }
            return;
        }
        //先检测是否已经保存了数据
        if (File.Exists(sImageDownLoadUrl + url.GetHashCode())) //在数据包中加载图片
        {
            StartCoroutine(LocalLoadImage1(url, handler,param));
        }
        else
        {
            StartCoroutine(DownLoadImage(url, handler,param));
        }
    }

    /// <summary>
    /// 在数据包中获取图片
    /// </summary>
    /// <returns></returns>
    private IEnumerator LocalLoadImage1(string url, ImageSetHandler handler,LuaTable _param)
    {
        Texture2D image = null;
        if (Application.platform == RuntimePlatform.Android)
        {
            // The 1x1 texture is only a starting point, because LoadImage resizes it to the
            // decoded image.
            image = new Texture2D(1, 1, TextureFormat.DXT1, false);
        }
        else
        {
            image = new Texture2D(1, 1, TextureFormat.PVRTC_RGB4, false);
        }
        // All the work runs before the first yield, so the handler is called synchronously inside
        // SetImage's StartCoroutine call.
        byte[] imageData = File.ReadAllBytes(sImageDownLoadUrl + url.GetHashCode());
        image.LoadImage(imageData);
        if (handler != null)
        {
            handler(image,_param);
        }
        yield return null;
    }

    #endregion

    /// <summary>
    /// 停止异步载入
    /// </summary>
    public void StopLoading()
    {
        StopAllCoroutines();
    }
}
