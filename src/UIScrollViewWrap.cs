/// <summary>
/// Exposes UIScrollView, a UnityEngine.UI.ScrollRect subclass, to Lua through ToLua. Register
/// builds the class table from this class's static callbacks, and the Lua VM calls each of those
/// callbacks with a raw state pointer. Each callback reads the receiver from slot 1 and its
/// arguments from later slots, calls the matching UIScrollView member, pushes any result and
/// returns how many values it pushed. Every callback catches exceptions and turns them into Lua
/// errors with toluaL_exception, so none escape into native code. Register must run on a LuaState
/// before scripts use UIScrollView.
/// </summary>
public class UIScrollViewWrap
{
	public UIScrollViewWrap() { }
	/// <summary>
	/// Builds the Lua-side class table for UIScrollView on the given state; the callbacks
	/// registered here are static and keep no state, so the same table serves every UIScrollView
	/// instance.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		// Naming ScrollRect as the base lets lookups missing from this table fall through to the
		// ScrollRect class, so inherited members stay reachable from Lua; every RegFunction and
		// RegVar below must sit between this call and EndClass.
		L.BeginClass(typeof(UIScrollView), typeof(UnityEngine.UI.ScrollRect));
		L.RegFunction("ItemTable", ItemTable);
		L.RegFunction("Setup", Setup);
		L.RegFunction("ValueChangedHandler", ValueChangedHandler);
		L.RegFunction("itemVisible", itemVisible);
		L.RegFunction("MoveToTop", MoveToTop);
		L.RegFunction("UpdateGrid", UpdateGrid);
		L.RegFunction("SetupDataList", SetupDataList);
		L.RegFunction("AddDatas", AddDatas);
		L.RegFunction("ShowChilds", ShowChilds);
		L.RegFunction("ClearAllChildData", ClearAllChildData);
		L.RegFunction("Clear", Clear);
		L.RegFunction("OnBeginDrag", OnBeginDrag);
		L.RegFunction("OnDrag", OnDrag);
		L.RegFunction("OnEndDrag", OnEndDrag);
		// Lua's == on two wrapped values goes through op_Equality below, and tostring() uses the
		// shared ToLua formatter.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		// Each RegVar pairs a getter and a setter so Lua reads and writes the member with field
		// syntax, for example view.TOP_HEIGHT = 40.
		L.RegVar("TOP_HEIGHT", get_TOP_HEIGHT, set_TOP_HEIGHT);
		L.RegVar("BOTTOM_HEIGHT", get_BOTTOM_HEIGHT, set_BOTTOM_HEIGHT);
		L.RegVar("endDragHandler", get_endDragHandler, set_endDragHandler);
		L.RegVar("startDragHandler", get_startDragHandler, set_startDragHandler);
		L.RegVar("stopMoveHandler", get_stopMoveHandler, set_stopMoveHandler);
		L.RegVar("DragHandler", get_DragHandler, set_DragHandler);
		L.RegVar("fresh_inter", get_fresh_inter, set_fresh_inter);
		L.RegVar("upEvtHandler", get_upEvtHandler, set_upEvtHandler);
		L.RegVar("dowmEvtHandler", get_dowmEvtHandler, set_dowmEvtHandler);
		L.RegVar("isOnScroll", get_isOnScroll, set_isOnScroll);
		// A null setter registers no assignment path, so ItemList and cacheRcTf can only be read
		// from Lua.
		L.RegVar("ItemList", get_ItemList, null);
		L.RegVar("cacheRcTf", get_cacheRcTf, null);
		// Registered as a function, not a type: calling it from Lua wraps a Lua function into the
		// delegate that SetupDataList and the delegate overloads of AddDatas take.
		L.RegFunction("delegateCreateNewItem", UIScrollView_delegateCreateNewItem);
		L.EndClass();
	}
	/// <summary>
	/// Called from Lua as view:ItemTable(t); passes the table through UIScrollView.ItemTable and
	/// returns the table it produces.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ItemTable(System.IntPtr L)
	{
		try
		{
			// The count includes the receiver, so 2 means one argument after the colon call; any
			// other count becomes a Lua error before the view is touched.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			LuaInterface.LuaTable arg0 = LuaInterface.ToLua.CheckLuaTable(L, 2);
			LuaInterface.LuaTable o = obj.ItemTable(arg0);
			// Returning 1 tells Lua that one value, the table from ItemTable, was left on the
			// stack.
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			// Converts any exception from the argument checks or from UIScrollView itself into a
			// Lua error, so a bad call fails in the script rather than crashing the host.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Setup(System.IntPtr L)
	{
		try
		{
			// Setup takes no arguments, so only the receiver slot is allowed.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			obj.Setup();
			// Returning 0 means the call yields nothing in Lua.
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ValueChangedHandler(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			// ToVector2 is a plain read rather than a Check variant, so slot 2 gets none of the
			// type checking the receiver gets.
			UnityEngine.Vector2 arg0 = LuaInterface.ToLua.ToVector2(L, 2);
			obj.ValueChangedHandler(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int itemVisible(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			// The Lua number arrives as a double and is narrowed to float, so precision beyond
			// float is lost before itemVisible sees it.
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			bool o = obj.itemVisible(arg0);
			// The boolean answer is pushed as a Lua boolean and counted as one result.
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int MoveToTop(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			obj.MoveToTop();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int UpdateGrid(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			obj.UpdateGrid();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetupDataList(System.IntPtr L)
	{
		try
		{
			// Exactly three slots: the receiver, the data table at slot 2 and a
			// delegateCreateNewItem at slot 3; a wrong type at any slot raises a Lua error.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			LuaInterface.LuaTable arg0 = LuaInterface.ToLua.CheckLuaTable(L, 2);
			UIScrollView.delegateCreateNewItem arg1 = (UIScrollView.delegateCreateNewItem)LuaInterface.ToLua.CheckDelegate<UIScrollView.delegateCreateNewItem>(L, 3);
			// The table and the item factory are handed over together.
			obj.SetupDataList(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// Lua has no overloading, so this one callback serves five AddDatas forms and picks one by
	/// slot count and by the types at slots 3 and 4.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AddDatas(System.IntPtr L)
	{
		try
		{
			// lua_gettop counts every slot, the receiver included, so obj:AddDatas(list) gives 2.
			int count = LuaInterface.LuaDLL.lua_gettop(L);
			// With only the list given, the call fills in true and 0. The two-slot form therefore
			// behaves exactly like obj:AddDatas(list, true, 0).
			if (count == 2)
			{
				UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
				System.Collections.Generic.IList<LuaInterface.LuaTable> arg0 = (System.Collections.Generic.IList<LuaInterface.LuaTable>)LuaInterface.ToLua.CheckObject<System.Collections.Generic.IList<LuaInterface.LuaTable>>(L, 2);
				obj.AddDatas(arg0, true, 0);
				return 0;
			}
			else if (count == 3 && LuaInterface.TypeChecker.CheckTypes<UIScrollView.delegateCreateNewItem>(L, 3))
			{
				// A delegate at slot 3 is tested before a bool, and the third argument is fixed to
				// true, so obj:AddDatas(list, fn) equals obj:AddDatas(list, fn, true).
				UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
				System.Collections.Generic.IList<LuaInterface.LuaTable> arg0 = (System.Collections.Generic.IList<LuaInterface.LuaTable>)LuaInterface.ToLua.CheckObject<System.Collections.Generic.IList<LuaInterface.LuaTable>>(L, 2);
				// A plain ToObject is enough because CheckTypes has already confirmed that slot 3
				// holds the delegate type.
				UIScrollView.delegateCreateNewItem arg1 = (UIScrollView.delegateCreateNewItem)LuaInterface.ToLua.ToObject(L, 3);
				obj.AddDatas(arg0, arg1, true);
				return 0;
			}
			else if (count == 3 && LuaInterface.TypeChecker.CheckTypes<bool>(L, 3))
			{
				UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
				System.Collections.Generic.IList<LuaInterface.LuaTable> arg0 = (System.Collections.Generic.IList<LuaInterface.LuaTable>)LuaInterface.ToLua.CheckObject<System.Collections.Generic.IList<LuaInterface.LuaTable>>(L, 2);
				// lua_toboolean uses Lua truthiness on a slot that CheckTypes has already
				// confirmed is a boolean. The start index is then fixed to 0.
				bool arg1 = LuaInterface.LuaDLL.lua_toboolean(L, 3);
				obj.AddDatas(arg0, arg1, 0);
				return 0;
			}
			else if (count == 4 && LuaInterface.TypeChecker.CheckTypes<UIScrollView.delegateCreateNewItem, bool>(L, 3))
			{
				UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
				System.Collections.Generic.IList<LuaInterface.LuaTable> arg0 = (System.Collections.Generic.IList<LuaInterface.LuaTable>)LuaInterface.ToLua.CheckObject<System.Collections.Generic.IList<LuaInterface.LuaTable>>(L, 2);
				// Four slots with a delegate at 3 and a bool at 4; this test runs before the
				// bool/int form, so a delegate at slot 3 always lands here.
				UIScrollView.delegateCreateNewItem arg1 = (UIScrollView.delegateCreateNewItem)LuaInterface.ToLua.ToObject(L, 3);
				bool arg2 = LuaInterface.LuaDLL.lua_toboolean(L, 4);
				obj.AddDatas(arg0, arg1, arg2);
				return 0;
			}
			else if (count == 4 && LuaInterface.TypeChecker.CheckTypes<bool, int>(L, 3))
			{
				UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
				System.Collections.Generic.IList<LuaInterface.LuaTable> arg0 = (System.Collections.Generic.IList<LuaInterface.LuaTable>)LuaInterface.ToLua.CheckObject<System.Collections.Generic.IList<LuaInterface.LuaTable>>(L, 2);
				bool arg1 = LuaInterface.LuaDLL.lua_toboolean(L, 3);
				// The (int) cast truncates toward zero: 2.9 becomes 2 and -0.5 becomes 0.
				int arg2 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 4);
				obj.AddDatas(arg0, arg1, arg2);
				return 0;
			}
			else
			{
				// Reached when no form matches, for example one slot, five slots, or a string at
				// slot 3; the error names the method so the script author can find the call.
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: UIScrollView.AddDatas");
			}
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ShowChilds(System.IntPtr L)
	{
		try
		{
			// ShowChilds takes only the receiver; extra arguments raise a Lua error rather than
			// being ignored.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			obj.ShowChilds();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ClearAllChildData(System.IntPtr L)
	{
		try
		{
			// Takes only the receiver, like Clear below.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			obj.ClearAllChildData();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Clear(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			obj.Clear();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnBeginDrag(System.IntPtr L)
	{
		try
		{
			// Slot 2 must already be a PointerEventData object held by Lua; OnBeginDrag, OnDrag
			// and OnEndDrag all check it the same way.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject<UnityEngine.EventSystems.PointerEventData>(L, 2);
			// Runs the view's own begin-drag logic with the event that Lua passed in.
			obj.OnBeginDrag(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnDrag(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject<UnityEngine.EventSystems.PointerEventData>(L, 2);
			// Forwards the same event object to the per-frame drag handler.
			obj.OnDrag(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnEndDrag(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIScrollView obj = (UIScrollView)LuaInterface.ToLua.CheckObject<UIScrollView>(L, 1);
			UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject<UnityEngine.EventSystems.PointerEventData>(L, 2);
			// Forwards the event to the end-drag handler.
			obj.OnEndDrag(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// Backs the __eq metamethod registered above, so view1 == view2 in Lua compares the two
	/// objects on the C# side.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject is used instead of CheckObject so either side may be nil, which becomes
			// null. A value that is not a UnityEngine.Object makes the cast throw, and the catch
			// turns that into a Lua error.
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// UnityEngine.Object's == operator treats a destroyed object as equal to null, so
			// comparing a destroyed view with nil yields true.
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// Property getter. Slot 1 is the instance; the field value is pushed as a Lua number. The
	/// other getters below follow the same shape.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_TOP_HEIGHT(System.IntPtr L)
	{
		// o is declared outside the try so the catch can pass whatever was read from slot 1 to the
		// error report.
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			// A nil receiver casts to null, and the field access on the next line then throws,
			// which lands in the catch.
			UIScrollView obj = (UIScrollView)o;
			float ret = obj.TOP_HEIGHT;
			// The float is widened to a double for Lua without loss.
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			// Passes the receiver and a nil-index message, so the error can be reported in terms
			// of the field that was read.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index TOP_HEIGHT on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_BOTTOM_HEIGHT(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			float ret = obj.BOTTOM_HEIGHT;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index BOTTOM_HEIGHT on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_endDragHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// The delegate is pushed as is, so Lua gets back whatever handler was last assigned.
			UnityEngine.Events.UnityAction ret = obj.endDragHandler;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index endDragHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_startDragHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction ret = obj.startDragHandler;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index startDragHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_stopMoveHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction ret = obj.stopMoveHandler;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index stopMoveHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_DragHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction ret = obj.DragHandler;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index DragHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_fresh_inter(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// fresh_inter is an int and is pushed as a Lua integer rather than a float number.
			int ret = obj.fresh_inter;
			LuaInterface.LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index fresh_inter on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_upEvtHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction ret = obj.upEvtHandler;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index upEvtHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_dowmEvtHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction ret = obj.dowmEvtHandler;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index dowmEvtHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_isOnScroll(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// The live flag is read on each access, so Lua sees the current value.
			bool ret = obj.isOnScroll;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index isOnScroll on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_ItemList(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// The list itself is pushed, not a snapshot of its items.
			System.Collections.Generic.List<ScrollItemView> ret = obj.ItemList;
			LuaInterface.ToLua.PushSealed<System.Collections.Generic.List<ScrollItemView>>(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index ItemList on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_cacheRcTf(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// The cached RectTransform is pushed through PushSealed, like ItemList.
			UnityEngine.RectTransform ret = obj.cacheRcTf;
			LuaInterface.ToLua.PushSealed<UnityEngine.RectTransform>(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index cacheRcTf on a nil value");
		}
	}
	/// <summary>
	/// Property setter. Slot 1 is the instance and slot 2 is the new value; the other setters below
	/// follow the same shape.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_TOP_HEIGHT(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// luaL_checknumber raises a Lua error when slot 2 is not a number, so no partial
			// assignment happens.
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.TOP_HEIGHT = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index TOP_HEIGHT on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_BOTTOM_HEIGHT(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.BOTTOM_HEIGHT = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index BOTTOM_HEIGHT on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_endDragHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// CheckDelegate validates slot 2 against the UnityAction type before the handler field
			// is overwritten.
			UnityEngine.Events.UnityAction arg0 = (UnityEngine.Events.UnityAction)LuaInterface.ToLua.CheckDelegate<UnityEngine.Events.UnityAction>(L, 2);
			obj.endDragHandler = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index endDragHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_startDragHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction arg0 = (UnityEngine.Events.UnityAction)LuaInterface.ToLua.CheckDelegate<UnityEngine.Events.UnityAction>(L, 2);
			obj.startDragHandler = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index startDragHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_stopMoveHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction arg0 = (UnityEngine.Events.UnityAction)LuaInterface.ToLua.CheckDelegate<UnityEngine.Events.UnityAction>(L, 2);
			obj.stopMoveHandler = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index stopMoveHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_DragHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction arg0 = (UnityEngine.Events.UnityAction)LuaInterface.ToLua.CheckDelegate<UnityEngine.Events.UnityAction>(L, 2);
			obj.DragHandler = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index DragHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_fresh_inter(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// The (int) cast truncates toward zero, so assigning 3.9 stores 3 and -1.5 stores -1.
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.fresh_inter = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index fresh_inter on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_upEvtHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction arg0 = (UnityEngine.Events.UnityAction)LuaInterface.ToLua.CheckDelegate<UnityEngine.Events.UnityAction>(L, 2);
			obj.upEvtHandler = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index upEvtHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_dowmEvtHandler(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			UnityEngine.Events.UnityAction arg0 = (UnityEngine.Events.UnityAction)LuaInterface.ToLua.CheckDelegate<UnityEngine.Events.UnityAction>(L, 2);
			obj.dowmEvtHandler = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index dowmEvtHandler on a nil value");
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_isOnScroll(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIScrollView obj = (UIScrollView)o;
			// Unlike the lua_toboolean reads in AddDatas, this is a checked read of slot 2.
			bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			obj.isOnScroll = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index isOnScroll on a nil value");
		}
	}
	/// <summary>
	/// Constructor for delegateCreateNewItem, called from Lua as
	/// UIScrollView.delegateCreateNewItem(fn) or with a self table as a second argument.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int UIScrollView_delegateCreateNewItem(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);
			// Slot 1 must be a Lua function in every form; with zero slots this check fails first
			// and raises the error.
			LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 1);
			// With exactly one slot, the delegate calls the function with only the arguments the
			// delegate receives.
			if (count == 1)
			{
				System.Delegate ret = LuaInterface.DelegateTraits<UIScrollView.delegateCreateNewItem>.Create(func);
				LuaInterface.ToLua.Push(L, ret);
			}
			else
			{
				// Any count of two or more takes this branch. Slot 2 must be a table, which is
				// bound as self so the Lua function runs as a method; later slots are ignored.
				LuaInterface.LuaTable self = LuaInterface.ToLua.CheckLuaTable(L, 2);
				System.Delegate ret = LuaInterface.DelegateTraits<UIScrollView.delegateCreateNewItem>.Create(func, self);
				LuaInterface.ToLua.Push(L, ret);
			}
			// Both branches push exactly one delegate, so one result is always reported.
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
