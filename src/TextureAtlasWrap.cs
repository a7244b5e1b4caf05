/*
 * Exposes TextureAtlas to Lua scripts through ToLua. Register declares the class as deriving from
 * MonoBehaviour and binds GetTexture, equality and string metamethods, and a read-write
 * textureArray property. Each callback reads its arguments from the Lua stack, calls the
 * component, pushes any result and returns how many values it pushed. Exceptions are caught and
 * turned into Lua errors.
 */
using System;
using LuaInterface;

public class TextureAtlasWrap
{
	private static LuaCSFunction getTextureFunction;

	private static LuaCSFunction equalityFunction;

	private static LuaCSFunction toStringFunction;

	private static LuaCSFunction getTextureArrayFunction;

	private static LuaCSFunction setTextureArrayFunction;

	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(TextureAtlas), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("GetTexture", GetTexture);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("textureArray", get_textureArray, set_textureArray);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetTexture(IntPtr L)
	{
		int result;
		try
		{
			// Expects exactly two arguments, the atlas and the texture name; CheckObject raises a
			// Lua error if argument 1 is not a TextureAtlas.
			ToLua.CheckArgsCount(L, 2);
			TextureAtlas textureAtlas = (TextureAtlas)ToLua.CheckObject<TextureAtlas>(L, 1);
			string text = ToLua.CheckString(L, 2);
			UnityEngine.Texture texture = textureAtlas.GetTexture(text);
			ToLua.Push(L, texture);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object x = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object y = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Uses UnityEngine.Object's overloaded ==, so a destroyed object compares equal to
			// nil.
			bool b = x == y;
			LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_textureArray(IntPtr L)
	{
		// o is declared outside the try so the handler can see a nil receiver and report the
		// indexing message.
		object o = null;
		int result;
		try
		{
			o = ToLua.ToObject(L, 1);
			TextureAtlas textureAtlas = (TextureAtlas)o;
			UnityEngine.Texture[] array = textureAtlas.textureArray;
			ToLua.Push(L, (Array)array);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, o, "attempt to index textureArray on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_textureArray(IntPtr L)
	{
		object o = null;
		int result;
		try
		{
			o = ToLua.ToObject(L, 1);
			TextureAtlas textureAtlas = (TextureAtlas)o;
			UnityEngine.Texture[] array = ToLua.CheckObjectArray<UnityEngine.Texture>(L, 2);
			textureAtlas.textureArray = array;
			// A setter leaves nothing on the stack, so it returns zero results.
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, o, "attempt to index textureArray on a nil value");
		}
		return result;
	}
}
