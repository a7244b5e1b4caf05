/*
 * Exposes AsyncImageDownload, a MonoBehaviour, to Lua through tolua. It also provides an
 * ImageSetHandler factory that wraps a Lua function, optionally with a self table, as a delegate.
 * DownLoadImage and SetImage take the same four values: self, a URL string, a handler and a state
 * table. DownLoadImage pushes the IEnumerator it gets back, while SetImage returns nothing.
 * StopLoading and __eq follow the same pattern as the other component wrappers.
 */
using System;
using System.Collections;
using LuaInterface;
using UnityEngine;

public class AsyncImageDownloadWrap
{
	public AsyncImageDownloadWrap()
	{
	}
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(AsyncImageDownload), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("DownLoadImage", new LuaInterface.LuaCSFunction(AsyncImageDownloadWrap.DownLoadImage));
		L.RegFunction("SetImage", new LuaInterface.LuaCSFunction(AsyncImageDownloadWrap.SetImage));
		L.RegFunction("StopLoading", new LuaInterface.LuaCSFunction(AsyncImageDownloadWrap.StopLoading));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(AsyncImageDownloadWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.RegFunction("ImageSetHandler", new LuaInterface.LuaCSFunction(AsyncImageDownloadWrap.AsyncImageDownload_ImageSetHandler));
		L.EndClass();
	}
	/// <summary>
	/// Only pushes the returned IEnumerator as one Lua value. This wrapper does not iterate it, so
	/// anything it yields is handled by whoever receives it in Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int DownLoadImage(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			AsyncImageDownload asyncImageDownload = (AsyncImageDownload)LuaInterface.ToLua.CheckObject<AsyncImageDownload>(L, 1);
			string _url = LuaInterface.ToLua.CheckString(L, 2);
			AsyncImageDownload.ImageSetHandler _handler = (AsyncImageDownload.ImageSetHandler)LuaInterface.ToLua.CheckDelegate<AsyncImageDownload.ImageSetHandler>(L, 3);
			LuaInterface.LuaTable _state = LuaInterface.ToLua.CheckLuaTable(L, 4);
			IEnumerator o = asyncImageDownload.DownLoadImage(_url, _handler, _state);
			LuaInterface.ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Takes the same four values as DownLoadImage but pushes nothing, so the Lua call returns no
	/// values.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetImage(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			AsyncImageDownload asyncImageDownload = (AsyncImageDownload)LuaInterface.ToLua.CheckObject<AsyncImageDownload>(L, 1);
			string _url = LuaInterface.ToLua.CheckString(L, 2);
			AsyncImageDownload.ImageSetHandler _handler = (AsyncImageDownload.ImageSetHandler)LuaInterface.ToLua.CheckDelegate<AsyncImageDownload.ImageSetHandler>(L, 3);
			LuaInterface.LuaTable _state = LuaInterface.ToLua.CheckLuaTable(L, 4);
			asyncImageDownload.SetImage(_url, _handler, _state);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Takes only self and returns nothing to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int StopLoading(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			AsyncImageDownload asyncImageDownload = (AsyncImageDownload)LuaInterface.ToLua.CheckObject<AsyncImageDownload>(L, 1);
			asyncImageDownload.StopLoading();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Compares two values as UnityEngine.Object with Unity's overloaded ==. A value that is not a
	/// Unity object makes the cast throw, and that becomes a Lua error.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object x = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object y = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool b = x == y;
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Builds an ImageSetHandler from a Lua function for use with SetImage or DownLoadImage. With
	/// one value, the function is wrapped alone. With more, index 2 must be a table and is bound as
	/// self, and extra values are ignored. A call with no values fails at CheckLuaFunction before
	/// the count is examined.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AsyncImageDownload_ImageSetHandler(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 1);
			if (num == 1)
			{
				Delegate obj = DelegateTraits<AsyncImageDownload.ImageSetHandler>.Create(func);
				LuaInterface.ToLua.Push(L, obj);
			}
			else
			{
				LuaInterface.LuaTable self = LuaInterface.ToLua.CheckLuaTable(L, 2);
				Delegate obj = DelegateTraits<AsyncImageDownload.ImageSetHandler>.Create(func, self);
				LuaInterface.ToLua.Push(L, obj);
			}
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
}
