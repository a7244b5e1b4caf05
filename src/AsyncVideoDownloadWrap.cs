/*
 * Exposes the AsyncVideoDownload component to Lua as a class derived from MonoBehaviour. Register
 * binds each Lua name to a static callback. Each callback reads its arguments from the Lua stack
 * by position and calls the component. It returns how many values it pushed back to Lua, and turns
 * any exception into a Lua error through toluaL_exception.
 */
using System;
using UnityEngine;
using LuaInterface;

public class AsyncVideoDownloadWrap
{
	public AsyncVideoDownloadWrap () {}
	public static void Register(LuaState L)
	{
		// BeginClass opens the class table, and every registration up to EndClass attaches to it,
		// so new bindings must be added before EndClass.
		L.BeginClass(typeof(AsyncVideoDownload), typeof(MonoBehaviour), null);
		L.RegFunction("SetVideo", new LuaCSFunction(AsyncVideoDownloadWrap.SetVideo));
		L.RegFunction("StopLoading", new LuaCSFunction(AsyncVideoDownloadWrap.StopLoading));
		L.RegFunction("__eq", new LuaCSFunction(AsyncVideoDownloadWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.RegFunction("VideoSetHandler", new LuaCSFunction(AsyncVideoDownloadWrap.AsyncVideoDownload_VideoSetHandler));
		L.EndClass();
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetVideo(IntPtr L)
	{
		try
		{
			// The component is at index 1 because Lua calls it with colon syntax, the url is at 2
			// and the handler delegate is at 3, so the count must be exactly 3.
			ToLua.CheckArgsCount(L, 3);
			AsyncVideoDownload asyncVideoDownload = (AsyncVideoDownload)ToLua.CheckObject<AsyncVideoDownload>(L, 1);
			string url = ToLua.CheckString(L, 2);
			AsyncVideoDownload.VideoSetHandler videoSetHandler = (AsyncVideoDownload.VideoSetHandler)ToLua.CheckDelegate<AsyncVideoDownload.VideoSetHandler>(L, 3);
			asyncVideoDownload.SetVideo(url, videoSetHandler);
			// Zero results tells Lua nothing was pushed.
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StopLoading(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			AsyncVideoDownload asyncVideoDownload = (AsyncVideoDownload)ToLua.CheckObject<AsyncVideoDownload>(L, 1);
			asyncVideoDownload.StopLoading();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// ToObject is used instead of CheckObject so either side may be nil, and Unity's
			// overloaded == then treats a destroyed object as equal to nil.
			UnityEngine.Object left = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object right = (UnityEngine.Object)ToLua.ToObject(L, 2);
			bool o = left == right;
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AsyncVideoDownload_VideoSetHandler(IntPtr L)
	{
		try
		{
			// The stack size picks the delegate form. VideoSetHandler(f) has count 1 and wraps f
			// alone. VideoSetHandler(f, t) has count 2 and binds f to table t.
			int count = LuaDLL.lua_gettop(L);
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			if (count == 1)
			{
				Delegate arg1 = DelegateTraits<AsyncVideoDownload.VideoSetHandler>.Create(func);
				ToLua.Push(L, arg1);
			}
			else
			{
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				Delegate arg2 = DelegateTraits<AsyncVideoDownload.VideoSetHandler>.Create(func, self);
				ToLua.Push(L, arg2);
			}
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
