/*
 * Relays a click to a Lua callback set through its three properties; nothing happens until luaFunc
 * is assigned.
 */
using UIFrameWork;
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;


public class ComponentHit : MonoBehaviour
{
    public LuaTable luaCaller { get; set; }
    public LuaFunction luaFunc { get; set; }
    public LuaTable luaParam  { get; set; }

    public void OnClickEvent()
    {
        if (null == luaFunc)
            return ;
        // A set caller is passed first, so the Lua function receives it as self.
        if(null != luaCaller)
        {
            luaFunc.Call(luaCaller,luaParam);
        }
        else{
            luaFunc.Call(luaParam);
        }
    }

    private void OnHitClick()
    {
        OnClickEvent();
    }
}
