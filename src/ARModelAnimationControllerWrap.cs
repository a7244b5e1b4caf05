/*
 * Exposes ARModelAnimationController to a Lua state through tolua: Register declares the type with
 * a plain object base and maps each Lua-visible name to a static callback. Every callback follows
 * one pattern: check the argument count, read the controller from stack index 1 (the self of a
 * colon call), convert the remaining arguments, forward to the instance method, and push any
 * return value. The callback's return value is the number of values it left for Lua. Exceptions
 * raised along the way are turned into Lua errors by toluaL_exception instead of escaping into
 * native code.
 */
using System;
using LuaInterface;

public class ARModelAnimationControllerWrap
{
	public ARModelAnimationControllerWrap()
	{
	}
	/// <summary>
	/// Every RegFunction call must sit between BeginClass and EndClass so it attaches to the class
	/// being built. New is the only way to construct the type from Lua, and __tostring uses tolua's
	/// generic formatter.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(ARModelAnimationController), typeof(object), null);
		L.RegFunction("OnInit", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.OnInit));
		L.RegFunction("AnimatorEnabled", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.AnimatorEnabled));
		L.RegFunction("DoPlayAnimation", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.DoPlayAnimation));
		L.RegFunction("DoPlaySound", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.DoPlaySound));
		L.RegFunction("OnRelease", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.OnRelease));
		L.RegFunction("StopAnimation", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.StopAnimation));
		L.RegFunction("StopAudio", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.StopAudio));
		L.RegFunction("HaveAnimation", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.HaveAnimation));
		L.RegFunction("SetSoundVolume", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.SetSoundVolume));
		L.RegFunction("HaveSound", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap.HaveSound));
		L.RegFunction("New", new LuaInterface.LuaCSFunction(ARModelAnimationControllerWrap._CreateARModelAnimationController));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.EndClass();
	}
	/// <summary>
	/// Backs ARModelAnimationController.New, which has only a zero-argument form. New() pushes one
	/// new instance and returns 1, while New(x) with any argument reaches luaL_throw with the ctor
	/// message.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateARModelAnimationController(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				ARModelAnimationController o = new ARModelAnimationController();
				LuaInterface.ToLua.PushObject(L, o);
				result = 1;
			}
			else
			{
				result = LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: ARModelAnimationController.New");
			}
		}
		catch (Exception e)
		{
			// An exception from the constructor is reported to Lua the same way as a
			// wrong-argument call.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Needs exactly two values: the controller and a GameObject. CheckObject with
	/// typeof(GameObject) rejects other values before OnInit runs. It returns 0 because nothing is
	/// pushed back.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnInit(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
			aRModelAnimationController.OnInit(go);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AnimatorEnabled(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			// The second value must be a Lua boolean and is passed unchanged to AnimatorEnabled.
			bool flag = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			aRModelAnimationController.AnimatorEnabled(flag);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Returns one value to Lua. The float from DoPlayAnimation is pushed as a Lua number, so a
	/// caller can write local t = ctrl:DoPlayAnimation(name).
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int DoPlayAnimation(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			string animationName = LuaInterface.ToLua.CheckString(L, 2);
			float d = aRModelAnimationController.DoPlayAnimation(animationName);
			LuaInterface.LuaDLL.lua_pushnumber(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Same shape as DoPlayAnimation but routed to DoPlaySound. The float result is the single
	/// value returned to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int DoPlaySound(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			string soundName = LuaInterface.ToLua.CheckString(L, 2);
			float d = aRModelAnimationController.DoPlaySound(soundName);
			LuaInterface.LuaDLL.lua_pushnumber(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Takes only self. With a count check of 1, ctrl:OnRelease() is accepted, but a call with any
	/// extra value is rejected before OnRelease runs.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnRelease(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			aRModelAnimationController.OnRelease();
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
	private static int StopAnimation(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			aRModelAnimationController.StopAnimation();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Takes only self and returns nothing to Lua. It is kept apart from StopAnimation, so Lua
	/// stops sound and animation with separate calls.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int StopAudio(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			aRModelAnimationController.StopAudio();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Pushes a Lua boolean, so the result can be tested directly in a Lua if.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int HaveAnimation(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			string animationName = LuaInterface.ToLua.CheckString(L, 2);
			bool b = aRModelAnimationController.HaveAnimation(animationName);
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetSoundVolume(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			// luaL_checknumber yields a double, which is narrowed here to float; a Lua 0.5 arrives
			// as 0.5f.
			float volume = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			aRModelAnimationController.SetSoundVolume(volume);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
	/// <summary>
	/// Mirrors HaveAnimation for sounds: a string name goes in and one boolean comes out.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int HaveSound(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ARModelAnimationController aRModelAnimationController = (ARModelAnimationController)LuaInterface.ToLua.CheckObject<ARModelAnimationController>(L, 1);
			string soundName = LuaInterface.ToLua.CheckString(L, 2);
			bool b = aRModelAnimationController.HaveSound(soundName);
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
