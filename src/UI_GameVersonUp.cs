/*
 * Shows the major version update screen on the bottom UI layer and, when its button is pressed,
 * calls BundleVersionUpdate on the resource update manager.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_GameVersonUp : PUISingleTon<UI_GameVersonUp>
{
    Button mUpVersionBtn;


    protected override void AwakeCallback()
    {
        base.SetUILayer(EUIlayer.BottomMost);
        base.SetDestroyImmediate(true);
        Object UIPrefab = Resources.Load("TestUI/title_da_gengxin");
        mUIRoot = Object.Instantiate(UIPrefab) as GameObject;
        mUIRoot.transform.SetParent(transform, false);

        mUpVersionBtn = PGetChild(mUIRoot, "denglu").GetComponent<Button>();
        mUpVersionBtn.onClick.AddListener(UpVersion);

    }


    void UpVersion()
    {
        PCompSingleTon<PResUpdateMgr>.GetIns.BundleVersionUpdate();

      
    }
}
