/*
 * Loads one asset bundle of Lua scripts, indexes its asset paths, and later serves a script's
 * bytes by dotted module name. OnInit points the folder at the jar:file URL of the Android
 * package's assets/LuaAssets directory and loads the bundle found there; LoadBundle can be called
 * again with a callback. The bundle and the index are static, so LoadScriptBundle finds scripts
 * only after a load has completed. Each script's TextAsset is loaded from the bundle on its first
 * request and reused after that.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class LuaLoader : MonoBehaviour {

    private static readonly string ASSET_FILE_EXTENSION = ".bytes";

    /// <summary>
    /// A later successful load replaces it and overwrites index entries of the same name.
    /// </summary>
    private static AssetBundle assetsBundle = null;

    private static Dictionary<string, LuaAsset> luaAssetsMap = new Dictionary<string, LuaAsset>();

    private string sUnzipDir = string.Empty;

    public class LuaAsset {
        public string assetName;
        public string fileName;

        public TextAsset asset;

        public LuaAsset(string _assetName, string _fileName, TextAsset _asset) {
            assetName = _assetName;
            fileName = _fileName;
            asset = _asset;
        }
    }


    public IEnumerator OnInit()
    {
        sUnzipDir = "jar:file://" + Application.dataPath + "!/assets/LuaAssets/";
        yield return LoadBundle(null);
    }

    public static byte[] LoadScriptBundle(string fileName)
    {
		if (null == assetsBundle)
		{
			Debug.LogError("load lua  bundle error");
		}

        LuaAsset asset = GetFilePathFromBundleAsset(fileName);
        if (asset != null)
        {
            return asset.asset.bytes;
        }

		return null;
    }

    //load bundle first to check
    private IEnumerator LoadBundleFromFile(string url,Action action)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                assetsBundle = www.assetBundle;
                // Only names are indexed here; each entry's TextAsset stays null until
                // GetFilePathFromBundleAsset first matches it.
                string[] assets = assetsBundle.GetAllAssetNames();
                foreach (string assetName in assets)
                {
                    LuaAsset asset = new LuaAsset(assetName, Path.GetFileName(assetName),null);
                    luaAssetsMap[asset.assetName] = asset;
                }

                LogSystem.Log("LuaLoader.LoadBundleFromFile() bundle load success ");
                // The callback runs only on success and is not called when the load fails.
                if (action != null) {
                    action();
                }
            }
            else {
                LogSystem.Log("LuaLoader.LoadBundleFromFile error" + www.error);
            }
            
        }
    }

	public IEnumerator LoadBundle(Action action)
	{
        string fileName = Path.Combine(sUnzipDir, UtilTools.GetMD52("luaScript") + ".script");
        // A URL, such as the jar:file one into the package, can't be checked with File.Exists; WWW
        // reports its error instead.
        if (!fileName.Contains("://") && !File.Exists(fileName))
		{
			LogSystem.Log("load bundle error: no file " + fileName);
            yield return null;
        }
        else
        {
            yield return LoadBundleFromFile(fileName, action);
        }
	}
		
	//fileName must like "sundbox/uilogin.lua."
	private static LuaAsset GetFilePathFromBundleAsset(string fileName)
	{
		// Strips the last extension, lowercases, and turns dots into folders: "game.ui.login.lua"
		// becomes "game.ui.login", then "game/ui/login", then "game/ui/login.lua.bytes".
		string srcPath = fileName.Substring (0, fileName.Length - Path.GetExtension(fileName).ToCharArray().Length).ToLower();
        srcPath = srcPath.Replace('.', '/');
        LogSystem.Log("srcPath:" + srcPath);

        srcPath = srcPath + ".lua" + ASSET_FILE_EXTENSION;
        LogSystem.Log("lua file : " + srcPath);
        // A linear scan of the whole index; when several assets share the same ending, whichever
        // the Dictionary yields first is returned.
        var e = luaAssetsMap.GetEnumerator();
        while(e.MoveNext())
        {
            LuaAsset temp = luaAssetsMap[e.Current.Key];
            // Matching is by the end of the full asset path, from a folder boundary, so the
            // bundle's folder prefix need not be given.
            if (("/" + temp.assetName).EndsWith("/" + srcPath))
            {
                if (temp.asset == null)
                {
                    LogSystem.Log("LuaLoader.GetFilePathFromBundleAsset():loader asset");
                    temp.asset = assetsBundle.LoadAsset<TextAsset>(temp.assetName);
                }
                return temp;
            }
        }
        return null;
	}



}
