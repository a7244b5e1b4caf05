/*
 * Unity-side hub between Lua, the AR camera and the Android app. OnInit sets the download folders,
 * gets the current Android activity and creates the EventSystem, registering a handler for each
 * message that LuaHelper and ARTools dispatch; EvtSys is null until then. Commands from the app
 * arrive as JSON in SendCommandByApp and are passed to Lua when marked "LUA:", while commands from
 * Lua reach the app through SendMessageToApp. It also loads and downsizes local target images,
 * runs one delayed Lua call at a time, toggles camera and tracker, starts the gyro camera and
 * retries a photo once the app grants permission.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using LIFE;
using ThirdParty;

public class UnityHelper : MonoBehaviour {

    public static float SolutionWidth = 1080;
    public static float SolutionHeight = 1920;

    private AndroidJavaObject androidHelper = null;

    #region COMMAND
    //unity  send command to native app
    [Serializable]
    public class CommandStruct
    {
        /// <summary>
        /// Command name and content text passed to the app's SendAppCommand method.
        /// </summary>
        public string command = null;
        public string content = null;
    }

    private static EventSystem evtSystem = null;
    public static EventSystem EvtSys
    {
        get { return evtSystem; }
    }


    /// <summary>
    /// 初始化Android JAR包信息
    /// </summary>
    public void OnInit()
    {
        // Download folders lie three levels above Application.dataPath; the setters below can
        // change them later.
        m_sImageDownLoadUrl = Application.dataPath + "/../../../DownLoadImage/";
        m_sMediaDownLoadUrl = Application.dataPath + "/../../../DownLoadMedia/";
        m_sVideoDownLoadUrl = Application.dataPath + "/../../../DownLoadVideo/";

        AndroidJavaClass unityplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (null != unityplayer)
            androidHelper = unityplayer.GetStatic<AndroidJavaObject>("currentActivity");
        UIModelRootObj = GameObject.Find("UIModelCanvas");
        RegisterEvents();
    }

    /// <summary>
    /// 注册unity监听事件
    /// Unity的所有接受消息的回调函数
    /// </summary>
    private void RegisterEvents()
    {
        // A new EventSystem is made on every call, so calling OnInit again drops all earlier
        // registrations.
        evtSystem = new EventSystem();
        evtSystem.registerEvtHandler(EventMessageDefine.SEND_COMMAND2APP_BY_LUA, SendMessageToApp);
        evtSystem.registerEvtHandler(EventMessageDefine.CAMERA_SWITCH,SwitchCamera);
        evtSystem.registerEvtHandler(EventMessageDefine.LUA_DELAY_INVOKE,LuaInvoke);
        evtSystem.registerEvtHandler(EventMessageDefine.LUA_DELAY_INVOKE_CANCEL, LuaInvokeCanel);
        evtSystem.registerEvtHandler(EventMessageDefine.GYRO_DROID_START,GyroDroidStart);
        evtSystem.registerEvtHandler(EventMessageDefine.CAMERA_ENABLE, CameraEnable);
        evtSystem.registerEvtHandler(EventMessageDefine.TRACKER_ENABLE, TrackerEnable);
        evtSystem.registerEvtHandler(EventMessageDefine.LUA_LOAD_SERVER_URL_IMAGE_TEXTURE, LoadLocalUrlTexture);
        evtSystem.registerEvtHandler(EventMessageDefine.LUA_LOAD_ARIMAGE_TEXURE, LoadARImageTexture);
    }

    private void CameraEnable(object param)
    {
        // The parameter is read through its string form, so true or "True" both work; text other
        // than a bool throws a FormatException.
        bool enable = bool.Parse(Convert.ToString(param));
        ARCamera.Instance.CameraEnable(enable);
        // A stopped camera also means no tracking, so isTracker is cleared as well.
        if (!enable)
            isTracker = false;
    }
    private void TrackerEnable(object param)
    {
        bool enable = bool.Parse(Convert.ToString(param));
        ARCamera.Instance.TrackerEnable(enable);
        isTracker = enable;
    }
    public void SavePhoto(ARCamera.delegateSaveInterceptionImageAfter afterhandler)
    {
        StartCoroutine(ARCamera.Instance.SaveInterceptImg(afterhandler));
    }
    /// <summary>
    /// 截取相机空间的场景（截图是自动保存的）
    /// </summary>
    /// <param name="afterHandler">截图后的回调</param>
    public void TakePhoto(ARCamera.delegateInterceptiontImageAfter afterHandler)
    {
        LogSystem.Log("MainCednterPanel---------OnBtnCaptImageHandler------------------------");
        // The handler is kept so JudgeJurisdiction can start the capture again once the app
        // reports that permission was granted.
        takePhotoHandler = afterHandler;
        StartCoroutine(ARCamera.Instance.InterceptImg(afterHandler));
    }

    public void GetPreviligeFromDevice(int type)
    {
    }

    /// <summary>
    /// 切换相机
    /// </summary>
    /// <param name="param">nouse</param>
    private void SwitchCamera(object param)
    {
        LogSystem.Log("UnityHelper.SwitchCamera");
        ARCamera.Instance.SwitchCamera();
    }

    /// <summary>
    /// 用于接受来自Android的执行命令
    /// </summary>
    /// <param name="_jsstr">js格式的命令数据</param>
    public void SendCommandByApp(string _jsstr)
    {
        if (string.IsNullOrEmpty(_jsstr))
            return;
        // Expects an object like {"command":"LUA:open","content":{...}}; content is passed on
        // re-encoded as JSON, and a missing or null key drops the message.
        Hashtable data = MiniJsonExtensions.hashtableFromJson(_jsstr);
        if (null == data)
            return;
        string key = "command";
        if (!data.ContainsKey(key) || null == data[key])
            return;
        string key1 = "content";
        if (!data.ContainsKey(key1) || null == data[key1])
            return;
        SendCommandByApp(data[key].ToString(), MiniJsonExtensions.toJson(data[key1] as Hashtable));
    }

    /// <summary>
    /// 用于接受来自Android的执行命令
    /// </summary>
    /// <param name="_command">命令名称</param>
    /// <param name="_value">数据</param>
    public void SendCommandByApp(string _command, string _value)
    {
        if (string.IsNullOrEmpty(_command))
            return;
        // Only commands containing "LUA:" are used; every "LUA:" is removed before the command
        // reaches Lua, and other commands are ignored.
        if (_command.IndexOf("LUA:") >= 0)
        {
            LuaHelper.SendCommandToLua(_command.Replace("LUA:", string.Empty), _value);
        }
        else
        {
        }
    }

    /// <summary>
    /// 发送消息到Android端（由LUA控制）
    /// </summary>
    /// <param name="_command">命令</param>
    /// <param name="_value">数据</param>
    public void SendCommandToApp(string _command, string _value)
    {
        // Goes to the Android activity directly, without the event system.
        CommandStruct cs = new CommandStruct();
        cs.command = _command;
        cs.content = _value;
        SendMessageToApp(cs);
    }
    /// <summary>
    /// 向Android端发送消息
    /// </summary>
    /// <param name="param"></param>
    private void SendMessageToApp(object param)
    {
        // Handler for SEND_COMMAND2APP_BY_LUA; payloads that are not a CommandStruct are ignored.
        CommandStruct commandStruct = param as CommandStruct;
        if (null == commandStruct) return;
        SendMessageToApp(commandStruct);
    }

    private void SendMessageToApp(CommandStruct _commandStruct)
    {
        string data = _commandStruct.content;
        if (null != androidHelper)
        {
            LogSystem.Log(androidHelper.ToString());
            // Calls SendAppCommand(command, content) on the Android activity found in OnInit.
            androidHelper.Call("SendAppCommand", _commandStruct.command, data);
        }
        else
        {
            LogSystem.Log("error: UnityHelper.SendCommondToApp() androidHelper is null  ");
        }
    }

    //用于调用延时附加Unity的方法
    public class LuaInvoker
    {
        /// <summary>
        /// Shared carrier for Lua callbacks: delayed calls use caller, func and delay; URL image
        /// loads use caller, func, path and param; ARTools calls func with caller and param.
        /// </summary>
        public LuaTable caller = null;
        public LuaFunction func = null;
        public float delay = 0f;
        public LuaTable param = null;
        public string path = null;
        public object extra = null;
    }

    /// <summary>
    /// The single pending delayed call; it stays set after firing until the next LuaInvoke or
    /// cancel.
    /// </summary>
    private LuaInvoker invokerData = null;

    /// <summary>
    /// lua延迟调用Unity的方法
    /// </summary>
    /// <param name="param">LuaInvoker</param>
    private void LuaInvoke(object param)
    {
        // Clearing first means a new request always replaces the pending one.
        LuaInvokeCanel(null);
        invokerData = param as LuaInvoker;
        // A missing invoker or a delay that is not positive is logged and nothing is scheduled.
        if (null == invokerData || invokerData.delay <= 0f)
        {
            LogSystem.Log("error :UnityHelper.LuaInvoke  invoker is null");
            return;
        }
        // Invoke takes the method by name, so renaming InvokeMethod stops delayed calls.
        Invoke("InvokeMethod", invokerData.delay);
    }

    private void LuaInvokeCanel(object param)
    {
        CancelInvoke("InvokeMethod");
        invokerData = null;
    }

    /// <summary>
    /// 通过Lua语言实现的函数
    /// </summary>
    private void InvokeMethod()
    {
        if (null == invokerData)
            return;
        // Only caller is passed; the invoker's param is not sent to Lua.
        invokerData.func.Call(invokerData.caller);

    }


    /// <summary>
    /// 在高包的时候修复高包的陀螺仪没有启动的问题
    /// </summary>
    /// <param name="param">ARCamera名称|handheldAROverlayCamera</param>
    private void GyroDroidStart(object param)
    {
        // The parameter is the name of the camera object that gets the gyro controller; an empty
        // name does nothing.
        string camName = Convert.ToString(param);
        if (string.IsNullOrEmpty(camName))
            return;
        if(null == GyroCamController.Instance)
        {
            GameObject obj = GameObject.Find(camName);
            if(null != obj)
            {
                // Added only when no controller exists yet; the same object's Camera is stored in
                // ArlabelCamera.
                obj.AddComponent<GyroCamController>();
                /*判断是不是找到相机而已*/
                ArlabelCamera = obj.GetComponent<Camera>();
            }
        }
        else
        {
            LogSystem.Log("[error]:  GyroCamController is already exist");
        }
      
    }

    /// <summary>
    /// 加载本地路径的图片
    /// </summary>
    /// <param name="param">TextureLoadParam</param>
    private void LoadARImageTexture(object param)
    {
        // Handler for LUA_LOAD_ARIMAGE_TEXURE; loading runs as a coroutine, so the callback comes
        // in a later frame.
        TextureLoadParam tmp = param as TextureLoadParam;
        StartCoroutine(DoLoadLocalTexture1(tmp));
    }
    IEnumerator DoLoadLocalTexture1(TextureLoadParam _param)
    {
        string path = _param.path;

        // The path is read through a "file:" URL; on any error the coroutine ends and the callback
        // is never called.
        using (WWW request = new WWW("file:" + path))
        {
            yield return request;

            Texture2D showTexture = null;
            if (request.isDone && string.IsNullOrEmpty(request.error))
            {
                showTexture = request.texture;
                // Resizing and compressing wait for the end of the frame before the texture is
                // handed on.
                yield return new WaitForEndOfFrame();
                JustTexture(ref showTexture);

                if (null != _param.callback)
                {
                    _param.callback(showTexture,_param.param);
                }
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// 加载图片根据尺寸等比例伸缩，以及创建
    /// </summary>
    /// <param name="texture"></param>
    private void JustTexture(ref Texture2D texture)
    {
        // Textures over 1024 on either side are shrunk so the longer side is 1024, keeping the
        // ratio: 2048x1536 gives t = 0.5 and 1024x768. Smaller ones keep their size and are
        // compressed in place.
        if(texture.width > 0 && texture.height > 0)
        {
            if(texture.width > 1024 || texture.height > 1024)
            {
                int w=0;
                int h = 0;
                if(texture.width > texture.height)
                {
                    var t = 1024f / texture.width;
                    w = 1024;
                    h = (int)(texture.height*t);
                }
                else
                {
                    var t = 1024f / texture.height;
                    w = (int)(texture.width*t);
                    h = 1024;
                }
                // The scaled texture replaces the caller's through the ref parameter.
                texture = UtilTools.ScaleTexture(texture, w, h);
            }
            else
            {
                texture.filterMode = FilterMode.Trilinear;
                texture.anisoLevel = 8;
                // Compress(true) uses the higher-quality compression mode.
                texture.Compress(true);
            }
        }
    }

    #region 
    /// <summary>
    /// Handler for LUA_LOAD_SERVER_URL_IMAGE_TEXTURE; the LuaInvoker rides in param1 so the handler
    /// can find the Lua callback.
    /// </summary>
    private void LoadLocalUrlTexture( object param)
    {
        LuaInvoker data = param as LuaInvoker;
        LoadImageHelper.Instance.AddLoaderTask(data.path, new Vector2(256,256), LoadLocalUrlTextureHandler, new LoadImageHelper.LoadImageParam { param1 = data });
    }

    /// <summary>
    /// 远程图片下载回调函数
    /// </summary>
    /// <param name="_texture">下载成功的纹理，若下载失败，值为null</param>
    /// <param name="param">LuaHelper.LoadServerUrlImage(caller,func,path,param)中param参数</param>
    private void LoadLocalUrlTextureHandler(Texture2D _texture, object param)
    {
        // Lua receives (caller, texture, param) as given to LuaHelper.LoadServerUrlImage.
        LuaInvoker data = (param as LoadImageHelper.LoadImageParam).param1 as LuaInvoker;
        data.func.Call(data.caller, _texture, data.param);
    }
    #endregion

    /// <summary>
    /// 在IOS上停止陀螺仪的更新
    /// </summary>
    public void IOSStopGyroUpdates()
    {
        // Does nothing when no gyro controller was created.
        if(null != GyroCamController.Instance)
        {
            GyroCamController.Instance.StopGyro();
        }
    }

    /// <summary>
    /// Android端回传结果
    /// <param name="state">0 为调用Android接口判断是否有权限；1：Android端判断之后的结果回传给Unity端</param>
    /// </summary>
    public void JudgeJurisdiction(string state)
    {
        if (string.IsNullOrEmpty(state))
        {
            return;
        }
        // Expects JSON such as {"type":t,"state":s}; values that do not parse as integers count as
        // 0.
        Hashtable data = ThirdParty.MiniJsonExtensions.hashtableFromJson(state);
        if (null == data)
        {
            return;
        }
        string key = "type";
        if (!data.ContainsKey(key))
        {
            return;
        }
        int type = 0;
        int.TryParse(data[key].ToString(), out type);
        //相机拍摄的权限
        if (type == UtilTools.PrivilegeDefine.image)
        {
            //这是Android端回复Unity端判断权限通过了
            if (!data.ContainsKey("state"))
            {
                return;
            }
            int allow = 0;
            int.TryParse(data["state"].ToString(), out allow);
            // A state of 0 means permission was refused, so no capture starts.
            if (allow == 0)
                return;

            // Reuses the handler stored by TakePhoto; nothing happens if no photo was requested
            // before.
            if (null != takePhotoHandler)
                StartCoroutine(ARCamera.Instance.InterceptImg(takePhotoHandler));
        }
        key = "type";

    }
    private ARCamera.delegateInterceptiontImageAfter takePhotoHandler = null;

    //用户图片保存的路径
    public static string CameraPath
    {
        // Creates the camera folder when missing and returns its V_photos subfolder, which is not
        // created here; the fallback path is used only if the folder still does not exist.
        get
        {
            string path = "/sdcard/DCIM/Camera";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            if (System.IO.Directory.Exists(path))
            {

                return path + "/V_photos";
            }
            return "/system/DCIM/Camera/V_photos";
        }
    }

    //当前AR配置文件takein正在使用的配置
    public static string ArConfigDir
    {
        // Ends with a slash, so callers can append a file name directly, as ARTools does with
        // nodeName + ".jpg".
        get
        {
            return Application.persistentDataPath + "/targets/";
        }
    }
    #endregion
#region TEXTURE

    #region 用于AR TAGET的下载和显示
    /// <summary>
    /// Request for a local image: once loaded, callback gets the texture and param as given.
    /// </summary>
    public class TextureLoadParam
    {
        public string path = null;
        public LoadArTextureCallback callback = null;
        public object param = null;
    }

    public delegate void LoadArTextureCallback(Texture2D texture, object param);

    /// <summary>
    /// Camera found by GyroDroidStart; null until that runs with a name that exists.
    /// </summary>
    public static Camera ArlabelCamera = null;
    /// <summary>
    /// Set by TrackerEnable and cleared when the camera is disabled.
    /// </summary>
    public static bool isTracker = false;

    #endregion
    #region FILE 
    private static string m_sImageDownLoadUrl = null;

    private static string m_sMediaDownLoadUrl = null;

    private static string m_sVideoDownLoadUrl = null;

    public static string ImageDownLoadUrl
    {
        get { return m_sImageDownLoadUrl; }
        set { m_sImageDownLoadUrl = value; }
    }

    public static string MediaDownLoadUrl
    {
        get { return m_sMediaDownLoadUrl; }
        set { m_sMediaDownLoadUrl = value; }
    }
    public static string VideoDownLoadUrl
    {
        get { return m_sVideoDownLoadUrl; }
        set { m_sVideoDownLoadUrl = value; }
    }
    #endregion
#endregion

#region UI

    #region UnityHelper
    /// <summary>
    /// Set to the "UIModelCanvas" object in OnInit; null before that or when no such object exists.
    /// </summary>
    private static GameObject UIModelRootObj = null;
    public static GameObject UIModelRoot
    {
        get
        {
            return UIModelRootObj;
        }
    }
    #endregion

    #endregion

   
}
