/*
 * Exposes DragComponent to Lua with one method, OnInit, plus equality and text metamethods. Each
 * entry reads its arguments off the Lua stack, calls into C# and returns how many values it
 * pushed. Any exception is caught and handed to toluaL_exception, which turns it into a Lua error.
 */
using System;
using UnityEngine;

/// <summary>
/// Lua binding for DragComponent: OnInit gives it the Lua functions of the three drag phases.
/// </summary>
public class DragComponentWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(DragComponent), typeof(MonoBehaviour), null);
		L.RegFunction("OnInit", new LuaInterface.LuaCSFunction(OnInit));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int OnInit(IntPtr L)
	{
		try
		{
			// Five slots because Lua calls it with a colon: the component at slot 1, then one
			// table and three functions. A wrong count or a wrong type throws before OnInit runs.
			LuaInterface.ToLua.CheckArgsCount(L, 5);
			DragComponent _this = (DragComponent)LuaInterface.ToLua.CheckObject<DragComponent>(L, 1);
			LuaInterface.LuaTable arg0 = LuaInterface.ToLua.CheckLuaTable(L, 2);
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.CheckLuaFunction(L, 4);
			LuaInterface.LuaFunction arg3 = LuaInterface.ToLua.CheckLuaFunction(L, 5);
			_this.OnInit(arg0, arg1, arg2, arg3);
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
			// Unity's overloaded == on UnityEngine.Object, so a destroyed component compares equal
			// to nil.
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
