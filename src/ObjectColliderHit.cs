/*
 * Forwards a pointer click on this object to a Lua function, passing luaCaller first when it is
 * set, followed by luaParam; nothing happens without luaFun.
 */
using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectColliderHit : MonoBehaviour,IPointerClickHandler
{
    public LuaFunction luaFun { set; get; }
    public LuaTable luaCaller { set; get; }
    public LuaTable luaParam { set; get; }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (luaFun != null)
        {
            if(luaCaller!=null)
                luaFun.Call(luaCaller, luaParam);
            else
            {
                luaFun.Call(luaParam);
            }
        }
    }
}
