/*
 * A scroll list item whose data handling is done in Lua. Setup stores a Lua table and two Lua
 * functions, and InitData and ClearData call those functions with the table as first argument.
 * checkVisible shows or hides the item by asking its UIScrollView.
 */
using UnityEngine;
using LuaInterface;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Ui component.
/// </summary>
public class ScrollItemView : UIComponent
{
	/// <summary>
	/// Defaults are 720 high by 360 wide, returned unchanged by GetHeight and GetWidth.
	/// </summary>
	public float height = 24 * 30;
	public float width = 24 * 15;
    public LuaInterface.LuaTable luaCaller;
    private LuaInterface.LuaFunction luaInitData;
    private LuaInterface.LuaFunction luaClearData;

    private UIScrollView _view;

    public UIScrollView View
    {
        get { return _view; }
        set { _view = value; }
    }

    public void Setup(LuaTable _caller, LuaFunction _initFunc, LuaFunction _clearFunc)
    {
        luaCaller = _caller;
        luaInitData = _initFunc;
        luaClearData = _clearFunc;
    }

    public void RegisterClickEvent(string childName, LuaTable caller, LuaFunction func)
    {
        RegisterBtnClickByLua(childName, caller, func);
    }

    public float GetWidth()
    {
        return width;
    }

    public float GetHeight()
    {
        return height;
    }

    public void InitData(LuaTable data)
    {
        if (luaCaller != null && luaInitData != null)
        {
            // The table goes first so a Lua method defined with a colon receives it as self;
            // nothing is called until Setup has supplied both.
            luaInitData.Call(luaCaller, data);
        }
    }

    public void ClearData()
    {
        if (luaCaller != null && luaClearData != null)
        {
            luaClearData.Call(luaCaller);
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true); 
    }

    public bool TopShow = false;
    public void checkVisible(float offset_y)
    {
        // The view's scroll offset plus the item's own local y gives the position tested; View
        // must be set before this is called.
        bool res = _view.itemVisible(offset_y + cacheTf.localPosition.y);
        if (res)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }
}
