/*
 * On start, waits one frame, then loads a bundle file from a folder beside the project's Assets
 * folder and instantiates every asset in it as a GameObject, logging each name.
 */
using UnityEngine;
using System.Collections;

public class TestLoadPrefab : MonoBehaviour {
	// Use this for initialization
	void Start () {
        StartCoroutine(LoadPrefab());
	}

    IEnumerator LoadPrefab()
    {
        yield return null;

        // In the Editor dataPath points to the Assets folder, so "/../" reaches the project root.
        string filepath = "file://" + Application.dataPath + "/../AssetsBundles/Android/prefabbundle.bundle";
        using (WWW www = new WWW(filepath))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                AssetBundle assetBundle = www.assetBundle;
                string[] assetNames = assetBundle.GetAllAssetNames();

                foreach (string assetName in assetNames)
                {
                    GameObject obj = assetBundle.LoadAsset<GameObject>(assetName);
                    LogSystem.Log("obj .name---" + obj.name);
                    Instantiate(obj);
                }
                // The instances stay; the bundle is closed so it can be loaded again.
                assetBundle.Unload(false);
            }
            else
            {
                LogSystem.Log(www.error);
            }
        }
    }
}
