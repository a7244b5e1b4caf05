/*
 * Binds the AudioComponent to Lua, exposing its methods as functions and its stateStr and complete
 * fields as readable and writable properties. Method callbacks require an exact argument count and
 * take the component from stack index 1. They forward to the component and return the number of
 * values pushed. Property accessors fetch the target with ToObject and hold it in a local declared
 * outside the try. The catch can then pass it to toluaL_exception, which reports a nil-index
 * message when the target was missing. Every callback converts exceptions into Lua errors instead
 * of letting them escape into native code.
 */
using System;
using UnityEngine;
using LuaInterface;

public class AudioComponentWrap
{
	public AudioComponentWrap () {}
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(AudioComponent), typeof(MonoBehaviour), null);
		L.RegFunction("GetCurrentTimeMs", new LuaCSFunction(AudioComponentWrap.GetCurrentTimeMs));
		L.RegFunction("OnInit", new LuaCSFunction(AudioComponentWrap.OnInit));
		L.RegFunction("SetLoop", new LuaCSFunction(AudioComponentWrap.SetLoop));
		L.RegFunction("SetUrl", new LuaCSFunction(AudioComponentWrap.SetUrl));
		L.RegFunction("Play", new LuaCSFunction(AudioComponentWrap.Play));
		L.RegFunction("Stop", new LuaCSFunction(AudioComponentWrap.Stop));
		L.RegFunction("Pause", new LuaCSFunction(AudioComponentWrap.Pause));
		L.RegFunction("Clear", new LuaCSFunction(AudioComponentWrap.Clear));
		L.RegFunction("__eq", new LuaCSFunction(AudioComponentWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// RegVar pairs a getter with a setter, so Lua reads and assigns comp.stateStr like a plain
		// field.
		L.RegVar("stateStr", new LuaCSFunction(AudioComponentWrap.get_stateStr), new LuaCSFunction(AudioComponentWrap.set_stateStr));
		L.RegVar("complete", new LuaCSFunction(AudioComponentWrap.get_complete), new LuaCSFunction(AudioComponentWrap.set_complete));
		L.EndClass();
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetCurrentTimeMs(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			AudioComponent audioComponent = (AudioComponent)ToLua.CheckObject<AudioComponent>(L, 1);
			// Lua numbers are doubles, so the float is widened before pushing. A value of 1500.5f
			// comes back to Lua as 1500.5.
			float o = audioComponent.GetCurrentTimeMs();
			LuaDLL.lua_pushnumber(L, (double)o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnInit(IntPtr L)
	{
		try
		{
			// Expected order is component, Lua table, Lua function, boolean. The count of 4
			// includes the component itself.
			ToLua.CheckArgsCount(L, 4);
			AudioComponent audioComponent = (AudioComponent)ToLua.CheckObject<AudioComponent>(L, 1);
			LuaTable self = ToLua.CheckLuaTable(L, 2);
			LuaFunction progress = ToLua.CheckLuaFunction(L, 3);
			bool flag = LuaDLL.luaL_checkboolean(L, 4);
			audioComponent.OnInit(self, progress, flag);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLoop(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AudioComponent audioComponent = (AudioComponent)ToLua.CheckObject<AudioComponent>(L, 1);
			// The loop flag is read with the checked boolean getter, so a non-boolean argument
			// raises a Lua error rather than being coerced.
			bool isLoop = LuaDLL.luaL_checkboolean(L, 2);
			audioComponent.SetLoop(isLoop);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetUrl(IntPtr L)
	{
		try
		{
			// SetUrl needs the url string at index 2 and a Lua table at index 3, alongside the
			// component.
			ToLua.CheckArgsCount(L, 3);
			AudioComponent audioComponent = (AudioComponent)ToLua.CheckObject<AudioComponent>(L, 1);
			string url = ToLua.CheckString(L, 2);
			LuaTable self = ToLua.CheckLuaTable(L, 3);
			audioComponent.SetUrl(url, self);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Play(IntPtr L)
	{
		try
		{
			// Play, Stop, Pause and Clear take only the component, so any extra argument fails the
			// count check.
			ToLua.CheckArgsCount(L, 1);
			AudioComponent audioComponent = (AudioComponent)ToLua.CheckObject<AudioComponent>(L, 1);
			audioComponent.Play();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Stop(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			AudioComponent audioComponent = (AudioComponent)ToLua.CheckObject<AudioComponent>(L, 1);
			audioComponent.Stop();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Pause(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			AudioComponent audioComponent = (AudioComponent)ToLua.CheckObject<AudioComponent>(L, 1);
			audioComponent.Pause();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Clear(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			AudioComponent audioComponent = (AudioComponent)ToLua.CheckObject<AudioComponent>(L, 1);
			audioComponent.Clear();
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
			// Unity's == means a destroyed component compares equal to nil here, not just a
			// missing one.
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
	static int get_stateStr(IntPtr L)
	{
		// Declared outside the try so the catch can see whether the target was found.
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			// Casting null succeeds. The field read then throws, and because o is null the catch
			// reports the nil-index message.
			AudioComponent audioComponent = (AudioComponent)o;
			string stateStr = audioComponent.stateStr;
			LuaDLL.lua_pushstring(L, stateStr);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index stateStr on a nil value");
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_complete(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AudioComponent audioComponent = (AudioComponent)o;
			// Pushed as a Lua boolean, one result.
			bool complete = audioComponent.complete;
			LuaDLL.lua_pushboolean(L, complete);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index complete on a nil value");
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_stateStr(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AudioComponent audioComponent = (AudioComponent)o;
			// The new value is at index 2, and a non-string raises an error before the field
			// changes.
			string stateStr = ToLua.CheckString(L, 2);
			audioComponent.stateStr = stateStr;
			// An assignment gives Lua nothing back, so the result count is 0.
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index stateStr on a nil value");
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_complete(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AudioComponent audioComponent = (AudioComponent)o;
			// As with the getters, a nil target fails on the assignment, and the message names
			// complete.
			bool complete = LuaDLL.luaL_checkboolean(L, 2);
			audioComponent.complete = complete;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index complete on a nil value");
		}
	}
}
