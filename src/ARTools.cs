/*
 * Builds AR target placeholder objects under a given parent and asks for their target images to be
 * loaded onto them. A cylinder target is one copy of a cached template named after the node. A
 * cuboid target is read from an XML config: ParseArXml loads and caches the document,
 * CreateCuboidImage collects one TrackingDataNode per part with its position, rotation and size,
 * and SetupCuboidChildObjs creates one quad per part under a new "ChildTargets" object. Image
 * loads go out through UnityHelper.EvtSys, so UnityHelper.OnInit must have run first, and the
 * images are applied later by LoadArTextureCallbackHandler.
 */
using LuaInterface;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
public class ARTools : MonoBehaviour
{
    /// <summary>
    /// Data for one cuboid part, keyed by name: pos and rot come from a MultiTarget child, scale
    /// from the matching ImageTarget, and trackObj is the quad made for it.
    /// </summary>
    public class TrackingDataNode
    {
        public string name = string.Empty;
        public Vector3 scale;
        public Vector3 pos;
        public Vector4 rot;
        public GameObject trackObj;
    }

    /// <summary>
    /// Parsed XML documents keyed by file path; a path is loaded from disk once, so later changes
    /// to that file are not read again while the app runs.
    /// </summary>
    static Dictionary<string, XmlDocument> xmlDocMap = new Dictionary<string, XmlDocument>();

    /// <summary>
    /// 生成圆柱体形状的AR TARGET IMAGE
    /// </summary>
    /// <param name="xmlName">标定的xml文件名称</param>
    /// <param name="nodeName">目标名称</param>
    /// <param name="parentObj">AR Taget要挂在的父节点</param>
    public static void CreateCylinderImage(string xmlName,string nodeName,GameObject parentObj,UnityHelper.LuaInvoker invoker = null)
    {
        // Goes straight to SetupCylinderChildObj; no XML is read for a cylinder, and the image
        // file is found from nodeName alone.
        SetupCylinderChildObj(parentObj, xmlName, nodeName, invoker);
    }

    /// <summary>
    /// Template copied for each cylinder; it is looked up under StartApp.AppGameObject on first use
    /// and then reused.
    /// </summary>
    static GameObject cylinderTempObj = null;
    private static void SetupCylinderChildObj(GameObject parentObj,string xmlName, string nodeName, UnityHelper.LuaInvoker invoker = null)
    {
        if (null == cylinderTempObj)
        {
            cylinderTempObj = StartApp.AppGameObject.transform.Find("arTemplate/Cylinder").gameObject;
            if (null == cylinderTempObj)
                return;
        }

        if (null == parentObj)
            return;
        

        // The copy is named nodeName, so a later lookup under the parent goes by that name, and
        // the same name picks the image file ArConfigDir + nodeName + ".jpg".
        GameObject childObj = GameObject.Instantiate(cylinderTempObj);
        childObj.name = nodeName;
        childObj.transform.SetParent(parentObj.transform);
        UtilTools.AddChild(parentObj.transform, childObj.transform);
        MeshRenderer render = childObj.GetComponent<MeshRenderer>();
        UnityHelper.EvtSys.DispatchMessage(EventMessageDefine.LUA_LOAD_ARIMAGE_TEXURE, new UnityHelper.TextureLoadParam { path = UnityHelper.ArConfigDir + nodeName + ".jpg", callback = LoadArTextureCallbackHandler, param = render });
    }
    /// <summary>
    /// 解析TARGET IMAGE的XML文件和图片资源
    /// </summary>
    /// <param name="path">要打开XML的路径</param>
    /// <returns>XML解析之后的节点信息</returns>
    public static XmlNode ParseArXml(string path)
    {
        // A missing file gives null without touching the cache.
        if (!System.IO.File.Exists(path))
            return null;
        XmlDocument xmlDoc = null;
        xmlDocMap.TryGetValue(path, out xmlDoc);
        if(null == xmlDoc)
        {
            xmlDoc = new XmlDocument();
            // With no resolver, no external DTDs or entities are fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);
            xmlDocMap.Add(path, xmlDoc);
        }

        // Callers get the Tracking element, which holds both the MultiTarget and the ImageTarget
        // elements read by CreateCuboidImage.
        XmlNode XmlNode = xmlDoc.SelectSingleNode("QCARConfig/Tracking");
        if (null == XmlNode)
        {
            xmlDoc.RemoveAll();
            xmlDoc = null;
        }
        return XmlNode;
    }

    /// <summary>
    /// 生成长方形的AR TARGET IMAGE
    /// </summary>
    /// <param name="xmlName"></param>
    /// <param name="nodeName"></param>
    /// <param name="parentObj"></param>
    public static void CreateCuboidImage(string xmlName, string nodeName, GameObject parentObj, UnityHelper.LuaInvoker invoker = null)
    {
        // xmlName is given without extension, e.g. "box" reads ArConfigDir/box.xml.
        string configPath = System.IO.Path.Combine(UnityHelper.ArConfigDir,xmlName+".xml");
        XmlNode node = ParseArXml(configPath);
        if (null == node)
            return;
        XmlNodeList list = node.SelectNodes("MultiTarget");
        if (null == list)
            return;
        // Only the first MultiTarget whose name attribute equals nodeName is used; the break at
        // the end stops the scan after it.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Attributes.GetNamedItem("name").Value == nodeName)
            {
                XmlNodeList nodes = list[i].ChildNodes;
                IEnumerator iter = nodes.GetEnumerator();
                Dictionary<string,TrackingDataNode> dicts = new Dictionary<string, TrackingDataNode>();
                while (iter.MoveNext())
                {
                    XmlNode tracking = iter.Current as XmlNode;
                    if (null == tracking)
                        continue;
                    string tName = tracking.Attributes.GetNamedItem("name").Value;
                    TrackingDataNode data = new TrackingDataNode();
                    data.name = tName;
                    // Two parts with the same name leave only the later one's data.
                    if (dicts.ContainsKey(tName))
                    {
                        dicts[tName] = data;
                    }
                    else
                    {
                        dicts.Add(tName, data);
                    }
                    data.pos = UtilTools.Str1ToVec3(tracking.Attributes.GetNamedItem("translation").Value);
                    // The first four characters of the rotation text are dropped before it is
                    // parsed into x, y, z, w.
                    data.rot = UtilTools.StrToVec4(tracking.Attributes.GetNamedItem("rotation").Value.Substring(4));
                }
                // ImageTarget elements are siblings of MultiTarget under Tracking; each gives the
                // size of the part with the same name, and ones with no such part are skipped.
                XmlNodeList trackingList = node.SelectNodes("ImageTarget");
                iter = trackingList.GetEnumerator();
                while (iter.MoveNext())
                {
                    XmlNode track = iter.Current as XmlNode;
                    if (null == track)
                        continue;
                    string tName = track.Attributes.GetNamedItem("name").Value;
                    TrackingDataNode data = null;
                    if (dicts.ContainsKey(tName))
                    {
                        data = dicts[tName] ;
                    }
                    else
                        continue;//no used than continue
                    
                    Vector3 tSize = UtilTools.Str2ToVec3(track.Attributes.GetNamedItem("size").Value);
                    // The y scale is forced to 1 whatever the size text holds, because the z-to-y
                    // swap in SetupCuboidChildObjs makes size y the depth of a flat quad.
                    tSize.y = 1;
                    data.scale = tSize;
                }

                // With no parts found, no "ChildTargets" object is made and the invoker is not
                // called.
                if(dicts.Count > 0)
                {
                    SetupCuboidChildObjs(dicts, parentObj, xmlName,invoker);
                }
                
                break;

            }

        }
    }
    /// <summary>
    /// Template quad for cuboid parts, found on first use and reused like the cylinder template.
    /// </summary>
    static GameObject cuboidTempObj = null;
    /// <summary>
    /// 实例化出来AR Target的立方体
    /// </summary>
    /// <param name="nodes"></param>
    /// <param name="parentObj"></param>
    /// <param name="xmlName"></param>
    private static void SetupCuboidChildObjs(Dictionary<string,TrackingDataNode> nodes, GameObject parentObj, string xmlName, UnityHelper.LuaInvoker invoker)
    {
        if (null == cuboidTempObj)
        {
            cuboidTempObj = StartApp.AppGameObject.transform.Find("arTemplate/Quad").gameObject;
        }
        if (null == cuboidTempObj)
            return;

        if (null == parentObj || null == nodes)
            return;
        // All part quads go under this one container, which is what the Lua invoker receives.
        GameObject childParentObj = new GameObject("ChildTargets");
        childParentObj.transform.SetParent(parentObj.transform);

        IEnumerator iter = nodes.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            TrackingDataNode data = iter.Current as TrackingDataNode;
            if (null == data)
                continue;
            GameObject childObj = GameObject.Instantiate(cuboidTempObj);
            data.trackObj = childObj;
            UtilTools.AddChild(childParentObj.transform, childObj.transform);

            // A dotted name keeps only its second part, lower-cased: "Box.Front" becomes "front";
            // a name with no dot stays as is. The image path below still uses the full name.
            string[] names = data.name.Split('.');
            if (names.Length > 1)
            {
                childObj.name = names[1].ToLower();
            }
            else
            {
                childObj.name = data.name;
            }
            
            // The y and z of the XML translation are swapped, so (1, 2, 3) becomes local position
            // (1, 3, 2).
            childObj.transform.localPosition = new Vector3(data.pos.x, data.pos.z, data.pos.y);
            Vector3 rot = Vector3.zero;
            // Only rot.x and rot.w are used: a positive x turns the part by -w degrees about X,
            // anything else by -w about Z; e.g. (1, 0, 0, 90) gives (-90, 0, 0).
            if (data.rot.x > 0)
            {
                rot = new Vector3(-data.rot.w, 0, 0);
            }
            else
            {
                rot = new Vector3(0, 0, -data.rot.w);
            }
            childObj.transform.localEulerAngles = rot;
            childObj.transform.localScale = data.scale;
            MeshRenderer render = childObj.GetComponent<MeshRenderer>();
            UnityHelper.EvtSys.DispatchMessage(EventMessageDefine.LUA_LOAD_ARIMAGE_TEXURE, new UnityHelper.TextureLoadParam { path = UnityHelper.ArConfigDir + data.name + ".jpg", callback = LoadArTextureCallbackHandler, param = render });
        }

        // The callback runs with the container as soon as the quads exist; their textures are set
        // later, when each load finishes.
        if (null == invoker
            || null == invoker.func
            || null == invoker.caller)
            return;

        // Lua receives (caller, ChildTargets object, invoker.param).
        invoker.func.Call(invoker.caller, childParentObj, invoker.param);
    }

    /// <summary>
    /// 加载记录本地的目标图片
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="param"></param>
    public static void LoadArTextureCallbackHandler(Texture2D texture, object param)
    {
        // param is the MeshRenderer passed in when the load was requested; any other object is
        // ignored.
        MeshRenderer render = param as MeshRenderer;
        if (null == render)
            return;
        render.material.mainTexture = texture;
        // A scale of (-1, -1) shows the image flipped both horizontally and vertically on this
        // renderer's own material instance.
        render.material.mainTextureScale = new Vector2(-1f, -1f);
    }
}
