/*
 * Binds the ARVideoComponent MonoBehaviour to Lua through tolua, registering it with MonoBehaviour
 * as its base type. Each callback checks its arguments, reads the component from index 1, converts
 * the rest and forwards the call. Only GetCurrentTimeMs and __eq push a value back. No New is
 * registered here, so Lua works with component instances it receives from elsewhere. Errors inside
 * a callback become Lua errors through toluaL_exception.
 */
using System;
using LuaInterface;
using UnityEngine;

public class ARVideoComponentWrap
{
	public ARVideoComponentWrap()
	{
	}
	/// <summary>
	/// __eq is registered so that Lua == on two wrapped components goes through Unity object
	/// equality.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(ARVideoComponent), typeof(MonoBehaviour), null);
		L.RegFunction("SetVideo", new LuaInterface.LuaCSFunction(ARVideoComponentWrap.SetVideo));
		L.RegFunction("SetVideoAlphaPacking", new LuaInterface.LuaCSFunction(ARVideoComponentWrap.SetVideoAlphaPacking));
		L.RegFunction("Play", new LuaInterface.LuaCSFunction(ARVideoComponentWrap.Play));
		L.RegFunction("Stop", new LuaInterface.LuaCSFunction(ARVideoComponentWrap.Stop));
		L.RegFunction("Close", new LuaInterface.LuaCSFunction(ARVideoComponentWrap.Close));
		L.RegFunction("GetCurrentTimeMs", new LuaInterface.LuaCSFunction(ARVideoComponentWrap.GetCurrentTimeMs));
		L.RegFunction("UpdateRenderComponents", new LuaInterface.LuaCSFunction(ARVideoComponentWrap.UpdateRenderComponents));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(ARVideoComponentWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.EndClass();
	}
	/// <summary>
	/// Needs exactly three values: self, a Lua table and a Lua function. Both are handed to the
	/// component as tolua reference objects, not converted to C# data.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetVideo(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			ARVideoComponent aRVideoComponent = (ARVideoComponent)LuaInterface.ToLua.CheckObject<ARVideoComponent>(L, 1);
			LuaInterface.LuaTable _video = LuaInterface.ToLua.CheckLuaTable(L, 2);
			LuaInterface.LuaFunction _getCallback = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			aRVideoComponent.SetVideo(_video, _getCallback);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Needs exactly four values: self, a boolean saying whether packing is used, the packing mode
	/// number, and a GameObject for the component.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetVideoAlphaPacking(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			ARVideoComponent aRVideoComponent = (ARVideoComponent)LuaInterface.ToLua.CheckObject<ARVideoComponent>(L, 1);
			bool usePackingMode = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			// The int cast truncates toward zero, so 2.7 becomes 2 and -1.5 becomes -1. No range
			// check is made here.
			int packingMode = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			GameObject go = (GameObject)LuaInterface.ToLua.CheckObject(L, 4, typeof(GameObject));
			aRVideoComponent.SetVideoAlphaPacking(usePackingMode, packingMode, go);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// The path string is forwarded unchanged, and nothing is returned to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Play(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ARVideoComponent aRVideoComponent = (ARVideoComponent)LuaInterface.ToLua.CheckObject<ARVideoComponent>(L, 1);
			string path = LuaInterface.ToLua.CheckString(L, 2);
			aRVideoComponent.Play(path);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Stop(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ARVideoComponent aRVideoComponent = (ARVideoComponent)LuaInterface.ToLua.CheckObject<ARVideoComponent>(L, 1);
			aRVideoComponent.Stop();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Close(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ARVideoComponent aRVideoComponent = (ARVideoComponent)LuaInterface.ToLua.CheckObject<ARVideoComponent>(L, 1);
			aRVideoComponent.Close();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Pushes the float from GetCurrentTimeMs as one Lua number.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetCurrentTimeMs(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ARVideoComponent aRVideoComponent = (ARVideoComponent)LuaInterface.ToLua.CheckObject<ARVideoComponent>(L, 1);
			float currentTimeMs = aRVideoComponent.GetCurrentTimeMs();
			LuaInterface.LuaDLL.lua_pushnumber(L, currentTimeMs);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Dispatches on lua_gettop instead of a fixed count check. With only self, the flag defaults
	/// to true, so comp:UpdateRenderComponents() acts like comp:UpdateRenderComponents(true). With
	/// two values, the boolean at index 2 is used. Any other count raises the invalid-arguments
	/// error.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int UpdateRenderComponents(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			if (num == 1)
			{
				ARVideoComponent aRVideoComponent = (ARVideoComponent)LuaInterface.ToLua.CheckObject<ARVideoComponent>(L, 1);
				aRVideoComponent.UpdateRenderComponents(true);
				result = 0;
			}
			else if (num == 2)
			{
				ARVideoComponent aRVideoComponent2 = (ARVideoComponent)LuaInterface.ToLua.CheckObject<ARVideoComponent>(L, 1);
				bool refreshVideoMaterial = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
				aRVideoComponent2.UpdateRenderComponents(refreshVideoMaterial);
				result = 0;
			}
			else
			{
				result = LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: ARVideoComponent.UpdateRenderComponents");
			}
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// ToObject is used instead of CheckObject, so neither side is type-checked first. A
	/// non-UnityEngine.Object value makes the cast throw, and the catch reports that as a Lua
	/// error. The == here is Unity's overloaded object equality, under which a destroyed object
	/// compares equal to null.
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
}
