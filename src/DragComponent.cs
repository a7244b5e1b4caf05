/*
 * Bridges Unity's EventSystem drag callbacks to Lua: OnInit stores a caller table and three
 * functions, and begin, drag and end each call their function with the caller and the pointer
 * data. Events that arrive before OnInit are ignored.
 */
using UIFrameWork;
using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragComponent : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler
{

    private LuaFunction luaDragFunc = null;
    private LuaTable luaCaller = null;
    private LuaFunction luaEndFunc = null;
    private LuaFunction luaBeginFunc = null;

    /// <summary>
    /// Any function may be null to skip that phase; a null caller silences all three.
    /// </summary>
    public void OnInit(LuaTable _caller,LuaFunction _dragfunc,LuaFunction _beginFunc, LuaFunction _endFunc)
    {
        luaCaller = _caller;
        luaDragFunc = _dragfunc;
        luaEndFunc = _endFunc;
        luaBeginFunc = _beginFunc;
    }
    
    public void OnDrag(PointerEventData _data)
    {         
        if(null != luaCaller && null != luaDragFunc)
        {
            luaDragFunc.Call(luaCaller,_data);
        }
    }

    public void OnBeginDrag(PointerEventData _data)
    {
        if(null != luaCaller && null != luaBeginFunc)
        {
            luaBeginFunc.Call(luaCaller,_data);
        }
    }

    public void OnEndDrag(PointerEventData _data)
    {
        if(null != luaCaller && null != luaEndFunc )
        {
             luaEndFunc.Call(luaCaller,_data);
        }
    }

    /// <summary>
    /// For a Screen Space Overlay canvas, pass a null camera. The converted point comes back in
    /// localpos.
    /// </summary>
    public bool ScreenPointToLocalPointInRectangle(RectTransform _rect,Vector2 _pos,Camera _camera,out Vector2 localpos)
    {
        localpos = new Vector2();
        // The result is false when the screen point cannot be projected onto the rectangle's plane
        // through the given camera.
        bool result = RectTransformUtility.ScreenPointToLocalPointInRectangle(_rect,_pos,_camera,out localpos);
        return result;
    }
}
