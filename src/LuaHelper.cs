/*
 * Static bridge through which Lua scripts reach Unity and native code. OnInit stores a Lua table
 * and function that SendCommandToLua later uses for commands coming from the app, and it finds the
 * "LoadHelper" object whose UnityHelper the photo methods use, so it must run before those.
 * Lua-side requests such as delayed calls, URL image loads and commands to the app are turned into
 * messages on UnityHelper.EvtSys and handled there. The rest loads, instantiates and queries
 * objects, downloads target images, and records where photos were taken in a JSON file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LuaInterface;
using LIFE;
using System;


/// <summary>
/// Lua语言支持类
/// </summary>
public class LuaHelper :MonoBehaviour
{
    /// <summary>
    /// 缓存的Lua调用
    /// </summary>
    static LuaTable luaLogicCaller = null;
    /// <summary>
    /// Lua entry point set by OnInit; while it is null SendCommandToLua drops every command.
    /// </summary>
    static LuaFunction luaLogicFunc = null;
    static public GameObject LoadHelper { get; set; }
    static public GameObject UIRoot { get; set; }

    /// <summary>
    /// Seconds of real time since the app started, read fresh on each access.
    /// </summary>
    public static float unityStartLongTime
    {
        get
        {
            return Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Lua语言初始化函数
    /// called by lua
    /// </summary>
    public static void OnInit(LuaTable caller, LuaFunction func)
    {
        // Calling this again replaces the stored callback, so only the latest Lua receiver gets
        // app commands.
        luaLogicCaller = caller;
        luaLogicFunc = func;
        LoadHelper = GameObject.Find("LoadHelper");
        UIRoot = GameObject.Find("Canvas");
    }

  
    public static void SetLog(bool _isLog)
    {
        LogSystem.isDebug = _isLog;
    }

    /// <summary>
    /// Builds a camera culling mask from comma-separated layer names; e.g. "Default, UI" sets bits
    /// 0 and 5, giving 33. If no name resolves, the mask is 0 and the camera draws no layer.
    /// </summary>
    public static void SetCullingMask(string masks,GameObject obj)
    {
        if (null == obj)
            return;
        Camera cam = obj.GetComponent<Camera>();
        if (cam == null)
            return;
        // Names are trimmed, and an unknown one (NameToLayer gives -1) is skipped.
        string[] items = masks.Split(',');
        if (items == null || items.Length<=0)
            return;
        int cullingMask = 0;
        for (int i = 0; i < items.Length;i++)
        {
            int layer = LayerMask.NameToLayer(items[i].Trim());
            if (layer >= 0)
                cullingMask |= 1 << layer;
        }
        LogSystem.Log("layer culling ----"+cullingMask);
        cam.cullingMask = cullingMask;
        
    }

    /// <summary>
    /// The callback always runs with (caller, asset or null, param) whenever func is set, either at
    /// once on bad input or when the async load finishes.
    /// </summary>
    public static void LoadGameObj(string path,LuaTable caller,LuaFunction func,LuaTable param)
    {
        if (string.IsNullOrEmpty(path) || null == func || null == caller)
        {
            if (null != func)
                func.Call(caller, (ResLoader.ILoadAsset)null, param);
            return;
        }
        ResLoader.Instance.LoadAssetAsync(path, (asset, obj) => 
        {
            // A failed or empty load calls back with a null asset, like the early-return path
            // above.
            if(asset != null && null != asset.gameObj)
                func.Call(caller, asset,param);
            else
                func.Call(caller, (ResLoader.ILoadAsset)null, param);
          
        }, null);
    }
    public static void UnloadGameObj(ResLoader.ILoadAsset asset)
    {
        ResLoader.Instance.UnloadAsset(asset);
    }

    /// <summary>
    /// Lua arrays start at 1, so component i goes to table[i + 1]; search includes obj and its
    /// children.
    /// </summary>
    public static void GetComponents(GameObject obj, Type type, LuaTable table)
    {
        Component[] comps = obj.GetComponentsInChildren(type);
        for (int i = 0; i < comps.Length; i++)
        {
            table[i + 1] = comps[i];
        }
    }

    /// <summary>
    /// Objects are keyed by name, so two with the same name leave only the later one in the table.
    /// </summary>
    public static void GetObjectsByComponentInChildren(GameObject obj,Type type,LuaTable table)
    {
        Component[] comps = obj.GetComponentsInChildren(type);
        for(int i = 0; i < comps.Length; i++)
        {
            GameObject target = comps[i].gameObject;
            table[target.name] = target;
        }
    }

    //send command to lua with the image target packag or some other ui
    public static void SendCommandToLua(string _command,string _value)
    {
        // Relays a command from the app to the Lua function stored in OnInit as (caller, command,
        // value).
        if (string.IsNullOrEmpty(_command) || null == luaLogicFunc)
            return;
        luaLogicFunc.Call(luaLogicCaller,_command,_value);
    }
    public static void SendCommandByLua(string _command, string _value)
    {
        // A command containing "App:" has every "App:" removed and is sent to the native app:
        // "App:share" goes out as "share" through UnityHelper.SendMessageToApp. Any other command
        // is used as the event name itself, with the value as its parameter.
        if (_command.IndexOf("App:") >= 0)
        {
            UnityHelper.CommandStruct CMDStruct = new UnityHelper.CommandStruct();
            CMDStruct.command = _command.Replace("App:", string.Empty);
            CMDStruct.content = _value;
            UnityHelper.EvtSys.DispatchMessage(EventMessageDefine.SEND_COMMAND2APP_BY_LUA,CMDStruct);
        }
        else
        {
            UnityHelper.EvtSys.DispatchMessage(_command,_value);
        }
    }
    /// <summary>
    /// 截取相机图像
    /// </summary>
    /// <param name="caller">Lua回调的调用者</param>
    /// <param name="func">截图之后的回调</param>
    public static void ARCameraCapture(LuaTable caller,LuaFunction func)
    {
        LogSystem.Log("MainCednterPanel---------OnBtnCaptImageHandler------------------------");

        // LoadHelper is the object found in OnInit; func runs only when a photo was taken.
        UnityHelper helper = LoadHelper.GetComponent<UnityHelper>();
        if (null == helper)
            return;
        helper.TakePhoto((photo) => {
            if(null != photo)
                func.Call(caller, photo);
            });
    }
    /// <summary>
    /// 保存相机的截图
    /// </summary>
    /// <param name="caller">Lua回调的调用者</param>
    /// <param name="func">保存之后的回调，参数为截图保存的路径</param>
    public static void ARCameraSaveCapture(LuaTable caller, LuaFunction func)
    {
        UnityHelper helper = LoadHelper.GetComponent<UnityHelper>();
        if (null == helper)
            return;
        // The path is the saved image's location; func is not called when it is null.
        helper.SavePhoto((path) => {
            if (path != null)
                func.Call(caller, path);
        });
    }

    //delay invoke 
    public static void DelayInvoke( LuaTable caller,LuaFunction func,float delay)
    {
        // UnityHelper.LuaInvoke cancels any pending delayed call first, so only the latest one
        // stays scheduled, and a delay of zero or less schedules nothing; func is later called
        // with caller only.
        UnityHelper.LuaInvoker data = new UnityHelper.LuaInvoker();
        data.caller = caller;
        data.func = func;
        data.delay = delay;
        UnityHelper.EvtSys.DispatchMessage(EventMessageDefine.LUA_DELAY_INVOKE,data);
    }

    public static void DelayInvokeCanel()
    {
        UnityHelper.EvtSys.DispatchMessage(EventMessageDefine.LUA_DELAY_INVOKE_CANCEL,null);
    }


    /// <summary>
    /// 实例化一个游戏物体
    /// </summary>
    /// <param name="func">实例化完成后的回调</param>
    /// <param name="obj">要实例化的物体</param>
    public static void InstantiateObject(LuaTable caller, LuaFunction func,GameObject obj,LuaTable param)
    {
        // The object is instantiated even when caller is null, but func is only called when caller
        // is set.
        if (func == null)
        {
            return;
        }
        if (obj != null)
        {
            GameObject instObj = GameObject.Instantiate(obj);
            if (caller != null)
            {
                func.Call(caller, instObj,param);
            }
        }
        else
        {
            if (caller != null)
            {
                func.Call(caller, (GameObject)null,param);
            }
        }
    }

    public static void DestroyObj(GameObject obj)
    {
        GameObject.DestroyObject(obj);
    }

    public static void LoadServerUrlImage(LuaTable caller, LuaFunction func,string path,LuaTable param)
    {
        // UnityHelper loads the image at path and calls func(caller, texture, param), with a null
        // texture when the load fails.
        UnityHelper.LuaInvoker data = new UnityHelper.LuaInvoker();
        data.caller = caller;
        data.func = func;
        data.param = param;
        data.path = path;
        UnityHelper.EvtSys.DispatchMessage(EventMessageDefine.LUA_LOAD_SERVER_URL_IMAGE_TEXTURE, data);
    }

    public static bool LoadArTagetImage(GameObject obj,string url,int type)
    {
        if (null == obj)
            return false;
        MeshRenderer render = obj.GetComponent<MeshRenderer>();
        if (null == render)
            return false;

        // A new AsyncImageDownload is added on every call; true means only that the download
        // started.
        AsyncImageDownload tmp = obj.AddComponent<AsyncImageDownload>();
        tmp.SetImage(url, (texture, obj2) =>
        {
            if (null != texture)
            {
                render.material.mainTexture = texture;
                // Type 3 flips the image on both axes, as ARTools does for local target images.
                if (type == 3)
                {
                    render.material.mainTextureScale = new Vector2(-1f, -1f);
                }
                else if(type == 2)
                {
                }
            }
            else
            {
            }
            // The object is hidden once the download finishes, whether or not a texture arrived.
            obj.SetActive(false);
        }
        , null);
        return true;
    }
  
    /// <summary>
    /// Photo records keyed by file name; while it is null RecordPhotoImageLocation records nothing
    /// and returns false.
    /// </summary>
    public static System.Collections.Hashtable imageConfigData = null;

    /// <summary>
    /// 记录产生的图片
    /// </summary>
    /// <param name="imgPath">图片文件名</param>
    /// <param name="json">图片产生时所在的目录位置json数据</param>
    /// <returns></returns>
    public static bool RecordPhotoImageLocation(string imgPath,string json)
    {
        if (null == imageConfigData)
            return false;
        string name = System.IO.Path.GetFileNameWithoutExtension(imgPath);
        // A photo with the same file name (without extension) replaces the earlier record.
        imageConfigData[name] = json;

        // The whole table is written out each time, replacing the file, so the file always holds
        // every record in memory.
        string jsonStr = MiniJSON.jsonEncode(imageConfigData);

        string configFilePath = UnityHelper.CameraPath + "/pelnelixImages.json";
        if (System.IO.File.Exists(configFilePath))
        {
            System.IO.File.Delete(configFilePath);
        }
        System.IO.FileStream fs = System.IO.File.Create(configFilePath);
        var bytes = System.Text.Encoding.Default.GetBytes(jsonStr);
        fs.Write(bytes, 0, bytes.Length);
        fs.Flush();
        fs.Close();
        return true;
    }
}
