/*
 * Loads images for callers by queuing requests, fetching the bytes on a background thread and
 * turning them into textures on the Unity main thread. The AddLoaderTask overloads first look in
 * the in-memory texture dictionary, then queue a request that either reads a file already
 * downloaded or downloads it to a path made from the url's hash code. ThreadWorker drains
 * lstRequestTask and pushes the resulting bytes onto lstResponseTask, and each list is locked by
 * whichever thread touches it. The doSetSprite coroutine pops those responses, builds and
 * compresses a Texture2D and calls the caller's delegate. Instance creates the component and runs
 * OnInit, which must happen before the worker or coroutine exist.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 图片加载辅助类
/// </summary>
public class LoadImageHelper : MonoBehaviour
{
	/// <summary>
	/// Assigned both here and by OnInit, so a component that runs OnInit itself also becomes the
	/// instance.
	/// </summary>
	private static LoadImageHelper ms_instance = null;

    /// <summary>
    /// 公共接口
    /// </summary>
    public static LoadImageHelper Instance
    {
        get
		{
			if (null == ms_instance)
			{
				// Each OnInit call starts its own worker thread and coroutine, so this runs it
				// once, on first access.
				ms_instance = StartApp.AppGameObject.AddComponent<LoadImageHelper>();
                ms_instance.OnInit();
			}
			return ms_instance;
		}
    }

	Thread m_thDLWork;
    /// <summary>
    /// Set true by the worker when it queues a response, and false by the coroutine when the
    /// response queue is empty or by Clear.
    /// </summary>
    bool isWorking;

    /// <summary>
    /// Touched only by LateUpdate2XX and Clear.
    /// </summary>
    WWW m_currentRequest;
    /// <summary>
    /// Kept in a field because the coroutine holds the response across several yields before
    /// calling back.
    /// </summary>
    UIImgTh_Response m_currentResponse;
    /// <summary>
    /// Keyed by the caller's original url, not by the sized or encoded download address.
    /// </summary>
    Dictionary<string, Texture2D> cacheTextures = new Dictionary<string, Texture2D>();

    /// <summary>
    /// FIFO filled on the caller's thread and drained by the worker thread; always accessed under a
    /// lock on the list itself.
    /// </summary>
    List<UIImgTh_Loader> lstRequestTask = new List<UIImgTh_Loader>();

    /// <summary>
    /// FIFO filled by the worker thread and drained by the main-thread coroutine, under a lock on
    /// the list.
    /// </summary>
    List<UIImgTh_Response> lstResponseTask = new List<UIImgTh_Response>();

    /// <summary>
    /// Removes from the front under the lock, so requests run in the order they were added; gives
    /// null when the list is empty.
    /// </summary>
    UIImgTh_Loader popGetRequestNode()
    {
        lock (lstRequestTask)
        {
            if (lstRequestTask.Count <= 0) { return null; }

            UIImgTh_Loader _loader = lstRequestTask[0];
            lstRequestTask.RemoveAt(0);
            return _loader;
        }
    }

    UIImgTh_Response popGetResponseNode()
    {
        lock (lstResponseTask)
        {
            if (lstResponseTask.Count <= 0) { return null; }

            UIImgTh_Response _loader = lstResponseTask[0];
            lstResponseTask.RemoveAt(0);
            return _loader;
        }
    }

    public delegate void delegateLoadImage(Texture2D texture, LoadImageParam param);

    /// <summary>
    /// Caller data handed back to the callback unchanged, except that tmpPath is overwritten with
    /// the local cache path first.
    /// </summary>
    public class LoadImageParam
    {
        public int id;
        public string url = string.Empty;
        public string tmpPath;
        public int index = 1;
        public object param1;
    }

    /// <summary>
    /// Caller-facing request; isQiniu together with isLimit chooses which query suffix is added to
    /// url before download.
    /// </summary>
    public class UIImageLoader
    {
        public delegateLoadImage loadCallback;
        public LoadImageParam cbParam;
        public bool isLimit;
        public Vector2 limitSize;
        public bool isLocal;
        public bool isQiniu = true;

        public string url = string.Empty;
        public void OnRelease()
        {
            url = string.Empty;
            loadCallback = null;
        }
    }


    /// <summary>
    /// Queued work item; isDownLoad false means localPath already existed when queued and is only
    /// read.
    /// </summary>
    public class UIImgTh_Loader
    {
        public delegateLoadImage loadCallback;
        public LoadImageParam cbParam;
        public Vector2 limitSize;
        public bool isLocal;
        public string url = string.Empty;
        public string localPath = string.Empty;
        public bool isDownLoad = true;

    }

    /// <summary>
    /// sContent is null when the file could not be read, and then the coroutine calls no callback.
    /// </summary>
    public class UIImgTh_Response
    {
        public delegateLoadImage loadCallback;
        public LoadImageParam cbParam;
        public Vector2 limitSize;
        public string path = string.Empty;
        public byte[] sContent;
    }

    /// <summary>
    /// check https IsValid
    /// </summary>
    static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, 
	                                  System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        // Installed in OnInit on ServicePointManager, so it decides certificate acceptance for
        // every HTTPS request in the process.
        return errors == System.Net.Security.SslPolicyErrors.None;
    }
	
    public void ClearCaches()
    {
        // Only drops the dictionary entries; the textures themselves are not destroyed here.
        cacheTextures.Clear();
    }
	
	
	
	#region Thread
	public void OnInit()
    {
        ms_instance = this;
        // Does nothing if the folder exists; it must exist before WebDLGetFile creates files
        // inside it.
        Directory.CreateDirectory(UnityHelper.ImageDownLoadUrl);
        ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
        m_thDLWork = new Thread(ThreadWorker);
        // A background thread, so the endless worker does not keep the process alive at quit.
        m_thDLWork.IsBackground = true;
        m_thDLWork.Start();
        // Textures are built in a coroutine because Unity objects have to be created on the main
        // thread.
        StartCoroutine(doSetSprite());
    }

    /// <summary>
    /// Returns true only after the whole body has been copied to savePath in 1024-byte chunks. Any
    /// exception returns false, closes the streams and deletes the partial file.
    /// </summary>
    bool WebDLGetFile(string url, string savePath)
    {
        WebResponse response = null;
        Stream fileStream = null;
        try
        {
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            // The cast gives null for non-HTTP requests, such as a file: address, and the download
            // then reports failure.
            if(null == request) { return false; }

            response = request.GetResponse();
            if (null == response) { return false; }

            Stream responseStream = response.GetResponseStream();
            if(null == responseStream) { return false; }

            // FileMode.Create overwrites any earlier file at this path.
            fileStream = new FileStream(savePath, FileMode.Create); 

            if (null != fileStream)
            {
                byte[] bufferBytes = new byte[1024];
                // 把网络流的数据写入文件流中  
                int i = responseStream.Read(bufferBytes, 0, bufferBytes.Length);
                while (i > 0)
                {
                    fileStream.Write(bufferBytes, 0, i);
                    i = responseStream.Read(bufferBytes, 0, bufferBytes.Length);
                }
            }
            // Closed before returning so that readTextureFromFile, called right after, can open
            // the same file.
            fileStream.Close();
            responseStream.Close();
            return true;
        }
        catch (System.Exception)
        {
            // A body cut off partway must not stay behind as a cached image.
            if (null != fileStream)
            {
                fileStream.Close();
                File.Delete(savePath);
            }
        }
        finally
        {
            if (null != response) { response.Close(); }
        }
        return false;
    }

    /// <summary>
    /// Reads the whole file into memory with a single Read, using the length cast to int. A missing
    /// or unreadable file gives null, so that request gets no callback and the worker goes on.
    /// </summary>
    byte[] readTextureFromFile(string filePath)
    {
        FileStream fs = null;
        try
        {
            fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            fs.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, (int)fs.Length);
            fs.Close();
            fs.Dispose();
            fs = null;
            return bytes;
        }
        catch (System.Exception)
        {
            if (null != fs) { fs.Dispose(); }
            return null;
        }
    }
	
	
    // 图片预加载，通过查文件是否存在处理
    // 检查文件是否存在和下载放线程里面处理
    // 调用setsprite放主线程里面处理
	void ThreadWorker()
	{
        // Never exits; the thread is a background thread so it ends with the process.
        while (true)
		{
            UIImgTh_Loader myloader = popGetRequestNode();
            if (myloader == null)
            {
                // Polls the request queue every 100 ms while it is empty.
                Thread.Sleep(100);
                continue;
            }

            UIImgTh_Response myRes = null;

            if (myloader.isDownLoad)
            {
                // On failure no response is queued, so that caller never gets a callback.
                bool bDLSuccess = WebDLGetFile(myloader.url,myloader.localPath);
                Thread.Sleep(1);
                if (bDLSuccess)
                {
                    // The file is read right after the download; if that read fails, sContent is
                    // null and the coroutine skips the callback.
                    myRes = new UIImgTh_Response{cbParam = myloader.cbParam, loadCallback = myloader.loadCallback, path = myloader.localPath,sContent = readTextureFromFile(myloader.localPath),
                        limitSize = myloader.limitSize};
                }
            }
            else
            {
                myRes = new UIImgTh_Response { cbParam = myloader.cbParam, loadCallback = myloader.loadCallback, path = myloader.localPath, limitSize = myloader.limitSize, sContent = readTextureFromFile(myloader.localPath) };
            }

            if (myRes != null)
            {
                lock (lstResponseTask)
                {
                    lstResponseTask.Add(myRes);
                }
                isWorking = true;
            }
            // Short pause between requests so the loop does not spin.
            Thread.Sleep(5);
            continue;
		}
	}

	
	
    /// <summary>
    /// 加载图片远程请求
    /// </summary>
    public UIImageLoader AddLoaderTask(UIImageLoader loader)
    {
        // Null loader or empty url is rejected with null and nothing is queued.
        if(null == loader || string.IsNullOrEmpty(loader.url)) { return null; }

        string strDownLoadPath = UnityHelper.ImageDownLoadUrl;
        // Example: with a download folder of "cache/" and a url hash of -42, the file is
        // "cache/-42". The name ignores limitSize, so a file saved at one size serves later
        // requests of any size.
        string localpath = strDownLoadPath + loader.url.GetHashCode();


        // Checked on the caller's thread. Because one worker handles requests in order, a read
        // queued after a pending download of the same path runs only once that download has
        // finished.
        if (File.Exists(localpath))
        {
            UIImgTh_Loader myreq = new UIImgTh_Loader();
            myreq.cbParam = loader.cbParam;
            myreq.isLocal = loader.isLocal;
            myreq.loadCallback = loader.loadCallback;

            myreq.url = localpath;
            myreq.localPath = localpath;
            myreq.limitSize = loader.limitSize;
            myreq.isDownLoad = false;

            lock (lstRequestTask)
            {
                lstRequestTask.Add(myreq);
            }
        }
        else
        {
            string finalName = null;

            // isQiniu defaults to true, so the suffix is added unless the caller clears it.
            if (loader.isQiniu)
            {
                if (loader.isLimit)
                {
                    // Example: limitSize (200, 150.7) gives url + "?imageView2/4/w/200/h/150",
                    // since the int casts truncate.
                    finalName = loader.url + "?imageView2/4/w/" + (int)loader.limitSize.x + "/h/" + (int)loader.limitSize.y;
                }
                else
                {
                    finalName = loader.url + "?imageslim";
                }
            }
            else
            {
                finalName = loader.url;
            }
            // The encoded string is what the worker requests, while localPath still comes from the
            // unencoded url.
            string decodeURL = UtilTools.UrlEncoder(finalName);
            UIImgTh_Loader myreq = new UIImgTh_Loader();
            myreq.cbParam = loader.cbParam;
            myreq.isLocal = loader.isLocal;
            myreq.loadCallback = loader.loadCallback;
            myreq.url = decodeURL;
            myreq.localPath = localpath;
            myreq.limitSize = loader.limitSize;
            myreq.isDownLoad = true;
            
            lock (lstRequestTask)
            {
                lstRequestTask.Add(myreq);
            }
        }
        
        // Hands back the caller's own loader; null is returned only for rejected input.
        return loader;
    }

    //通常载入图片，无大小限制
    public UIImageLoader AddLoaderTask(string url, delegateLoadImage callback, LoadImageParam param = null)
    {
        if (string.IsNullOrEmpty(url)) { return null; }

        Texture2D CacheTexture;
        // A cache hit calls back synchronously on the caller's thread and returns null; tmpPath
        // gets the same path a download would have used.
        if (cacheTextures.TryGetValue(url, out CacheTexture))
        {
            if (callback != null)
            {
                string strDownLoadPath = UnityHelper.ImageDownLoadUrl;
                string localpath = strDownLoadPath + url.GetHashCode();
                if (param != null) { param.tmpPath = localpath; }
                callback(CacheTexture, param);
            }
        }
        else
        {
            UIImageLoader loader = new UIImageLoader();
            loader.url = url;
            loader.isLimit = false;
            loader.loadCallback = callback;
            loader.cbParam = param;
            return AddLoaderTask(loader);
        }
        return null;
    }

    public UIImageLoader AddLoaderTask(string url, Vector2 limitSize, delegateLoadImage callback, LoadImageParam param = null)
    {
        // Unlike the overload above there is no empty check: a null url makes the dictionary
        // lookup throw ArgumentNullException, and an empty one reaches AddLoaderTask(loader),
        // which returns null.
        Texture2D CacheTexture;
        if (cacheTextures.TryGetValue(url, out CacheTexture))
        {
            if (callback != null)
            {
                string strDownLoadPath = UnityHelper.ImageDownLoadUrl;
                string localpath = strDownLoadPath + url.GetHashCode();
                if (param != null) { param.tmpPath = localpath; }
                callback(CacheTexture, param);
            }
        }
        else
        {
            UIImageLoader loader = new UIImageLoader();
            loader.url = url;
            // Turns on the sized suffix; limitSize also sets the initial texture size in
            // doSetSprite.
            loader.isLimit = true;
            loader.limitSize = limitSize;
            loader.loadCallback = callback;
            loader.cbParam = param;
            return AddLoaderTask(loader);
        }
        return null;
    }

    #endregion

    #region old code

    public void Clear()
    {
        // Drops queued requests and undelivered responses; a download the worker has already
        // started still finishes and queues its response.
        lock(lstRequestTask)
        { lstRequestTask.Clear(); }

        lock (lstResponseTask)
        { lstResponseTask.Clear(); }


        if (m_currentRequest != null)
        {
            m_currentRequest.Dispose();
            m_currentRequest = null;
        }
        isWorking = false;
    }

    IEnumerator doSetSprite()
    {
        while (true)
        {
            // At most one response is handled per pass, with two end-of-frame waits, so callbacks
            // arrive about one every two frames.
            m_currentResponse = popGetResponseNode();
            if (m_currentResponse == null)
            {
                yield return new WaitForEndOfFrame();
                // Marks the helper idle after a frame with nothing to deliver.
                isWorking = false;
                continue;
            }
            
            yield return new WaitForEndOfFrame();
            if (m_currentResponse.sContent != null)
            {
                Texture2D texture = null;
                // The unlimited overload leaves limitSize at zero, giving a 1x1 placeholder;
                // either way LoadImage may change the size and format to match the decoded image.
                if (m_currentResponse.limitSize == Vector2.zero)
                {
                    texture = new Texture2D(1, 1);
                }
                else
                {
                    int W = (int)m_currentResponse.limitSize.x;
                    int H = (int)m_currentResponse.limitSize.y;
                    texture = new Texture2D(W, H, TextureFormat.RGB565, false);
                }

                texture.LoadImage(m_currentResponse.sContent);

                if (null != texture)
                {
                    Texture2D showTexture = texture;
                    showTexture.filterMode = FilterMode.Bilinear;
                    showTexture.anisoLevel = 8;
                    // Compression runs on the main thread and can take time for large images.
                    showTexture.Compress(true);
                    yield return new WaitForEndOfFrame();
                    if (showTexture != null && m_currentResponse.loadCallback != null)
                    {
                        // Overwrites tmpPath with the local cache path so the callback can find
                        // the file on disk.
                        if (m_currentResponse.cbParam != null) { m_currentResponse.cbParam.tmpPath = m_currentResponse.path; }
                        m_currentResponse.loadCallback(showTexture, m_currentResponse.cbParam);
                    }
                }
            }



            // Once the response queue has drained, StartApp.Instance.DoMyCollect is called.
            if (lstResponseTask.Count <= 0)
            {
                StartApp.Instance.DoMyCollect();
            }




        }

    }


    void LateUpdate2XX()
    {
        // While a WWW request is held, waits for isDone, passes its texture to the current
        // response's callback on success, then disposes the request and clears both fields.
        if (m_currentRequest != null)
        {
            if (m_currentRequest.isDone)
            {
                if (string.IsNullOrEmpty(m_currentRequest.error))
                {
                    Texture2D texture = m_currentRequest.texture;
                    texture.filterMode = FilterMode.Bilinear;
                    texture.anisoLevel = 8;
                    texture.Compress(true);

                    if (texture != null && m_currentResponse.loadCallback != null)
                    {
                        if (m_currentResponse.cbParam != null) { m_currentResponse.cbParam.tmpPath = m_currentResponse.path; }
                        m_currentResponse.loadCallback(texture, m_currentResponse.cbParam);
                    }
                    else
                    {
                    }
                }
                else
                {
                }
                m_currentRequest.Dispose(); m_currentRequest = null;
                m_currentResponse = null;
            }
            else
            {
            }
        }
        else
        {
            // With no request held, pops the next response and builds a texture from its bytes,
            // but only sets cbParam.tmpPath and passes the texture to no callback.
            m_currentResponse = popGetResponseNode();
            if (m_currentResponse == null)
            {
                isWorking = false;
            }
            else
            {
                if (m_currentResponse.sContent != null)
                {
                    Texture2D texture = new Texture2D(1, 1, TextureFormat.DXT1, false);
                    texture.LoadImage(m_currentResponse.sContent);
                    if (null != texture)
                    {
                        Texture2D showTexture = texture;
                        showTexture.filterMode = FilterMode.Bilinear;
                        showTexture.anisoLevel = 8;
                        showTexture.Compress(true);
                        {
                            if (showTexture != null && m_currentResponse.loadCallback != null && m_currentResponse.cbParam != null)
                            {
                                m_currentResponse.cbParam.tmpPath = m_currentResponse.path;
                            }
                        }
                    }
                    else
                    {
                    }
                }
            }
        }
    }
    #endregion
}
