/*
 * Lets Lua build and edit LatLng points. Register fills one class table with New and a getter and
 * setter per field. Every accessor finds its object at stack slot 1 and returns 1 after pushing a
 * value or 0 after storing one. Any exception becomes a Lua error through toluaL_exception.
 */
using System;
using LuaInterface;

/// <summary>
/// Binds LatLng into Lua, so scripts can make the points that CoordinateConversion takes.
/// </summary>
public class LatLngWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(LatLng), typeof(System.Object));
		L.RegFunction("New", new LuaCSFunction(_CreateLatLng));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.RegVar("latitude", new LuaCSFunction(get_latitude), new LuaCSFunction(set_latitude));
		L.RegVar("longitude", new LuaCSFunction(get_longitude), new LuaCSFunction(set_longitude));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateLatLng(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Only LatLng.New(latitude, longitude) exists.
			if (count == 2)
			{
				double arg0 = LuaDLL.luaL_checknumber(L, 1);
				double arg1 = LuaDLL.luaL_checknumber(L, 2);
				LatLng obj = new LatLng(arg0, arg1);
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: LatLng.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_latitude(IntPtr L)
	{
		// o lives outside the try so the catch can pass the object, which is null when slot 1 held
		// nil, along with the nil-value text.
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			LatLng obj = (LatLng)o;
			LuaDLL.lua_pushnumber(L, obj.latitude);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index latitude on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_longitude(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			LatLng obj = (LatLng)o;
			LuaDLL.lua_pushnumber(L, obj.longitude);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index longitude on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_latitude(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			LatLng obj = (LatLng)o;
			// The new value is checked before the store, so a non-number raises an error and the
			// old latitude stays.
			obj.latitude = LuaDLL.luaL_checknumber(L, 2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index latitude on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_longitude(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			LatLng obj = (LatLng)o;
			obj.longitude = LuaDLL.luaL_checknumber(L, 2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index longitude on a nil value");
		}
	}
}
