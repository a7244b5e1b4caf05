/*
 * A vertical ScrollRect that keeps one ScrollItemView per Lua data table, stacks the views
 * top-down inside content and sizes content to their total height. SetupDataList reuses cached
 * views for the new data, creates more through the supplied factory and destroys any extras. It
 * then calls UpdateGrid and checkItemVisible. AddDatas inserts or appends views and lays them out
 * again. Setup must run first, because it binds content and viewport and computes rcCutSize, which
 * the refresh test in OnEndDrag uses. On release, a drag longer than border_move may fire
 * dowmEvtHandler or upEvtHandler, at most once per fresh_inter seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LuaInterface;
using DG.Tweening;

public partial class UIScrollView : ScrollRect
{
	/// <summary>
	/// Factory that builds one item view. SetupDataList and AddDatas treat the result as a
	/// Component and cast it to ScrollItemView.
	/// </summary>
	public  delegate  ScrollItemView    delegateCreateNewItem();                //创建一个对象

    public UnityAction endDragHandler;                            //拖动完成时的回调方法
    public UnityAction startDragHandler;                            //拖动开始时的回调方法
    public UnityAction stopMoveHandler;                            //停止滚动时的回调
    public UnityAction DragHandler;                                //在执行OnDrag操作时的回调方法

    /// <summary>
    /// itemVisible treats both bounds as exclusive, so only a y strictly between -2620 and 1000
    /// counts as visible.
    /// </summary>
    public  float       TOP_HEIGHT = 1000.0f;
    public  float       BOTTOM_HEIGHT = -2620.0f;
    /// <summary>
    /// The minimum number of seconds between two refresh callbacks fired from OnEndDrag.
    /// </summary>
    public  int         fresh_inter = 3;

    /// <summary>
    /// Kept index-aligned with itemList, so item i shows m_Datas[i]. Both AddDatas overloads insert
    /// into the two lists at the same index.
    /// </summary>
    IList<LuaTable>     m_Datas;
    RectTransform       m_RcTf;

    /// <summary>
    /// Stored by SetupDataList and reused by the AddDatas overload that takes no factory.
    /// </summary>
    delegateCreateNewItem createItemHandler;                       //封装好用来创建新对象的方法。
    delegateCreateNewItem createItemHandlerOnlyOne;                       //封装好用来创建新对象的方法。

    //保存所有的item
    List<ScrollItemView> itemList = new List<ScrollItemView>();

    public List<ScrollItemView> ItemList {
        get { return itemList; }
    }

    //由于lua访问List<GameObject> 非常麻烦，这个函数可以把 List  ->  LuaTable
    public LuaTable ItemTable(LuaTable _table)
    {
        // A null table is returned as it is. Items are written at 1-based keys, and keys beyond
        // itemList.Count keep whatever they held.
        if (_table != null)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                _table[(i + 1)] = itemList[i];
            }
        }
        return _table;
    }

    public RectTransform    cacheRcTf
    {
        get
        {
            if(m_RcTf == null)
            {
                // Looked up once and cached for later calls.
                m_RcTf = base.transform as RectTransform;
            }
            return m_RcTf;
        }
    }

    public void Setup()
    {
        base.content = transform.Find("Viewport/Content") as RectTransform;
        base.viewport = transform.Find("Viewport") as RectTransform;
        this.decelerationRate = 0.25f;
        this.horizontal = false;
        this.vertical = true;

        UnityEngine.RectTransform rcTf = gameObject.GetComponent<UnityEngine.RectTransform>();
        // The view's height plus StartApp.SolutionHeight. OnEndDrag uses this value to decide when
        // the content has been pulled past its bottom.
        rcCutSize = rcTf.sizeDelta.y + StartApp.SolutionHeight;
    }

    //回调事件
    public void ValueChangedHandler(Vector2 offset)
    {
        checkItemVisible();
    }

    public bool itemVisible(float checkPosY)
    {
        if (checkPosY >= TOP_HEIGHT)
            return false;
        if (checkPosY <= BOTTOM_HEIGHT)
            return false;
        return true;
    }

    /// <summary>
    /// Sums every item's height, and returns 0 for an empty list.
    /// </summary>
    float GetTotalHeight()
    {
        float totalHeight = 0;
        int count = itemList.Count;
        for (int i = 0; i < count; ++i)
        {
            totalHeight += itemList[i].GetHeight();
        }
        return totalHeight;
    }

    public void MoveToTop()
    {
        content.anchoredPosition = Vector2.zero;
    }


    /// <summary>
    /// Places each item by its centre. The first centre is at (total - firstHeight) / 2, firstHeight
    /// being the height of the first item laid out (the first TopShow one, if any), and each
    /// later centre moves by half the previous height plus half its own. Heights 100, 200, 100 give
    /// a total of 400 and centres 150, 0, -150, filling -200 to +200 around the content's middle.
    /// </summary>
    public void UpdateGrid()
    {
        int listCount = itemList.Count;

        if (listCount <= 0) return;

        float totalHeight = GetTotalHeight();
        // Finds the first centre, which is half the total minus half of the first item laid out.
        float initX = (totalHeight - (itemList.Find(item => item.TopShow) ?? itemList[0]).GetHeight()) / 2.0f;

        int col = 0;

        //contentpivot为上的排序
        List<ScrollItemView> TopShowList = new List<ScrollItemView>() ;
        List<ScrollItemView> NormalItemList = new List<ScrollItemView>();
        // Splitting keeps each group's order, and TopShow items are always placed before normal
        // ones.
        for (int i = 0; i < listCount; ++i)
        {
            if (itemList[i].TopShow)
            {
                TopShowList.Add(itemList[i]);
            }
            else
            {
                NormalItemList.Add(itemList[i]);
            }
        }

        if (TopShowList.Count > 0)
        {
            for (int i = 0; i < TopShowList.Count; ++i)
            {
                col++;
                ScrollItemView t = TopShowList[i];
                RectTransform rcTf = t.cacheRcTf;
                Vector3 pos = rcTf.localPosition;
                if (col == 1)
                {
                }
                else
                { 
                   // TopShow items step downward from the first centre, like the normal items.
                   initX -= (TopShowList[i - 1].GetHeight() + TopShowList[i].GetHeight()) / 2.0f;
                }
                rcTf.name = "Index" + (i + 1);

                rcTf.anchoredPosition = new Vector3(0, initX);
                rcTf.sizeDelta = new Vector2(0, TopShowList[i].GetHeight());
            }
        }

        for (int i = 0; i < NormalItemList.Count; ++i)
        {
            col++;
            ScrollItemView t = NormalItemList[i];
            RectTransform rcTf = t.cacheRcTf;
            Vector3 pos = rcTf.localPosition;
            // col is 1 only when there are no TopShow items. In that case the first normal item
            // keeps the starting centre, so the i == 0 branch never indexes an empty TopShowList.
            if (col == 1)
            {
            }
            else if (i == 0)
            {
                // The first normal item after TopShow items steps down from the last TopShow item.
                initX -= (TopShowList[TopShowList.Count - 1].GetHeight() + NormalItemList[i].GetHeight()) / 2.0f;
            }
            else
            {
                initX -= (NormalItemList[i - 1].GetHeight() + NormalItemList[i].GetHeight()) / 2.0f;
            }

            // Names continue after the TopShow items. With two TopShow items, the first normal
            // item becomes Index3.
            rcTf.name = "Index" + col;
            rcTf.anchoredPosition = new Vector3(0, initX);
            rcTf.sizeDelta = new Vector2(0, NormalItemList[i].GetHeight());
        }

        // Only the height changes, and the existing width is kept.
        content.sizeDelta = new Vector2(content.sizeDelta.x, totalHeight);
    }

	//数据源 只考虑新增不要考虑删除
	public void SetupDataList(LuaTable dataLst, delegateCreateNewItem createHandler)
	{
        // Null input returns without touching the current data or views.
        if (dataLst == null || createHandler == null) return;

        List<LuaTable> nDatas = new List<LuaTable>();
        // Lua tables are 1-based, and an entry that is not a table is stored as null.
        for(int i = 1; i <= dataLst.Length; i++)
        {
            nDatas.Add(dataLst[i] as LuaTable);
        }


        //把新的list换过来，防止lua对list操作后，还没有刷新使用旧数据的问题。
        m_Datas = nDatas;
		createItemHandler = createHandler;
		
        int cacheListCnt = itemList.Count;
		int newDataListCnt = m_Datas.Count;
		for(int i = 0; i < newDataListCnt; i++)
		{
            ScrollItemView v = null;
            // The first cacheListCnt views are reused and only refilled with new data. Views are
            // created only for the surplus.
            if (i < cacheListCnt)
			{
				v = itemList[i];
            }
			else 
			{
				//nComponent 相当于一个逻辑中的 LuaBehaviour
                Component nComponent = createItemHandler();
				v = nComponent as ScrollItemView;

                RectTransform nRcTf = v.GetComponent<RectTransform>();
                // The new view is parented under content so the layout can position it.
                UtilTools.AddChild(content, nRcTf);
				
				//放到缓存列表中，以后就不用再创建了
                itemList.Add(v);
            }

            v.View = this;
            v.InitData(m_Datas[i]);
		}

		//新数据列表小于缓存列表，需要摧毁多余的，缓存多余部分预览部分的缓存
		for(int i = cacheListCnt - 1; i >= newDataListCnt; i--)
		{
            ScrollItemView item = itemList[i];
            itemList.RemoveAt(i);
			Destroy(item.gameObject);
		}
				
		UpdateGrid();
        checkItemVisible();
	}

	public void AddDatas(IList<LuaTable> dataLst, bool bBegin = true, int fromIndex = 0)
	{
        // An empty list returns at once. fromIndex must be between 0 and itemList.Count, or
        // List.Insert throws.
        if (dataLst.Count <= 0) return;

        int count = dataLst.Count - 1;
        // With bBegin true, the items are inserted last to first at the same index, so their order
        // is kept. Inserting A, B, C at 0 goes C, then B C, then A B C. With bBegin false, count -
        // i runs from 0 upward, so the items are appended in order.
        for (int i = count; i >= 0; i--)
		{
			LuaTable newItemData = null;
			if(bBegin)
			{

                newItemData = dataLst[i];
                m_Datas.Insert(fromIndex, newItemData);
			}
			else
			{
                newItemData = dataLst[count - i];
                m_Datas.Add(newItemData);
            }
				
			Component nComponent = createItemHandler();
            ScrollItemView v = nComponent as ScrollItemView;			
			RectTransform nRcTf = v.GetComponent<RectTransform>();

			UtilTools.AddChild(content, nRcTf); 
			if(bBegin)
                itemList.Insert(fromIndex, v);
			else
                itemList.Add(v);

            v.View = this;
            v.InitData(newItemData);
        }
		
		UpdateGrid();
	}

	//设置扩展行为
    public void AddDatas(IList<LuaTable> dataLst, delegateCreateNewItem createHandler, bool bBegin = true)
	{
        // Works like the overload above, but it always inserts at index 0, creates m_Datas if it
        // does not exist yet, and uses createHandler without storing it.
        if (dataLst.Count <= 0) return;

        int count = dataLst.Count - 1;
        for (int i = count; i >= 0; i--)
		{
            LuaTable newItemData = null;
            if (m_Datas == null)
			{
				m_Datas = new List<LuaTable>();
			}
			{
				if(bBegin)
				{
                    m_Datas.Insert(0, dataLst[i]);
                    newItemData = dataLst[i];
                }
				else
				{
                    m_Datas.Add(dataLst[count - i]);
                    newItemData = dataLst[count - i];
                }
			}
				
			Component nComponent = createHandler();
            ScrollItemView v = nComponent as ScrollItemView;
            RectTransform nRcTf = v.GetComponent<RectTransform>();

			UtilTools.AddChild(content, nRcTf);
			if(bBegin)
                itemList.Insert(0, v);
			else
                itemList.Add(v);

            v.View = this;
            v.InitData(newItemData);
        }
		
		UpdateGrid();
	}

    /// <summary>
    /// A distance of 100 units, used both as the minimum drag length and as the overscroll the
    /// content must pass.
    /// </summary>
    private static int border_move = 100;
    private UnityEngine.Vector2 vBeginPtPos = UnityEngine.Vector2.zero;

	//界面需要显示unity原本活动，不刷新，否则会出现卡顿
    public void ShowChilds()
    {
        int cnt = itemList.Count;
        for (int i = 0; i < cnt; i++)
        {
            // Show is called only on items that are active.
            if (itemList[i].gameObject.activeSelf)
            {
                itemList[i].Show ();
            }
        }
    }

    /// <summary>
    /// Clears each item's data but keeps its GameObject and the list.
    /// </summary>
    public void ClearAllChildData()
    {
        int len = itemList.Count;
        for (int i = 0; i < len; ++i)
        {
            itemList[i].ClearData();
        }
    }

    //清掉显示对象
    public void Clear()
    {
        int len = itemList.Count;
        for (int i = 0; i < len; ++i)
        {
            itemList[i].ClearData();
            GameObject go = itemList[i].gameObject;
            GameObject.Destroy(go);
        }
        // The data list is emptied rather than set to null, so AddDatas can still insert
        // afterwards.
        itemList.Clear();
        if (m_Datas != null)
        {
            m_Datas.Clear();
        }
		
        content.sizeDelta = Vector2.zero;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        vBeginPtPos = eventData.position;
        isOnScroll = true;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        //处理容器上下切换
        if (DragHandler != null)
        {
            DragHandler();
        }
    }

    public override void OnEndDrag(PointerEventData eventData) 
    {
        base.OnEndDrag(eventData);

        isOnScroll = false;


        // Unity screen y grows upward, so a positive y here means the pointer moved up.
        UnityEngine.Vector2 vMoveLength = eventData.position - vBeginPtPos;
        UnityEngine.Vector3 pos = content.localPosition;

        //允许下拉或者上翻
        if (vMoveLength.y > border_move)		        //vMoveLength.y > border_move    下拉
        {
            // The refresh fires only when content has moved more than 100 past the point where its
            // bottom meets rcCutSize. With a total of 3000 and rcCutSize 1000, y must exceed 2100.
            if (pos.y > border_move + (GetTotalHeight() - rcCutSize))
            {
                //加到底
                float now = UnityEngine.Time.realtimeSinceStartup;

                // lastFreshTime starts at 0, so the first refresh needs more than fresh_inter
                // seconds since startup. The timestamp updates even when no handler is set.
                if (now - lastFreshTime > fresh_inter)
                {
                    if (dowmEvtHandler != null)
                    {
                        dowmEvtHandler();
                    }
                    lastFreshTime = now;
                }
            }
        }
        else if (vMoveLength.y < -border_move)          //vMoveLength.y < -border_move  上翻
        {
            // The content has been pulled more than 100 below its top.
            if (pos.y < -border_move)
            {
                //加 上部
                float now = UnityEngine.Time.realtimeSinceStartup;
                if (now - lastFreshTime > fresh_inter)
                {
                    if (upEvtHandler != null)
                    {
                        upEvtHandler();
                    }
                    lastFreshTime = now;
                }
            }
        }

        // endDragHandler runs after any refresh callback, on every drag end.
        if (endDragHandler != null)
        {
            endDragHandler();
        }
    }

    //拖拽回调事件
    public UnityEngine.Events.UnityAction upEvtHandler;
    public UnityEngine.Events.UnityAction dowmEvtHandler;

    private float rcCutSize = 0.0f;
    private float lastFreshTime  = 0.0f;

    public bool isOnScroll = false; //标记是否处于滚动状态中
}
