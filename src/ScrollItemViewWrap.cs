/*
 * Binds ScrollItemView to Lua with two methods, a bool TopShow property, and equality and text
 * metamethods. The methods take the item with CheckObject, which also checks its type, while the
 * TopShow accessors take it with ToObject and a cast. Every entry returns the number of values it
 * pushed and turns exceptions into Lua errors through toluaL_exception.
 */
using System;
using UnityEngine;

/// <summary>
/// Lua binding for ScrollItemView: the list's item creator sets its Lua hooks with Setup.
/// </summary>
public class ScrollItemViewWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// Naming UIComponent as the base lets keys missing here fall back to UIComponent's
		// binding.
		L.BeginClass(typeof(ScrollItemView), typeof(UIComponent), null);
		L.RegFunction("Setup", new LuaInterface.LuaCSFunction(Setup));
		L.RegFunction("RegisterClickEvent", new LuaInterface.LuaCSFunction(RegisterClickEvent));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.RegVar("TopShow", new LuaInterface.LuaCSFunction(get_TopShow), new LuaInterface.LuaCSFunction(set_TopShow));
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Setup(IntPtr L)
	{
		try
		{
			// Four slots for a colon call: the item, then a table and two functions, passed to
			// Setup in that order.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			ScrollItemView _this = (ScrollItemView)LuaInterface.ToLua.CheckObject<ScrollItemView>(L, 1);
			LuaInterface.LuaTable arg0 = LuaInterface.ToLua.CheckLuaTable(L, 2);
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.CheckLuaFunction(L, 4);
			_this.Setup(arg0, arg1, arg2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int RegisterClickEvent(IntPtr L)
	{
		try
		{
			// Also four slots, but slot 2 is a string, with the table and the function after it.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			ScrollItemView _this = (ScrollItemView)LuaInterface.ToLua.CheckObject<ScrollItemView>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			LuaInterface.LuaTable arg1 = LuaInterface.ToLua.CheckLuaTable(L, 3);
			LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.CheckLuaFunction(L, 4);
			_this.RegisterClickEvent(arg0, arg1, arg2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Unity's == for UnityEngine.Object, so a destroyed item equals nil.
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_TopShow(IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			ScrollItemView obj = (ScrollItemView)o;
			LuaInterface.LuaDLL.lua_pushboolean(L, obj.TopShow);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index TopShow on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_TopShow(IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			ScrollItemView obj = (ScrollItemView)o;
			// Only a Lua boolean passes this check. nil or 0 raises an error rather than counting
			// as false, and TopShow keeps its old value.
			obj.TopShow = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index TopShow on a nil value");
		}
	}
}
