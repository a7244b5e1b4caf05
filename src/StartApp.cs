/*
 * Boot sequence of the app, run once from Start as a coroutine. It adds ResLoader and waits for
 * its setup, initializes an ARCamera, loads the Lua script bundle from persistentDataPath and adds
 * UnityHelper. It then starts a Lua state that runs "launcher" and passes Lua's Update, LateUpdate
 * and FixedUpdate functions to the matching Unity callbacks. Last, it makes sure the image
 * location JSON exists and reads it into LuaHelper.imageConfigData. Scripts are found through
 * LoadScriptBundle, so the bundle must be loaded before RunLuaScripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using System.IO;
using System;
using Vuforia;

public class StartApp : MonoBehaviour { // Singleton instance
    public static int SolutionHeight = 1920;
    public static int SolutionWidth  = 1080;




    private LuaState m_luaS = null;
	public static LuaFunction luaUpdateFunc;
    public static LuaFunction luaLateUpdateFunc;
    public static LuaFunction luaFixedUpdateFunc;
    public static GameObject AppGameObject = null;

    private static StartApp m_instance;
    public static StartApp Instance
    {
        get
        {
            return m_instance;
        }
    }

	private AssetBundle luaAssets;

	IEnumerator Start () {
        AppGameObject = this.gameObject;
        m_instance = this;

        // AddComponent runs ResLoader.Awake at once, so Instance is already set on the next line.
        this.gameObject.AddComponent<ResLoader>();
        yield return StartCoroutine(ResLoader.Instance.Initialize());
        
        yield return new WaitForEndOfFrame();

       
        yield return this.gameObject.AddComponent<ARCamera>().OnInit(() =>
        {
        });
        
        string loadPath = string.Empty;
		loadPath = "file://" + Application.persistentDataPath + "/appscripts/0b5edd7afaea9e8d7038fb5b38cffa74." + BaseLoader.GetPlatformName(Application.platform) + ".script";
        
		WWW luaRequest = new WWW (loadPath);
		yield return luaRequest;
		// A failed request leaves luaAssets null, and every later script lookup then returns null.
		luaAssets = luaRequest.assetBundle;
		luaRequest.Dispose();
        // 单例全局管理
        this.gameObject.AddComponent<UnityHelper>().OnInit();

        RunLuaScripts();

        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(InitImageLocationData());
        
    }

    IEnumerator InitImageLocationData() {
        //图片定位数据读取
        if (!Directory.Exists(UnityHelper.CameraPath))
        {
            Directory.CreateDirectory(UnityHelper.CameraPath);
        }
        
        var jsonFile = UnityHelper.CameraPath + "/pelnelixImages.json";
        // A missing file is created holding the JSON of an empty Hashtable, and imageConfigData is
        // set to that same empty table, so the read below is skipped on first run.
        if (!File.Exists(jsonFile))
        {
            FileStream fs = File.Create(jsonFile);
            LuaHelper.imageConfigData = new Hashtable();
            var data = JsonUtility.ToJson(LuaHelper.imageConfigData);
            byte[] bytes = System.Text.Encoding.Default.GetBytes(data);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }
        // Read only when nothing has set the table yet; a read error leaves it null.
        if (LuaHelper.imageConfigData == null)
        {
            using (WWW www = new WWW("file://" + jsonFile))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    var data = www.text;
                    LuaHelper.imageConfigData = MiniJsonExtensions.hashtableFromJson(data);
                    Debug.Log("ARImageConfigData------" + data);
                    www.Dispose();
                }
                else
                {
                    www.Dispose();
                }
            }
        }

        yield return LuaHelper.imageConfigData;
    }
    
    /// <summary>
    /// Draws six distinct numbers from 1 to 40, removing each drawn number from the list, and logs
    /// them joined by dots.
    /// </summary>
    IEnumerator RandomNumber() {
        List<int> lnumer = new List<int>();
        for (int i = 0; i < 40; i ++)
        {
            lnumer.Add(i+1);
        }

        string res = string.Empty;
        for (int i = 0; i < 6; i++)
        {
            int index = UnityEngine.Random.Range(0, lnumer.Count);
            res = res+lnumer[index]+".";
            lnumer.RemoveAt(index);
        }

        LogSystem.Log("六合彩: " + res);
        yield return null;
    }

    private void CameraOnStarted()
    {
        
    }

    public byte[] LoadScriptBundle(string fileName)
    {
		if (null == luaAssets)
		{
			Debug.LogError("load lua  bundle error");
			return null;
		}


		// Same name mapping as LuaLoader: "game.ui.login.lua" is looked up as
		// "Assets/LuaAssets/game/ui/login.lua.bytes".
		string srcPath = fileName.Substring (0, fileName.Length - Path.GetExtension(fileName).ToCharArray().Length).ToLower();
		srcPath = srcPath.Replace (".", "/");
		srcPath += ".lua.bytes";


		TextAsset textAsset = luaAssets.LoadAsset<TextAsset>("Assets/LuaAssets/"+ srcPath);

		if (null != textAsset)
		{
			return textAsset.bytes;
		}
		return null;
    }

	void Update(){
		if (null != luaUpdateFunc) {
			luaUpdateFunc.Call (Time.deltaTime);
		}
	}
	void LateUpdate(){
        if (null != luaLateUpdateFunc)
        {
            luaLateUpdateFunc.Call(Time.deltaTime);
        }
	}
	void FixedUpdate(){
        if (null != luaFixedUpdateFunc)
        {
            // In FixedUpdate, Unity's Time.deltaTime returns the fixed time step.
            luaFixedUpdateFunc.Call(Time.deltaTime);
        }
	}




	void RunLuaScripts(){
		m_luaS = new LuaState ();
		if (null != m_luaS) {
			m_luaS.Start ();
			LuaBinder.Bind (m_luaS);
			// The loader must be set before DoFile so "launcher" is read through LoadScriptBundle.
			m_luaS.ScriptLoader = LoadScriptBundle;
			m_luaS.DoFile ("launcher");
			// The per-frame callers skip any of these that is null.
			luaUpdateFunc = m_luaS.GetFunction ("Update");
			luaLateUpdateFunc = m_luaS.GetFunction ("LateUpdate");
			luaFixedUpdateFunc = m_luaS.GetFunction ("FixedUpdate");
		}
	}

    /// <summary>
    /// 手机加载lua文件需要释放内存
    /// </summary>
    public void DoMyCollect()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // UnusedAssets is invoked by name one second later for a second pass, so renaming it
        // breaks this call.
        Invoke("UnusedAssets", 1);
    }

    void UnusedAssets()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
