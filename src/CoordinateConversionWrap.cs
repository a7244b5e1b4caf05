/*
 * Exposes the static methods of CoordinateConversion, plus a no-argument constructor, to Lua
 * scripts through ToLua. Register must run against a LuaState to build the class table and bind
 * each Lua name to a callback here. Each callback reads its arguments from the Lua stack by
 * position, calls the matching static method, pushes one result and returns 1 as the number of
 * results. Exceptions inside a callback are passed to toluaL_exception rather than propagating
 * out.
 */
using System;
using LuaInterface;

public class CoordinateConversionWrap
{
	public static void Register(LuaState L)
	{
		// Every RegFunction and RegConstant call made between BeginClass and EndClass is attached
		// to this class table, so new bindings must stay inside that pair.
		L.BeginClass(typeof(CoordinateConversion), typeof(System.Object));
		L.RegFunction("desPointXY1", new LuaCSFunction(desPointXY1));
		L.RegFunction("get2DPoint", new LuaCSFunction(get2DPoint));
		L.RegFunction("get2DPointAndArc", new LuaCSFunction(get2DPointAndArc));
		L.RegFunction("getTest", new LuaCSFunction(getTest));
		L.RegFunction("calculateLineDistance", new LuaCSFunction(calculateLineDistance));
		L.RegFunction("degreeToRadian", new LuaCSFunction(degreeToRadian));
		L.RegFunction("radianToDegree", new LuaCSFunction(radianToDegree));
		L.RegFunction("MillierConvertion", new LuaCSFunction(MillierConvertion));
		// Lua code creates instances with CoordinateConversion.New(), which is routed to
		// _CreateCoordinateConversion.
		L.RegFunction("New", new LuaCSFunction(_CreateCoordinateConversion));
		// Uses ToLua's shared tostring handler, so tostring() on an instance works from Lua.
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Published as a fixed value on the class table, readable from Lua as
		// CoordinateConversion.dis_fix.
		L.RegConstant("dis_fix", 0.3f);
		L.EndClass();
	}

	/// <summary>
	/// Marks the static method as a native callback so it can be called from Lua on ahead-of-time
	/// compiled platforms.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateCoordinateConversion(System.IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Only a call with no arguments builds an object; New(x) with any argument raises a
			// Lua error instead.
			if (count == 0)
			{
				CoordinateConversion obj = new CoordinateConversion();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: CoordinateConversion.New");
			}
		}
		catch (Exception e)
		{
			// Turns the managed exception into a Lua error rather than letting it cross into
			// native code.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int desPointXY1(IntPtr L)
	{
		try
		{
			// Fails unless exactly two arguments are given, and each of the two must be a LatLng
			// object.
			ToLua.CheckArgsCount(L, 2);
			LatLng origin = (LatLng)ToLua.CheckObject<LatLng>(L, 1);
			LatLng b = (LatLng)ToLua.CheckObject<LatLng>(L, 2);
			UnityEngine.Vector3 o = CoordinateConversion.desPointXY1(origin, b);
			// The Vector3 result is pushed as a single Lua value, matching the return count of 1.
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get2DPoint(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			LatLng origin = (LatLng)ToLua.CheckObject<LatLng>(L, 1);
			LatLng b = (LatLng)ToLua.CheckObject<LatLng>(L, 2);
			UnityEngine.Vector3 o = CoordinateConversion.get2DPoint(origin, b);
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get2DPointAndArc(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			LatLng origin = (LatLng)ToLua.CheckObject<LatLng>(L, 1);
			LatLng b = (LatLng)ToLua.CheckObject<LatLng>(L, 2);
			UnityEngine.Vector3 o = CoordinateConversion.get2DPointAndArc(origin, b);
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int getTest(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			LatLng origin = (LatLng)ToLua.CheckObject<LatLng>(L, 1);
			LatLng b = (LatLng)ToLua.CheckObject<LatLng>(L, 2);
			UnityEngine.Vector3 o = CoordinateConversion.getTest(origin, b);
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int calculateLineDistance(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			LatLng origin = (LatLng)ToLua.CheckObject<LatLng>(L, 1);
			LatLng b = (LatLng)ToLua.CheckObject<LatLng>(L, 2);
			System.Double o = CoordinateConversion.calculateLineDistance(origin, b);
			// The distance goes back to Lua as a plain number.
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int degreeToRadian(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Raises a Lua error if the argument cannot be read as a number.
			System.Double d = (System.Double)LuaDLL.luaL_checknumber(L, 1);
			System.Double o = CoordinateConversion.degreeToRadian(d);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int radianToDegree(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.Double d = (System.Double)LuaDLL.luaL_checknumber(L, 1);
			System.Double o = CoordinateConversion.radianToDegree(d);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int MillierConvertion(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.Double d1 = (System.Double)LuaDLL.luaL_checknumber(L, 1);
			System.Double d2 = (System.Double)LuaDLL.luaL_checknumber(L, 2);
			System.Double[] o = CoordinateConversion.MillierConvertion(d1, d2);
			// The cast to System.Array selects ToLua's array overload of Push for the returned
			// double array.
			ToLua.Push(L, (System.Array)o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
