/*
 * Exposes AsyncAudioDownload, a MonoBehaviour, to Lua through tolua, along with a factory that
 * turns a Lua function into an AudioSetHandler delegate. Lua code builds a handler with
 * AudioSetHandler(fn) or AudioSetHandler(fn, self). It then passes that handler, a URL string and
 * a state table to SetAudio. StopLoading takes only self.
 */
using System;
using LuaInterface;
using UnityEngine;

public class AsyncAudioDownloadWrap
{
	public AsyncAudioDownloadWrap()
	{
	}
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(AsyncAudioDownload), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("SetAudio", new LuaInterface.LuaCSFunction(AsyncAudioDownloadWrap.SetAudio));
		L.RegFunction("StopLoading", new LuaInterface.LuaCSFunction(AsyncAudioDownloadWrap.StopLoading));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(AsyncAudioDownloadWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.RegFunction("AudioSetHandler", new LuaInterface.LuaCSFunction(AsyncAudioDownloadWrap.AsyncAudioDownload_AudioSetHandler));
		L.EndClass();
	}
	/// <summary>
	/// Needs exactly four values. CheckDelegate requires the third to be an AudioSetHandler, such
	/// as one built by the factory registered above.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetAudio(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			AsyncAudioDownload asyncAudioDownload = (AsyncAudioDownload)LuaInterface.ToLua.CheckObject<AsyncAudioDownload>(L, 1);
			string _url = LuaInterface.ToLua.CheckString(L, 2);
			AsyncAudioDownload.AudioSetHandler _handler = (AsyncAudioDownload.AudioSetHandler)LuaInterface.ToLua.CheckDelegate<AsyncAudioDownload.AudioSetHandler>(L, 3);
			LuaInterface.LuaTable _state = LuaInterface.ToLua.CheckLuaTable(L, 4);
			asyncAudioDownload.SetAudio(_url, _handler, _state);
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
			AsyncAudioDownload asyncAudioDownload = (AsyncAudioDownload)LuaInterface.ToLua.CheckObject<AsyncAudioDownload>(L, 1);
			asyncAudioDownload.StopLoading();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Compares two values as UnityEngine.Object with Unity's overloaded ==, casting them without a
	/// prior type check.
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
	/// With one value, the Lua function is wrapped on its own. With two or more, the value at index
	/// 2 must be a table and is bound as self, and further values are ignored. The function at
	/// index 1 is checked before the count is used, so a call with no values fails there.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AsyncAudioDownload_AudioSetHandler(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 1);
			if (num == 1)
			{
				Delegate obj = DelegateTraits<AsyncAudioDownload.AudioSetHandler>.Create(func);
				LuaInterface.ToLua.Push(L, obj);
			}
			else
			{
				LuaInterface.LuaTable self = LuaInterface.ToLua.CheckLuaTable(L, 2);
				Delegate obj = DelegateTraits<AsyncAudioDownload.AudioSetHandler>.Create(func, self);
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
