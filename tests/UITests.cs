/*
 * Builds small RectTransform hierarchies and drives UIComponent, UIScrollView, ScrollItemView,
 * ComponentHit, ObjectColliderHit, DragComponent and TextureAtlas from Lua. Pointer handlers such
 * as OnPointerClick and OnDrag are called directly with a PointerEventData that carries only a
 * position. xUnit constructs the class once per test, so the constructor boots the host for each
 * test. MakeList builds a scroll view and an item template whose Lua hooks append row names to
 * inits and count clears. The list tests read those globals through Inits, and item placement
 * through Y.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>UI components driven from Lua on laid-out hierarchies, and pointer events as the event system sends them.</summary>
public class UITests
{
    readonly LuaState lua;
    public UITests() { AppHost.Boot(); lua = AppHost.Lua; }

    static GameObject Node(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Adding RectTransform makes the transform a RectTransform, which cacheRcTf returns and
        // the scroll layout positions.
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// No event system is passed, and only the screen position is set.
    /// </summary>
    static PointerEventData Pointer(float x, float y) { return new PointerEventData(null) { position = new Vector2(x, y) }; }

    [Fact]
    public void UIComponentFindsChildrenColoursAndClicks()
    {
        GameObject panel = Node("Panel", null);
        UIComponent ui = panel.AddComponent<UIComponent>();
        Image icon = Node("Icon", panel).AddComponent<Image>();
        RawImage photo = Node("Photo", panel).AddComponent<RawImage>();
        Button btn = Node("Btn", panel).AddComponent<Button>();
        Node("Title", panel).AddComponent<Text>();
        Node("Slider", panel).AddComponent<Slider>();
        Node("Input", panel).AddComponent<InputField>();
        Node("Drop", panel).AddComponent<Dropdown>();
        Node("Check", panel).AddComponent<Toggle>();
        ComponentHit deepHit = Node("Deep", Node("Group", panel)).AddComponent<ComponentHit>();
        lua["ui"] = ui;
        // The GetChild methods find components by child name; GetChildObject and GetChildComponent
        // also accept a path such as 'Group/Deep', and unknown names give nil. GetChildImageColor
        // for a missing child returns opaque black, with r 0 and a 1. iconColor is read before
        // SetImageColor overrides the colour set by name, so the final icon colour is green.
        lua.DoString(@"clicks = {}
            found = ui:GetChildImage('Icon') ~= nil and ui:GetChildRawImage('Photo') ~= nil and ui:GetChildButton('Btn') ~= nil
                and ui:GetChildText('Title') ~= nil and ui:GetChildSlider('Slider') ~= nil and ui:GetChildInputField('Input') ~= nil
                and ui:GetChildDropdown('Drop') ~= nil and ui:GetChildToggle('Check') ~= nil
            deep = ui:GetChildObject('Group/Deep') hit = ui:GetChildComponent('Group/Deep', typeof(ComponentHit))
            missing = ui:GetChildObject('Nope') == nil and ui:GetChildImage('Deep') == nil
            ui:SetChildImageColor('Icon', {r = 1, g = 0.5, b = 0, a = 1})
            ui:SetChildRawImageColor('Photo', {r = 0, g = 0, b = 1, a = 0.5})
            iconColor = ui:GetChildImageColor('Icon') photoColor = ui:GetChildRawImageColor('Photo') none = ui:GetChildImageColor('Nope')
            ui:SetImageColor(ui:GetChildImage('Icon'), {r = 0, g = 1, b = 0, a = 1})
            caller = {}
            ui:RegisterBtnClickByLua('Btn', caller, function(self) clicks[#clicks + 1] = (self == caller) end)
            ui:RegisterButtonClick('Btn', function() clicks[#clicks + 1] = 'plain' end)
            ui:RegisterBtnClickByLua('Nope', caller, function(self) clicks[#clicks + 1] = 'never' end)
            rect = ui.cacheRcTf");
        Assert.True((bool)lua["found"] && (bool)lua["missing"]);
        Assert.Same(deepHit.gameObject, lua["deep"]);
        Assert.Same(deepHit, lua["hit"]);
        Assert.Equal(0.5, (double)lua.GetTable("iconColor")["g"], 3);
        Assert.Equal(0.5, (double)lua.GetTable("photoColor")["a"], 3);
        Assert.Equal(1.0, (double)lua.GetTable("none")["a"]);
        Assert.Equal(0.0, (double)lua.GetTable("none")["r"]);
        Assert.Equal(new Color(0, 1, 0, 1), icon.color);
        Assert.Equal(new Color(0, 0, 1, 0.5f), photo.color);
        // One click runs both listeners in the order they were registered. The
        // RegisterBtnClickByLua listener gets caller as self and records true, then the plain one
        // records 'plain'; registering on the missing 'Nope' adds nothing.
        btn.OnPointerClick(Pointer(0, 0));
        LuaTable clicks = lua.GetTable("clicks");
        Assert.Equal(2, clicks.Length);
        Assert.Equal(true, clicks[1]);
        Assert.Equal("plain", clicks[2]);
        Assert.Same(panel.transform, lua["rect"]);
        // getChildComponent returns the existing Image; addChildComponent adds a component to an
        // existing child and returns null when the child is missing.
        Assert.Same(icon, ui.getChildComponent("Icon", typeof(Image)));
        Assert.NotNull(ui.addChildComponent("Group", typeof(ComponentHit)));
        Assert.Null(ui.addChildComponent<ComponentHit>("Nope"));
    }

    /// <summary>A list "List/Viewport/Content" and an item template whose Lua hooks record each row.</summary>
    UIScrollView MakeList()
    {
        GameObject list = Node("List", null);
        UIScrollView view = list.AddComponent<UIScrollView>();
        Node("Content", Node("Viewport", list));
        GameObject template = Node("ItemTemplate", null);
        ScrollItemView item = template.AddComponent<ScrollItemView>();
        item.height = 100;
        lua["view"] = view;
        lua["template"] = template;
        // maker:create uses item on the line after InstantiateObject, so it relies on the clone
        // callback running before that call returns. view:Setup runs once Content exists under
        // Viewport, and each item created by the template is 100 high.
        lua.DoString(@"inits = {} clears = 0 hooks = {}
            function hooks:init(row) inits[#inits + 1] = row and row.name or 'none' end
            function hooks:clear() clears = clears + 1 end
            maker = {template = template}
            function maker:create()
                local item
                LuaHelper.InstantiateObject(self, function(s, clone) local t = {} LuaHelper.GetComponents(clone, typeof(ScrollItemView), t) item = t[1] end, self.template, {})
                item:Setup(hooks, hooks.init, hooks.clear)
                return item
            end
            view:Setup()");
        return view;
    }

    List<string> Inits()
    {
        LuaTable t = lua.GetTable("inits");
        List<string> l = new List<string>();
        // Lua arrays start at 1, so the loop runs from 1 to Length.
        for (int i = 1; i <= t.Length; i++) l.Add((string)t[i]);
        return l;
    }

    static float Y(ScrollItemView v) { return v.cacheRcTf.anchoredPosition.y; }

    [Fact]
    public void ScrollListSetsUpReusesAddsAndClears()
    {
        UIScrollView view = MakeList();
        lua.DoString(@"view:SetupDataList({{name = 'a'}, {name = 'b'}, {name = 'c'}}, UIScrollView.delegateCreateNewItem(maker.create, maker))");
        Assert.Equal(new[] { "a", "b", "c" }, Inits());
        Assert.Equal(3, view.ItemList.Count);
        // Three rows 100 high make the content 300 high with its top edge at +150, so the centres
        // fall at 150 - 50 = 100, then 0 and -100.
        Assert.Equal(new[] { 100f, 0f, -100f }, view.ItemList.ConvertAll(Y));
        Assert.Equal(300, view.content.sizeDelta.y);
        Assert.True(view.ItemList.TrueForAll(i => i.gameObject.activeSelf));
        ScrollItemView first = view.ItemList[0];

        lua.DoString(@"inits = {} view:SetupDataList({{name = 'x'}, {name = 'y'}}, UIScrollView.delegateCreateNewItem(maker.create, maker))
            view:AddDatas({{name = 'p'}, {name = 'q'}})
            view:AddDatas({{name = 'z'}}, false, 0)
            view:AddDatas({{name = 'm'}}, true, 3)");
        // The object created first survives the reset to two rows and sits at index 2 after the
        // additions, so rows were inserted ahead of it; p and q are initialised in reverse order.
        Assert.Same(first, view.ItemList[2]);
        Assert.Equal(new[] { "x", "y", "q", "p", "z", "m" }, Inits());
        Assert.Equal(6, view.ItemList.Count);
        // ItemTable fills the given Lua table with every item. ValueChangedHandler, with
        // TOP_HEIGHT and BOTTOM_HEIGHT at 120 and -120, leaves active only the two rows centred at
        // 50 and -50 of six rows centred from 250 down to -250. ClearAllChildData calls each
        // item's clear hook, six calls in all.
        lua.DoString(@"t = view:ItemTable({}) n = #t listCount = view.ItemList.Count
            view.TOP_HEIGHT = 120 view.BOTTOM_HEIGHT = -120 top = view.TOP_HEIGHT view:ValueChangedHandler({x = 0, y = 0})
            view:ShowChilds() view:ClearAllChildData()");
        Assert.Equal(6L, Convert.ToInt64(lua["n"]));
        Assert.Equal(6L, Convert.ToInt64(lua["listCount"]));
        Assert.Equal(120.0, lua["top"]);
        Assert.Equal(new[] { false, false, true, true, false, false }, view.ItemList.ConvertAll(i => i.gameObject.activeSelf));
        Assert.Equal(6.0, lua["clears"]);
        view.content.anchoredPosition = new Vector2(0, 50);
        lua.DoString("view:MoveToTop() view:Clear()");
        // MoveToTop returns the content to the origin, and Clear empties ItemList and zeroes the
        // content size.
        Assert.Equal(Vector2.zero, view.content.anchoredPosition);
        Assert.Empty(view.ItemList);
        Assert.Equal(Vector2.zero, view.content.sizeDelta);
    }

    [Fact]
    public void UpdateGridPlacesCentresWithTopShowFirst()
    {
        UIScrollView view = MakeList();
        lua.DoString(@"view:SetupDataList({{name = 'a'}, {name = 'b'}, {name = 'c'}}, UIScrollView.delegateCreateNewItem(maker.create, maker))");
        view.ItemList[1].height = 200;
        lua.DoString("view:UpdateGrid()");
        // Heights of 100, 200 and 100 total 400 with the top edge at +200, so the centres are 200
        // - 50 = 150, 200 - 100 - 100 = 0 and 200 - 300 - 50 = -150.
        Assert.Equal(new[] { 150f, 0f, -150f }, view.ItemList.ConvertAll(Y));
        Assert.Equal(400, view.content.sizeDelta.y);
        view.ItemList[1].height = 100;
        view.ItemList[0].height = 200;
        // From Lua, ItemList[1] and [2] are the second and third items. TopShow items are laid out
        // first, in list order: with heights 200, 100 and 100 and the top at +200, item 1 is
        // centred at 150, item 2 at 50, and item 0 below them at 0 - 100 = -100.
        lua.DoString("view.ItemList[1].TopShow = true view.ItemList[2].TopShow = true view:UpdateGrid()");
        Assert.Equal(new[] { -100f, 150f, 50f }, view.ItemList.ConvertAll(Y));
    }

    [Fact]
    public void AddDatasWithHandlerOnAFreshListGivesEachItemItsRow()
    {
        UIScrollView view = MakeList();
        // On an empty list, true adds a and b and initialises them as b then a; the call with
        // false then initialises c last.
        lua.DoString(@"view:AddDatas({{name = 'a'}, {name = 'b'}}, UIScrollView.delegateCreateNewItem(maker.create, maker), true)
            view:AddDatas({{name = 'c'}}, UIScrollView.delegateCreateNewItem(maker.create, maker), false)");
        Assert.Equal(new[] { "b", "a", "c" }, Inits());
        Assert.Equal(3, view.ItemList.Count);
    }

    [Fact]
    public void DragRefreshCallsUpAndDownHandlersOncePerInterval()
    {
        UIScrollView view = MakeList();
        lua.DoString(@"view:SetupDataList({{name = 'a'}, {name = 'b'}, {name = 'c'}}, UIScrollView.delegateCreateNewItem(maker.create, maker))
            ev = {} view.fresh_inter = 0
            view.upEvtHandler = function() ev[#ev + 1] = 'up' end
            view.dowmEvtHandler = function() ev[#ev + 1] = 'down' end
            view.endDragHandler = function() ev[#ev + 1] = 'end' end
            view.DragHandler = function() ev[#ev + 1] = 'drag' end");
        Func<string> events = () => { LuaTable t = lua.GetTable("ev"); List<string> l = new List<string>(); for (int i = 1; i <= t.Length; i++) l.Add((string)t[i]); return string.Join(",", l); };

        // isOnScroll is true only between the begin and the end of a drag. A pointer move of +2200
        // in y reports drag, then the down handler, then end.
        view.OnBeginDrag(Pointer(0, 0));
        Assert.True(view.isOnScroll);
        view.OnDrag(Pointer(0, 2200));
        view.OnEndDrag(Pointer(0, 2200));
        Assert.False(view.isOnScroll);
        Assert.Equal("drag,down,end", events());

        lua["pointer"] = Pointer(0, 2200);
        lua["release"] = Pointer(0, 2000);
        // With fresh_inter at 100, this drag right after the first fires no refresh handler, only
        // drag and end.
        lua.DoString("view.fresh_inter = 100 view:OnBeginDrag(pointer) view:OnDrag(release) view:OnEndDrag(release)");
        Assert.Equal("drag,down,end,drag,end", events());

        lua.DoString("view.fresh_inter = 0");
        // With the interval back at 0 and the content at the origin, a move of -300 fires the up
        // handler.
        view.content.anchoredPosition = Vector2.zero;
        view.OnBeginDrag(Pointer(0, 0));
        view.OnDrag(Pointer(0, -300));
        view.OnEndDrag(Pointer(0, -300));
        Assert.Equal("drag,down,end,drag,end,drag,up,end", events());
    }

    [Fact]
    public void ScrollItemViewCallsLuaAndChecksVisibility()
    {
        UIScrollView view = MakeList();
        ScrollItemView item = Node("Row", view.gameObject).AddComponent<ScrollItemView>();
        Button btn = Node("Go", item.gameObject).AddComponent<Button>();
        lua["row"] = item;
        lua.DoString(@"taps = 0 row:Setup(hooks, hooks.init, hooks.clear)
            row:RegisterBtnClickByLua('Go', {}, function() taps = taps + 1 end) row:RegisterClickEvent('Go', hooks, hooks.clear)
            r = {name = 'r1'}");
        // InitData passes the row to the init hook. ClearData and the click registered through
        // RegisterClickEvent both reach the clear hook, so clears is 2, while the
        // RegisterBtnClickByLua listener counts one tap.
        item.InitData(lua.GetTable("r"));
        item.ClearData();
        btn.OnPointerClick(Pointer(0, 0));
        Assert.Equal(new[] { "r1" }, Inits());
        Assert.Equal(2.0, lua["clears"]);
        Assert.Equal(1.0, lua["taps"]);
        Assert.Equal(360, item.GetWidth());
        Assert.Equal(720, item.GetHeight());
        item.View = view;
        item.cacheRcTf.anchoredPosition = new Vector2(0, 900);
        // With the row at y 900, checkVisible(200) hides it and checkVisible(-200) shows it again;
        // Hide then deactivates it.
        item.checkVisible(200);
        Assert.False(item.gameObject.activeSelf);
        item.checkVisible(-200);
        Assert.True(item.gameObject.activeSelf);
        item.Hide();
        Assert.False(item.gameObject.activeSelf);
    }

    [Fact]
    public void HitsAndDragsReachLua()
    {
        GameObject obj = Node("Hit", null);
        ComponentHit hit = obj.AddComponent<ComponentHit>();
        ObjectColliderHit collider = obj.AddComponent<ObjectColliderHit>();
        DragComponent drag = obj.AddComponent<DragComponent>();
        lua["hit"] = hit;
        lua["obj"] = obj;
        // record writes 'caller' or 'none' followed by the param's p. Without a caller, the
        // handler gets the param as its first argument (none:1); with one, it gets caller and then
        // the param (caller:1). The first OnClickEvent, before luaFunc is set, records nothing.
        lua.DoString(@"calls = {} caller = {}
            function record(a, b) calls[#calls + 1] = (a == caller and 'caller' or 'none') .. ':' .. tostring(b and b.p or a and a.p) end
            hit:OnClickEvent()
            hit.luaFunc = record hit.luaParam = {p = 1} hit:OnClickEvent()
            hit.luaCaller = caller hit:OnClickEvent()
            local t = {} LuaHelper.GetComponents(obj, typeof(ObjectColliderHit), t) collider = t[1]
            collider.luaFun = record collider.luaParam = {p = 2}
            readBack = hit.luaFunc == record and collider.luaFun == record");
        Assert.True((bool)lua["readBack"]);
        // ObjectColliderHit follows the same rule on OnPointerClick, giving none:2 and then
        // caller:2.
        collider.OnPointerClick(Pointer(0, 0));
        lua.DoString("collider.luaCaller = caller");
        collider.OnPointerClick(Pointer(0, 0));
        LuaTable calls = lua.GetTable("calls");
        Assert.Equal(new object[] { "none:1", "caller:1", "none:2", "caller:2" }, new[] { calls[1], calls[2], calls[3], calls[4] });

        // phase builds a handler that records the phase name with + when self is caller and -
        // otherwise.
        lua.DoString(@"phases = {} function phase(name) return function(self, data) phases[#phases + 1] = name .. (self == caller and '+' or '-') end end
            local t = {} LuaHelper.GetComponents(obj, typeof(DragComponent), t) drag = t[1]
            drag:OnInit(nil, phase('none'), nil, nil)");
        // This OnDrag, with a nil caller and no OnBeginDrag before it, records nothing, since
        // phases starts with begin+.
        drag.OnDrag(Pointer(0, 0));
        lua.DoString("drag:OnInit(caller, phase('drag'), phase('begin'), phase('end'))");
        drag.OnBeginDrag(Pointer(0, 0));
        drag.OnDrag(Pointer(1, 1));
        drag.OnEndDrag(Pointer(2, 2));
        LuaTable phases = lua.GetTable("phases");
        Assert.Equal(new object[] { "begin+", "drag+", "end+" }, new[] { phases[1], phases[2], phases[3] });
        obj.GetComponent<RectTransform>().localPosition = new Vector3(100, 50, 0);
        Vector2 local;
        // With the rect at local (100, 50) and no camera, the screen point (110, 40) maps to local
        // (10, -10).
        Assert.True(drag.ScreenPointToLocalPointInRectangle(obj.GetComponent<RectTransform>(), new Vector2(110, 40), null, out local));
        Assert.Equal(new Vector2(10, -10), local);
    }

    [Fact]
    public void TextureAtlasTakesAListAndFindsByName()
    {
        TextureAtlas atlas = new GameObject("Atlas").AddComponent<TextureAtlas>();
        lua["atlas"] = atlas;
        lua["t1"] = new Texture2D(1, 1) { name = "star" };
        lua["t2"] = new Texture2D(2, 2) { name = "moon" };
        lua["t3"] = new Texture2D(3, 3) { name = "star" };
        // GetTexture returns nil before textureArray is set. A Lua table assigned to textureArray
        // becomes a three-element array indexed from 0, so arr[1] is t2. Of the two textures named
        // 'star', the first one, t1, is returned, and an unknown name gives nil.
        lua.DoString(@"none = atlas:GetTexture('star')
            atlas.textureArray = {t1, t2, t3}
            arr = atlas.textureArray count = arr.Length second = arr[1]
            star = atlas:GetTexture('star') sun = atlas:GetTexture('sun')");
        Assert.Null(lua["none"]);
        Assert.Equal(3L, Convert.ToInt64(lua["count"]));
        Assert.Same(lua["t2"], lua["second"]);
        Assert.Same(lua["t1"], lua["star"]);
        Assert.Null(lua["sun"]);
    }
}
