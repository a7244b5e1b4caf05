/*
 * Runs the Vuforia AR camera and takes photos from it. OnInit must run first: it publishes the
 * instance, keeps the ready callback, and loads the ARCamera prefab under this object. Once
 * Vuforia reports it has started, OnVuforiaStarted sets continuous autofocus, fires that callback
 * and unregisters itself. CameraEnable, TrackerEnable and SwitchCamera then start, stop or flip
 * the device camera and the object tracker. For photos, InterceptImg renders the AR cameras into a
 * RenderTexture and copies the result into the shared m_PhotoTexture, which SaveInterceptImg later
 * writes as a JPG and, on Android, copies into the gallery folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using System.IO;
using Debugger;

/// <summary>
/// AR资源相机管理
/// </summary>
public class ARCamera : MonoBehaviour
{
    /// <summary>
    /// Set by OnInit, and may be null; OnVuforiaStarted invokes it only when it is set.
    /// </summary>
    private System.Action onLoadVuforiaComplete; //加载vuforia中的cam完整
    /// <summary>
    /// Holds the latest capture. Each CaptureByCamera call destroys the previous texture, so a
    /// texture handed to a callback stays valid only until the next capture. SaveInterceptImg
    /// encodes whatever is stored here.
    /// </summary>
    private Texture2D m_PhotoTexture;
    /// <summary>
    /// Assigned in OnInit rather than Awake, so Instance returns null to any caller that reaches it
    /// before OnInit has run.
    /// </summary>
    private static ARCamera m_instance = null;

    public static ARCamera Instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// 資源初始化
    /// </summary>
    public IEnumerator OnInit(System.Action _callback=null)
    {
        m_instance = this;
        onLoadVuforiaComplete = _callback;
        if (null != VuforiaARController.Instance)
        {
            // Registering here and again at the end of LoadArCamera lets a controller that is null
            // at this point still be hooked once the prefab exists.
            VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
        }
        yield return LoadArCamera();
    }

    //加载AR的相机
    private IEnumerator LoadArCamera()
    {
        // Loads the prefab named ARCamera from a Resources folder without blocking. If it is
        // missing, or is not a GameObject, the coroutine ends without logging anything.
        ResourceRequest camRequest = Resources.LoadAsync("ARCamera");
        yield return camRequest;
        if (null == camRequest.asset)
        {
            yield break;
        }

        GameObject camObj = Instantiate(camRequest.asset) as GameObject;
        if (null == camObj)
        {
            yield break;         
        }
        // Parented with zeroed local position and rotation and unit scale, so the camera sits
        // exactly at this object's transform.
        camObj.transform.SetParent(transform);
        camObj.transform.localPosition = Vector3.zero;
        camObj.transform.localEulerAngles = Vector3.zero;
        camObj.transform.localScale = Vector3.one;
        camObj.name = "ARCamera";
        // Waits half a second before the second registration.
        yield return new WaitForSeconds(0.5f);
        if (null != VuforiaARController.Instance)
        {
            VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
        }
    }

    //VUFORIA启动事件
    void OnVuforiaStarted()
    {
        // With no camera device yet, nothing happens and the callback stays registered, so a later
        // start can still finish initialization.
        if (null != CameraDevice.Instance)
        {
            SetCameraFocusModeAuto();
            if (null != onLoadVuforiaComplete)
            {
                onLoadVuforiaComplete();
            }
            VuforiaARController.Instance.UnregisterVuforiaStartedCallback(OnVuforiaStarted);
        }
    }

    /// <summary>
    /// 啟用與關閉 攝像機
    /// </summary>
    public void CameraEnable(bool _enable)
    {
        // Without a camera device, both enabling and disabling are ignored.
        if (null == CameraDevice.Instance)
        {
            return;
        }
        if (_enable)
        {
            CameraDevice.Instance.Start();
            SetCameraFocusModeAuto();
        }
        else
        {
            // Disabling stops object tracking before the camera itself, the same order
            // RestartCamera uses. Enabling does not restart the tracker; call TrackerEnable(true)
            // for that.
            TrackerEnable(false);
            CameraDevice.Instance.Stop();
        }
    }
    /// <summary>
    ///  对焦
    /// </summary>
    private void SetCameraFocusModeAuto()
    {
        if (null == CameraDevice.Instance)
        {
            return;
        }
        // Continuous autofocus is applied on start, on enable and after a camera switch.
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }
    /// <summary>
    /// 跟踪-
    /// </summary>
    public void TrackerEnable(bool _track)
    {
        LogSystem.Log("ARCamera.TrackerEnable()---:" + _track);
        // TrackerManager.Instance is used without a null check. When no object tracker exists, the
        // call only logs and returns.
        ObjectTracker _ImgTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (null == _ImgTracker)
        {
            return;
        }
        if (_track)
        {
            LogSystem.Log("ARCamera.TrackerEnable()--- start tracker");
            _ImgTracker.Start();
        }
        else
        {
            _ImgTracker.Stop();
            LogSystem.Log("ARCamera.TrackerEnable()--- stop tracker");
        }
    }

    public bool IsFrontCameraActive()
    {
        // Assumes CameraDevice.Instance exists; there is no null check here.
        return CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT;
    }

    /// <summary>
    /// Changing direction needs a full stop, deinit and init with the new direction. On any failure
    /// it returns false, leaving the tracker stopped and the camera deinitialized or stopped. Even
    /// on success the object tracker stays stopped, so callers must resume tracking themselves.
    /// </summary>
    private bool RestartCamera(CameraDevice.CameraDirection direction)
    {
        if (null == VuforiaBehaviour.Instance)
        {
          return false;
        }
        
        ObjectTracker _ImgTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (null != _ImgTracker)
        {
            _ImgTracker.Stop();
        }

        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();

        if (!CameraDevice.Instance.Init(direction))
        {
            LogSystem.Log("Failed to init camera for direction: " + direction);
            return false;
        }

        if (!CameraDevice.Instance.Start())
        {
            LogSystem.Log("Failed to start camera for direction: " + direction);
            return false;
        }

        // ensure the camera is set to the correct focus mode again
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        return true;
    }

    public void SwitchCamera()
    {
        bool isActive = IsFrontCameraActive();
        // Front switches to back, and any other direction switches to front. Failures are logged
        // inside RestartCamera, not here.
        CameraDevice.CameraDirection direction = isActive ? CameraDevice.CameraDirection.CAMERA_BACK : CameraDevice.CameraDirection.CAMERA_FRONT;
        if (RestartCamera(direction))
        {
            LogSystem.Log("SwitchCamera ---------->>>>> " + direction);
        }
    }
    //------------------------------------------------------------------载入图片缓存--------------------------
    public delegate void delegateInterceptiontImageAfter(Texture2D photo);
    /// <summary>
    /// 将图片转码为Texture
    /// </summary>
    public IEnumerator InterceptImg(delegateInterceptiontImageAfter afterHandler)
    {
        LogSystem.Log("ARCamera----------------InterceptImg------------------------------------");
        // The capture runs synchronously, before the end-of-frame wait. The rect starts at the
        // origin and spans the UnityHelper solution size, e.g. 1080 by 1920 gives a 1080x1920
        // RenderTexture and texture.
        CaptureByCamera(new Rect(0, 0, UnityHelper.SolutionWidth, UnityHelper.SolutionHeight));
        // The handler is called only after the end-of-frame wait and only when a texture exists.
        // With no VuforiaBehaviour it is never called.
        yield return new WaitForEndOfFrame();
        if (null != m_PhotoTexture)
        {
            LogSystem.Log("ARCamera----------------InterceptImg------------------------------------1");
            if (null != afterHandler)
            {
                LogSystem.Log("ARCamera----------------InterceptImg------------------------------------2");
                afterHandler(m_PhotoTexture);
            }
        }
    }
    //从处理后的摄像头渲染获取纹理
    private Texture2D CaptureByCamera(Rect mRect, string mFileName)
    {
        // Performs the same capture as the one-argument overload, then encodes the result as JPG
        // and writes it to mFileName, replacing any file already there. It also points the UI
        // camera under UnityHelper.UIModelRoot at rt for one render after the pixels have been
        // read, then restores that camera's target.
        if (null == VuforiaBehaviour.Instance)
        {
            return null;
        }
        // The render camera is expected as a child named Camera under the VuforiaBehaviour object.
        Camera m_camera = VuforiaBehaviour.Instance.transform.Find("Camera").GetComponent<Camera>();
        int mRenderTextureColorDepth = 24;  //深度缓冲位数
        RenderTexture rt = new RenderTexture((int)mRect.width, (int)mRect.height, mRenderTextureColorDepth);
        //临时设置相关相机的targetTexture为 rt, 并手动渲染相关相机
        RenderTexture oldRt = m_camera.targetTexture;
        m_camera.targetTexture = rt;
        m_camera.Render();

        RenderTexture oldArRt = null;
        // The label camera renders into the same target after the AR camera, so its output is
        // drawn over the camera image. Afterwards its target is set to oldArRt, which is null.
        Camera arCamera = UnityHelper.ArlabelCamera;
        if (arCamera != null)
        {
            arCamera.targetTexture = rt;
            arCamera.Render();
        }

        //ps: --- 激活这个rt, 并从中中读取像素。
        RenderTexture oldRtActive = RenderTexture.active; //临时保存当前激活着的 RenderTexture
        // ReadPixels reads from the active render target, so rt must be made active before reading
        // and the earlier active target restored afterwards.
        RenderTexture.active = rt;
        if (null != m_PhotoTexture)
        {
            UnityEngine.Object.Destroy(m_PhotoTexture);
            m_PhotoTexture = null;
        }
        m_PhotoTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);  //初始化图片纹理。 
        // The rect's width and height are truncated to int, and RGB24 keeps no alpha channel.
        m_PhotoTexture.ReadPixels(mRect, 0, 0);     //开始读取像素. mRect 为固定截屏区域
        m_PhotoTexture.Apply();

        //ps: ---恢复之前的设置，既让相关设置恢复为原样，不影响下一次的画面的渲染。 
        m_camera.targetTexture = oldRt;

        if (arCamera != null)
        {
            arCamera.targetTexture = oldArRt;
        }

        RenderTexture oldUIReactTexture = null;
        //给 UI摄像机赋予一个新的 targetTexture 然后再写入到 rt中去
        Camera uiCamera = UnityHelper.UIModelRoot.GetComponentInChildren<Camera>();
        if (uiCamera != null)
        {
            oldUIReactTexture = uiCamera.targetTexture;
            uiCamera.targetTexture = rt;
            uiCamera.Render();
        }
        if (uiCamera != null)
        {
            uiCamera.targetTexture = oldUIReactTexture;
        }
        RenderTexture.active = oldRtActive;

        // The temporary render texture is destroyed once it has been read; m_PhotoTexture holds
        // its own copy of the pixels.
        UnityEngine.Object.Destroy(rt);


        //将图片保存
        byte[] bytes = m_PhotoTexture.EncodeToJPG();
        System.IO.File.WriteAllBytes(mFileName, bytes);

        return m_PhotoTexture;
    }
    //--------------------------------------------------------------------
    //从处理后的摄像头渲染获取纹理
    private Texture2D CaptureByCamera(Rect mRect)
    {
        // Renders the AR camera and the label camera into a temporary RenderTexture the size of
        // mRect and copies the result into a new m_PhotoTexture, which it returns. Returns null
        // when no VuforiaBehaviour exists.
        if (null == VuforiaBehaviour.Instance)
        {
            return null;
        }
        Camera m_camera = VuforiaBehaviour.Instance.transform.Find("Camera").GetComponent<Camera>();
        int mRenderTextureColorDepth = 24;  //深度缓冲位数
        RenderTexture rt = new RenderTexture((int)mRect.width, (int)mRect.height, mRenderTextureColorDepth);
        //临时设置相关相机的targetTexture为 rt, 并手动渲染相关相机
        RenderTexture oldRt = m_camera.targetTexture;
        m_camera.targetTexture = rt;
        m_camera.Render();

        RenderTexture oldArRt = null;
        Camera arCamera = UnityHelper.ArlabelCamera;
        if (arCamera != null)
        {
            arCamera.targetTexture = rt;
            arCamera.Render();
        }

        //ps: --- 激活这个rt, 并从中中读取像素。
        RenderTexture oldRtActive = RenderTexture.active; //临时保存当前激活着的 RenderTexture
        RenderTexture.active = rt;
        if (null != m_PhotoTexture)
        {
            UnityEngine.Object.Destroy(m_PhotoTexture);
            m_PhotoTexture = null;
        }
        m_PhotoTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);  //初始化图片纹理。 
        m_PhotoTexture.ReadPixels(mRect, 0, 0);     //开始读取像素. mRect 为固定截屏区域
        m_PhotoTexture.Apply();

        //ps: ---恢复之前的设置，既让相关设置恢复为原样，不影响下一次的画面的渲染。 
        m_camera.targetTexture = oldRt;

        if (arCamera != null)
        {
            arCamera.targetTexture = oldArRt;
        }
        RenderTexture.active = oldRtActive;

        UnityEngine.Object.Destroy(rt);


        return m_PhotoTexture;
    }

    //--------------------------------------------------------------------保存截屏
    public delegate void delegateSaveInterceptionImageAfter(string path);
    /// <summary>
    /// 将当前屏幕上的画面全部保存
    /// </summary>
    /// <param name="afterHandler"></param>
    /// <returns></returns>
    public IEnumerator SaveInterceptImg(delegateSaveInterceptionImageAfter afterHandler)
    {
        //先将截屏保存在设备内部作为资源保留起来
        string dirPath = UnityHelper.CameraPath;
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }
        //从截图中获取最新的图片
        DateTime dt = System.DateTime.Now;
        // The name is built from month, day, hour, minute, second and four fraction-of-second
        // digits; the year is not included.
        string tmpFileName = string.Format("{0:MMddHHmmssffff}.jpg", dt);
        yield return new WaitForEndOfFrame();
        string tmpPath = dirPath + "/" + tmpFileName;

        LogSystem.Log("save photo--------:" + tmpPath);
        yield return new WaitForEndOfFrame();
        // This encodes m_PhotoTexture but does not capture, so an InterceptImg capture must come
        // first.
        byte[] bytes = m_PhotoTexture.EncodeToJPG();
        File.WriteAllBytes(tmpPath, bytes);
       
        // The handler is reached only through DoASyncSave.
        yield return StartCoroutine(DoASyncSave(tmpPath,afterHandler));
    }

    /// <summary>
    /// At most one copy is attempted. On success photoSaved is set and the loop exits after its
    /// half-second wait; any exception is logged and breaks out. File.Copy does not overwrite, so
    /// an existing file with the same name ends up as a failure.
    /// </summary>
    private IEnumerator DoASyncSave(string imgPath, delegateSaveInterceptionImageAfter afterhandler)
    {
        bool photoSaved = false;
        // Only Android is handled. On other platforms photoSaved stays false, the handler is not
        // called, and the JPG stays only in UnityHelper.CameraPath.
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("Android platform detected");
            while (!photoSaved)
            {
                //安装好程序后进行一次本地写入，以确保重启分享不会找不到路径
                string sdCameraDir = "/sdcard/DCIM";
                // Falls back to the system DCIM folder when the card folder is absent, then uses
                // or creates its Camera subfolder.
                if (!Directory.Exists(sdCameraDir))
                {
                    sdCameraDir = "/system/DCIM";
                }
                sdCameraDir = sdCameraDir + "/Camera";
                if (!Directory.Exists(sdCameraDir))
                {
                    Directory.CreateDirectory(sdCameraDir);
                }
                try
                {
                    string sdPath = sdCameraDir + "/" + Path.GetFileName(imgPath);
                    File.Copy(imgPath, sdPath);
                    photoSaved = true;
                }
                catch (Exception e)
                {
                    LogSystem.Log("SaveExisting --->>>> " + e.ToString());
                    photoSaved = false;
                    break;
                }
                yield return new WaitForSeconds(0.5f);
            }
        }
        //写入完成后回调
        if (photoSaved && afterhandler != null)
        {
            afterhandler(imgPath);
        }
        yield return new WaitForSeconds(0.5f);
    }

    public static int ScreenShotNumber
    {
        get
        {
            // PlayerPrefs returns 0 when the key has never been set.
            return PlayerPrefs.GetInt("screenShotNumber");
        }
        set
        {
            PlayerPrefs.SetInt("screenShotNumber", value);
        }
    }

}
