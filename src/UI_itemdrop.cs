/*
 * Turns a bag button into a draggable building. Dragging over empty space shrinks the button onto
 * the canvas, spawns one tower prefab and moves it to the whole-unit ground point under the
 * pointer. Releasing converts the tower position into map coordinates and raises isBuild so
 * ALLBuilding can judge the spot. When ALLBuilding reports dropout or overlap, the update step
 * puts the button back in the bag, destroys the tower and resets the state to bag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_itemdrop : PUIBase, IPointerDownHandler, IPointerUpHandler, IDragHandler
{


    //当BuildingData变化就会调整UI的表现形式
    public BuildingData MyBuildingData;
    /// <summary>
    /// Set once in Start from the shared counter after it is incremented, so each item's index is
    /// at least 1 and never equals the grid's empty value 0.
    /// </summary>
    public int mUniqueIndex;

    //挂载脚本的物体
    private GameObject rootCanvas;

    //货架子物体
    private Transform mBag;

    //ScrollRect
    private ScrollRect mScrollRect;

    //场景新建物体
    private GameObject Tower;
    private GameObject mTower;

    //预制体路径
    private string towerPath = "TestUI/tower";

    //物品使用锁
    private bool isStartDraw;
    private bool isoutlaw;

    //Controll Instantiate
    //实例化物体
    public static int mBuildingCount = 0;

    /// <summary>
    /// Last snapped ground point. It keeps its previous value when the pointer ray misses the
    /// ground.
    /// </summary>
    private Vector3 mTargetPos;
    //Find Obj
    //关联Scene内的物体与组件

    void Start()
    {
        rootCanvas = GameObject.Find("Canvas");
        mBuildingCount++;
        mUniqueIndex = mBuildingCount;
        Resetitem();
        FindObj();
    }

    void Resetitem() {
        
        //状态初始化
        transform.localScale = Vector3.one;
        isStartDraw = false;
        isoutlaw = false;

        MyBuildingData = new BuildingData();
        MyBuildingData.isBuild = false;
        MyBuildingData.isInstantiate = false;
        MyBuildingData.LocState = BuildingLocState.bag;
    }

    void FindObj() {
        //初始化
        mBag = transform.parent;
        mScrollRect = mBag.parent.GetComponent<ScrollRect>();
        Tower = Resources.Load(towerPath, typeof(GameObject)) as GameObject;
    }

    //拖拽检测滑动条
    public void OnDrag(PointerEventData  eventData)
    {
        //aim for stopping drawing when using scroll function

        RaycastHit2D hit = Physics2D.Raycast(Input.mousePosition,
                                               Vector2.right);
        // The 2D ray starts at the pointer's screen position. With no collider hit, the drag
        // becomes a placement; otherwise only horizontal moves of more than 5 pixels per event are
        // passed on to the scroll view.
        if (hit.collider == null)
        {
            isStartDraw = true;
        }
        else {
            if(eventData.delta.x > 5 || eventData.delta.x < -5)
                mScrollRect.OnDrag(eventData);
        }
        //物体拾取与放置

        if (isStartDraw) {
            transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            transform.SetParent(rootCanvas.transform);
            GetComponent<RectTransform>().pivot.Set(0, 0);
            transform.position = Input.mousePosition;

            Vector3 ScreenPoint = Input.mousePosition;
            Ray ray = Camera.main.ScreenPointToRay(ScreenPoint);
            RaycastHit HitInfo;

            if (Physics.Raycast(ray, out HitInfo))
            {
                if (HitInfo.collider.gameObject.tag == "Ground")
                {
                    // x and z are cut to whole units, and y is lifted by half the tower's scale so
                    // the tower rests on the hit point: a hit at (3.7, 0, -2.4) gives (3, 0.5 ×
                    // scale.y, -2).
                    mTargetPos = new Vector3((int)HitInfo.point.x,
                                             (HitInfo.point.y + 0.5f * Tower.transform.localScale.y),
                                              (int)HitInfo.point.z);
                    if (mTower != null)
                    {
                        mTower.transform.position = mTargetPos;
                        
                    }
                }
            }
            // isInstantiate limits this to one tower per drag. The tower first appears at the
            // current mTargetPos.
            if (!MyBuildingData.isInstantiate)
            {
                mBuildingCount++;
                mTower = Instantiate(Tower, mTargetPos, Quaternion.identity) as GameObject;
                AllData.MyChooseItem = this;
                mTower.name = "Building" + name.ToString();
                MyBuildingData.name = mTower.name;
                MyBuildingData.isInstantiate = true;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isoutlaw = false;
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        

        if (mTower != null && MyBuildingData.isInstantiate)
        {
            transform.localScale = Vector3.zero;
            transform.SetParent(mTower.transform);
            MyBuildingData.isInstantiate = false;
            // World x and z are offset by half the map so the world origin lands on the middle
            // cell: a tower at x = -3 with Mapx 20 gives 7.
            MyBuildingData.MapCoordinate = new Vector2((int)mTower.transform.position.x + 0.5f * AllData.Mapx,
                                                        (int)mTower.transform.position.z + 0.5f * AllData.Mapy);
            

            MyBuildingData.isBuild = true;
        }

    }

    protected override void UpdateCallback()
    {
        // A failed placement undoes what OnDrag and OnPointerUp set. It finds the tower by the
        // same name OnDrag gave it.
        if (MyBuildingData.LocState == BuildingLocState.dropout
            || MyBuildingData.LocState == BuildingLocState.overlap)
        {

            isoutlaw = true;

        }
        if (isoutlaw)
        {

            transform.SetParent(mBag);
            Destroy(GameObject.Find("Building" + name.ToString()));
            
            isoutlaw = false;
            isStartDraw = false;
            MyBuildingData.isBuild = false;
            MyBuildingData.isInstantiate = false;
            MyBuildingData.LocState = BuildingLocState.bag;
            transform.localScale = Vector3.one;
        }
    }
}
