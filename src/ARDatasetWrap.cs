/*
 * Exposes ARDataset to Lua through the ToLua binding layer. Register declares the class, its four
 * methods, a constructor, tostring and three fields, and binds each one to a static callback that
 * receives the raw Lua state pointer. Each callback reads its arguments from the Lua stack, calls
 * or touches the ARDataset instance, and pushes any result. It returns how many values it pushed.
 * Exceptions are caught and passed to toluaL_exception so that Lua sees them as errors. Register
 * must run on a LuaState before scripts can call ARDataset.New or any of the bound members.
 */
using System;
using LuaInterface;

public class ARDatasetWrap
{
	public static void Register(LuaState L)
	{
		// Registrations between BeginClass and EndClass attach to the ARDataset class table.
		// RegVar pairs a getter with a setter so that Lua field reads and writes on an instance go
		// through them.
		L.BeginClass(typeof(ARDataset), typeof(System.Object));
		L.RegFunction("LoadXML", LoadXML);
		L.RegFunction("OnFound", OnFound);
		L.RegFunction("OnLost", OnLost);
		L.RegFunction("OnRelease", OnRelease);
		L.RegFunction("New", _CreateARDataset);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("luaCaller", get_luaCaller, set_luaCaller);
		L.RegVar("luaTraceFunc", get_luaTraceFunc, set_luaTraceFunc);
		L.RegVar("luaAddTargetCallback", get_luaAddTargetCallback, set_luaAddTargetCallback);
		L.EndClass();
	}

	/// <summary>
	/// Backs ARDataset.New. Only a call with no arguments is accepted, and any other argument count
	/// raises a Lua error. It returns 1 because exactly one value, the new object, is left on the
	/// stack.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateARDataset(IntPtr L)
	{
		try
		{
			// lua_gettop is the number of values on the stack, which here is the number of call
			// arguments.
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				ARDataset obj = new ARDataset();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: ARDataset.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int LoadXML(IntPtr L)
    {
        try
        {
            // Two arguments are required: self at index 1 and the string at index 2. Lua must
            // therefore use colon syntax, obj:LoadXML(s). The callback returns 0 because it pushes
            // nothing.
            ToLua.CheckArgsCount(L, 2);
            ARDataset obj = (ARDataset)ToLua.CheckObject<ARDataset>(L, 1);
            System.String arg0 = ToLua.CheckString(L, 2);
            obj.LoadXML(arg0);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int OnFound(IntPtr L)
    {
        try
        {
            // Follows the same shape as LoadXML: self plus one string argument, with no return
            // value.
            ToLua.CheckArgsCount(L, 2);
            ARDataset obj = (ARDataset)ToLua.CheckObject<ARDataset>(L, 1);
            System.String arg0 = ToLua.CheckString(L, 2);
            obj.OnFound(arg0);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int OnLost(IntPtr L)
    {
        try
        {
            // Follows the same shape as OnFound, forwarding to OnLost.
            ToLua.CheckArgsCount(L, 2);
            ARDataset obj = (ARDataset)ToLua.CheckObject<ARDataset>(L, 1);
            System.String arg0 = ToLua.CheckString(L, 2);
            obj.OnLost(arg0);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int OnRelease(IntPtr L)
    {
        try
        {
            // Only self is expected, so obj:OnRelease() with any extra argument fails the count
            // check.
            ToLua.CheckArgsCount(L, 1);
            ARDataset obj = (ARDataset)ToLua.CheckObject<ARDataset>(L, 1);
            obj.OnRelease();
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_luaCaller(IntPtr L)
	{
		object o = null;

		try
		{
			// ToObject does not check the type, so a nil or foreign self makes the cast or the
			// field read throw. The catch then forwards o and a message naming the field.
			o = ToLua.ToObject(L, 1);
			ARDataset obj = (ARDataset)o;
			LuaTable ret = obj.luaCaller;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index luaCaller on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_luaTraceFunc(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ARDataset obj = (ARDataset)o;
			LuaFunction ret = obj.luaTraceFunc;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index luaTraceFunc on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_luaAddTargetCallback(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ARDataset obj = (ARDataset)o;
			LuaFunction ret = obj.luaAddTargetCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index luaAddTargetCallback on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_luaCaller(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ARDataset obj = (ARDataset)o;
			// CheckLuaTable raises a Lua error unless argument 2 is a table.
			LuaTable arg0 = ToLua.CheckLuaTable(L, 2);
			obj.luaCaller = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index luaCaller on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_luaTraceFunc(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ARDataset obj = (ARDataset)o;
			// CheckLuaFunction raises a Lua error unless argument 2 is a function.
			LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
			obj.luaTraceFunc = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index luaTraceFunc on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_luaAddTargetCallback(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ARDataset obj = (ARDataset)o;
			LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
			obj.luaAddTargetCallback = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index luaAddTargetCallback on a nil value");
		}
	}
}
