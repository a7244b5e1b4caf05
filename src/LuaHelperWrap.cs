/// <summary>
/// Exposes LuaHelper to Lua scripts through ToLua. Register declares LuaHelper as a Lua class with
/// MonoBehaviour as its base and binds each exported name to a static wrapper in this class. Every
/// wrapper follows the Lua C-function contract: it reads and type-checks its arguments from the Lua
/// stack, forwards them to LuaHelper, pushes any result and returns how many values it pushed. Any
/// exception raised while checking or calling is passed to toluaL_exception, which turns it into a
/// Lua error instead of letting it escape into native code. The getter and setter pairs give Lua
/// read access to four LuaHelper statics and write access to three of them.
/// </summary>
public class LuaHelperWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// All RegFunction and RegVar calls below sit between BeginClass and EndClass, so they
		// attach to the LuaHelper class opened here.
		L.BeginClass(typeof(LuaHelper), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("OnInit", new LuaInterface.LuaCSFunction(LuaHelperWrap.OnInit));
		L.RegFunction("SetLog", new LuaInterface.LuaCSFunction(LuaHelperWrap.SetLog));
		L.RegFunction("SetCullingMask", new LuaInterface.LuaCSFunction(LuaHelperWrap.SetCullingMask));
		L.RegFunction("LoadGameObj", new LuaInterface.LuaCSFunction(LuaHelperWrap.LoadGameObj));
		L.RegFunction("UnloadGameObj", new LuaInterface.LuaCSFunction(LuaHelperWrap.UnloadGameObj));
		L.RegFunction("GetComponents", new LuaInterface.LuaCSFunction(LuaHelperWrap.GetComponents));
		L.RegFunction("GetObjectsByComponentInChildren", new LuaInterface.LuaCSFunction(LuaHelperWrap.GetObjectsByComponentInChildren));
		L.RegFunction("SendCommandToLua", new LuaInterface.LuaCSFunction(LuaHelperWrap.SendCommandToLua));
		L.RegFunction("SendCommandByLua", new LuaInterface.LuaCSFunction(LuaHelperWrap.SendCommandByLua));
		L.RegFunction("ARCameraCapture", new LuaInterface.LuaCSFunction(LuaHelperWrap.ARCameraCapture));
		L.RegFunction("ARCameraSaveCapture", new LuaInterface.LuaCSFunction(LuaHelperWrap.ARCameraSaveCapture));
		L.RegFunction("DelayInvoke", new LuaInterface.LuaCSFunction(LuaHelperWrap.DelayInvoke));
		L.RegFunction("DelayInvokeCanel", new LuaInterface.LuaCSFunction(LuaHelperWrap.DelayInvokeCanel));
		L.RegFunction("InstantiateObject", new LuaInterface.LuaCSFunction(LuaHelperWrap.InstantiateObject));
		L.RegFunction("DestroyObj", new LuaInterface.LuaCSFunction(LuaHelperWrap.DestroyObj));
		L.RegFunction("LoadServerUrlImage", new LuaInterface.LuaCSFunction(LuaHelperWrap.LoadServerUrlImage));
		L.RegFunction("LoadArTagetImage", new LuaInterface.LuaCSFunction(LuaHelperWrap.LoadArTagetImage));
		L.RegFunction("RecordPhotoImageLocation", new LuaInterface.LuaCSFunction(LuaHelperWrap.RecordPhotoImageLocation));
		// __eq and __tostring are Lua metamethods, so == between two LuaHelper userdata routes to
		// op_Equality, and tostring() routes to ToLua's shared op_ToString.
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(LuaHelperWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// RegVar pairs a getter wrapper with a setter wrapper, so the static field can be read and
		// assigned like a property from Lua.
		L.RegVar("imageConfigData", new LuaInterface.LuaCSFunction(LuaHelperWrap.get_imageConfigData), new LuaInterface.LuaCSFunction(LuaHelperWrap.set_imageConfigData));
		L.RegVar("LoadHelper", new LuaInterface.LuaCSFunction(LuaHelperWrap.get_LoadHelper), new LuaInterface.LuaCSFunction(LuaHelperWrap.set_LoadHelper));
		L.RegVar("UIRoot", new LuaInterface.LuaCSFunction(LuaHelperWrap.get_UIRoot), new LuaInterface.LuaCSFunction(LuaHelperWrap.set_UIRoot));
		// Passing null as the setter makes unityStartLongTime read-only from the Lua side.
		L.RegVar("unityStartLongTime", new LuaInterface.LuaCSFunction(LuaHelperWrap.get_unityStartLongTime), null);
		L.EndClass();
	}

	/// <summary>
	/// Requires exactly two arguments, a table then a function. CheckArgsCount rejects any other
	/// count, and the Check calls raise a Lua error on a wrong type. It returns 0 because nothing
	/// is pushed back to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnInit(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaInterface.LuaTable luaTable = LuaInterface.ToLua.CheckLuaTable(L, 1);
			LuaInterface.LuaFunction luaFunction = LuaInterface.ToLua.CheckLuaFunction(L, 2);
			LuaHelper.OnInit(luaTable, luaFunction);
			result = 0;
		}
		catch (System.Exception e)
		{
			// The exception becomes a Lua error, and the value toluaL_exception returns is what
			// this wrapper hands back to Lua.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetLog(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// luaL_checkboolean raises an error unless slot 1 holds a boolean.
			bool flag = LuaInterface.LuaDLL.luaL_checkboolean(L, 1);
			LuaHelper.SetLog(flag);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetCullingMask(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			string name = LuaInterface.ToLua.CheckString(L, 1);
			// Slot 2 must hold a GameObject; CheckObject raises a Lua error otherwise, and only
			// then is the cast applied.
			UnityEngine.GameObject t = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
			LuaHelper.SetCullingMask(name, t);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int LoadGameObj(System.IntPtr L)
	{
		int result;
		try
		{
			// Takes four arguments in order: asset path string, table, function, table. Slots 2
			// and 4 are both plain tables, so swapping them in a Lua call still passes every check
			// and reaches LuaHelper with the roles exchanged.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			string assetPath = LuaInterface.ToLua.CheckString(L, 1);
			LuaInterface.LuaTable luaTable = LuaInterface.ToLua.CheckLuaTable(L, 2);
			LuaInterface.LuaFunction luaFunction = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			LuaInterface.LuaTable luaTable2 = LuaInterface.ToLua.CheckLuaTable(L, 4);
			LuaHelper.LoadGameObj(assetPath, luaTable, luaFunction, luaTable2);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int UnloadGameObj(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// The generic CheckObject<T> form checks slot 1 against ILoadAsset, so any object
			// implementing that interface is accepted.
			ResLoader.ILoadAsset obj = (ResLoader.ILoadAsset)LuaInterface.ToLua.CheckObject<ResLoader.ILoadAsset>(L, 1);
			LuaHelper.UnloadGameObj(obj);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetComponents(System.IntPtr L)
	{
		int result;
		try
		{
			// Dispatches on argument count and types to pick one of three GetComponents overloads.
			// (helper, type) pushes a Component array as one return value. (helper, type, list)
			// fills the C# List in place and returns nothing. (gameObject, type, table) calls the
			// static overload that fills the Lua table.
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			if (num == 2)
			{
				// The two-argument path uses Check calls, so a wrong type here raises that check's
				// error rather than the invalid-arguments message below.
				LuaHelper luaHelper = (LuaHelper)LuaInterface.ToLua.CheckObject<LuaHelper>(L, 1);
				System.Type type = LuaInterface.ToLua.CheckMonoType(L, 2);
				UnityEngine.Component[] array = luaHelper.GetComponents(type);
				LuaInterface.ToLua.Push(L, array);
				result = 1;
			}
			else if (num == 3 && LuaInterface.TypeChecker.CheckTypes<LuaHelper, System.Type, System.Collections.Generic.List<UnityEngine.Component>>(L, 1))
			{
				// Reached only after CheckTypes confirmed all three slots, so plain ToObject reads
				// and casts are used without further checks.
				LuaHelper luaHelper2 = (LuaHelper)LuaInterface.ToLua.ToObject(L, 1);
				System.Type type2 = (System.Type)LuaInterface.ToLua.ToObject(L, 2);
				System.Collections.Generic.List<UnityEngine.Component> results = (System.Collections.Generic.List<UnityEngine.Component>)LuaInterface.ToLua.ToObject(L, 3);
				luaHelper2.GetComponents(type2, results);
				result = 0;
			}
			else if (num == 3 && LuaInterface.TypeChecker.CheckTypes<UnityEngine.GameObject, System.Type, LuaInterface.LuaTable>(L, 1))
			{
				// Tried only when the List overload did not match. CheckTypes does not raise, so a
				// mismatch here falls through to the final error branch.
				UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.ToObject(L, 1);
				System.Type type3 = (System.Type)LuaInterface.ToLua.ToObject(L, 2);
				LuaInterface.LuaTable luaTable = LuaInterface.ToLua.ToLuaTable(L, 3);
				LuaHelper.GetComponents(go, type3, luaTable);
				result = 0;
			}
			else
			{
				// Any other argument count, or three arguments matching neither overload, ends
				// here with a Lua error naming the method.
				result = LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: LuaHelper.GetComponents");
			}
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetObjectsByComponentInChildren(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UnityEngine.GameObject tObj = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
			// CheckMonoType requires slot 2 to hold a C# System.Type exported to Lua, not a type
			// name string.
			System.Type mType = LuaInterface.ToLua.CheckMonoType(L, 2);
			LuaInterface.LuaTable luaTable = LuaInterface.ToLua.CheckLuaTable(L, 3);
			LuaHelper.GetObjectsByComponentInChildren(tObj, mType, luaTable);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SendCommandToLua(System.IntPtr L)
	{
		int result;
		try
		{
			// Both the command and its parameters must be strings; this wrapper has the same shape
			// as SendCommandByLua below.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			string command = LuaInterface.ToLua.CheckString(L, 1);
			string parameters = LuaInterface.ToLua.CheckString(L, 2);
			LuaHelper.SendCommandToLua(command, parameters);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SendCommandByLua(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			string command = LuaInterface.ToLua.CheckString(L, 1);
			string parameters = LuaInterface.ToLua.CheckString(L, 2);
			LuaHelper.SendCommandByLua(command, parameters);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ARCameraCapture(System.IntPtr L)
	{
		int result;
		try
		{
			// Argument order is table first, then callback function, the same shape as
			// ARCameraSaveCapture.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaInterface.LuaTable args = LuaInterface.ToLua.CheckLuaTable(L, 1);
			LuaInterface.LuaFunction luaFunction = LuaInterface.ToLua.CheckLuaFunction(L, 2);
			LuaHelper.ARCameraCapture(args, luaFunction);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ARCameraSaveCapture(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaInterface.LuaTable args = LuaInterface.ToLua.CheckLuaTable(L, 1);
			LuaInterface.LuaFunction luaFunction = LuaInterface.ToLua.CheckLuaFunction(L, 2);
			LuaHelper.ARCameraSaveCapture(args, luaFunction);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int DelayInvoke(System.IntPtr L)
	{
		int result;
		try
		{
			// Slot 1 is read as a table into luaFun and slot 2 as a function into luaTime, and
			// slot 3 must be a number. They reach LuaHelper.DelayInvoke in exactly that order.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaInterface.LuaTable luaFun = LuaInterface.ToLua.CheckLuaTable(L, 1);
			LuaInterface.LuaFunction luaTime = LuaInterface.ToLua.CheckLuaFunction(L, 2);
			// The Lua number arrives as a double and is narrowed to float, so 0.1 becomes the
			// nearest float, about 0.100000001.
			float time = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			LuaHelper.DelayInvoke(luaFun, luaTime, time);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int DelayInvokeCanel(System.IntPtr L)
	{
		int result;
		try
		{
			// A count of zero means any argument fails here, including the self value Lua adds
			// when the function is called with colon syntax.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			LuaHelper.DelayInvokeCanel();
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int InstantiateObject(System.IntPtr L)
	{
		int result;
		try
		{
			// Takes four arguments: a table, a function, the GameObject to copy and a parent
			// table. Slot 3 is the only one checked against a C# type.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			LuaInterface.LuaTable loadID = LuaInterface.ToLua.CheckLuaTable(L, 1);
			LuaInterface.LuaFunction luaFun = LuaInterface.ToLua.CheckLuaFunction(L, 2);
			UnityEngine.GameObject original = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 3, typeof(UnityEngine.GameObject));
			LuaInterface.LuaTable parent = LuaInterface.ToLua.CheckLuaTable(L, 4);
			LuaHelper.InstantiateObject(loadID, luaFun, original, parent);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int DestroyObj(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// The single argument must be a GameObject; a nil or any other value raises a Lua
			// error before LuaHelper is reached.
			UnityEngine.GameObject gameObject = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
			LuaHelper.DestroyObj(gameObject);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int LoadServerUrlImage(System.IntPtr L)
	{
		int result;
		try
		{
			// The URL string comes third, between the callback function and the second table.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			LuaInterface.LuaTable luaTable = LuaInterface.ToLua.CheckLuaTable(L, 1);
			LuaInterface.LuaFunction luaFunction = LuaInterface.ToLua.CheckLuaFunction(L, 2);
			string url = LuaInterface.ToLua.CheckString(L, 3);
			LuaInterface.LuaTable luaTable2 = LuaInterface.ToLua.CheckLuaTable(L, 4);
			LuaHelper.LoadServerUrlImage(luaTable, luaFunction, url, luaTable2);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int LoadArTagetImage(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
			string imageName = LuaInterface.ToLua.CheckString(L, 2);
			// The int cast truncates toward zero, so 256.9 becomes 256 and -1.5 becomes -1.
			int size = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			bool b = LuaHelper.LoadArTagetImage(go, imageName, size);
			// The boolean result from LuaHelper is pushed, which is why this wrapper returns 1.
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RecordPhotoImageLocation(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			string name = LuaInterface.ToLua.CheckString(L, 1);
			string text = LuaInterface.ToLua.CheckString(L, 2);
			// Both arguments must be strings; the bool result is pushed as the single return
			// value.
			bool b = LuaHelper.RecordPhotoImageLocation(name, text);
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject performs no type check. If an operand is not a UnityEngine.Object, the cast
			// throws, and the catch turns that into a Lua error.
			UnityEngine.Object x = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object y = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Both operands are typed as UnityEngine.Object, so Unity's overloaded == applies. A
			// destroyed object compares equal to null, and two references to the same object
			// compare equal.
			bool b = x == y;
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_imageConfigData(System.IntPtr L)
	{
		int result;
		try
		{
			// Pushes the current Hashtable as one return value; a null field is handed to
			// PushObject unchanged.
			LuaInterface.ToLua.PushObject(L, LuaHelper.imageConfigData);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_LoadHelper(System.IntPtr L)
	{
		int result;
		try
		{
			// GameObject is a sealed class, which fits the sealed push variant used for LoadHelper
			// and UIRoot.
			LuaInterface.ToLua.PushSealed<UnityEngine.GameObject>(L, LuaHelper.LoadHelper);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_UIRoot(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.PushSealed<UnityEngine.GameObject>(L, LuaHelper.UIRoot);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_unityStartLongTime(System.IntPtr L)
	{
		int result;
		try
		{
			// lua_pushnumber takes a double, so the field is converted before the push. If it
			// holds integers larger than 2^53 in magnitude, that conversion rounds them.
			LuaInterface.LuaDLL.lua_pushnumber(L, (double)LuaHelper.unityStartLongTime);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_imageConfigData(System.IntPtr L)
	{
		int result;
		try
		{
			// Setters read the new value from slot 2. Slot 1 is the target of the assignment and
			// is ignored because the field is static. CheckObject<Hashtable> raises a Lua error
			// for a value of any other type.
			System.Collections.Hashtable imageConfigData = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject<System.Collections.Hashtable>(L, 2);
			LuaHelper.imageConfigData = imageConfigData;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_LoadHelper(System.IntPtr L)
	{
		int result;
		try
		{
			// Uses the same slot-2 convention as set_imageConfigData; only a GameObject is
			// accepted for LoadHelper.
			UnityEngine.GameObject loadHelper = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
			LuaHelper.LoadHelper = loadHelper;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_UIRoot(System.IntPtr L)
	{
		int result;
		try
		{
			// Uses the same slot-2 convention; assigning any value that is not a GameObject to
			// UIRoot raises a Lua error and leaves the field unchanged.
			UnityEngine.GameObject uIRoot = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
			LuaHelper.UIRoot = uIRoot;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
}
