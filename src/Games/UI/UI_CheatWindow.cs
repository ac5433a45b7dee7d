/*
 * Debug panel that builds itself from a prefab, then turns the text in two input fields into HTTP
 * requests to the game client. Commit reads an id (or an id range) and a count, then sends request
 * 68, 122 or 123. Use sends request 73 for an id, and Close hides the panel and sends request 17.
 * Ids are checked against the item and equip tables before request 68 is sent, while exp and money
 * use the reserved ids -1 and -2.
 */
namespace Games.UI
{
    using LitJson;
    using UnityEngine;
    using UnityEngine.UI;
    using Table;

    /// <summary>
    /// Debug panel: grants items, experience or money, or uses an item, through server requests.
    /// </summary>
    public class UI_CheatWindow : PUISingleTon<UI_CheatWindow>
    {
        /// <summary>
        /// Holds a single id, a "start|count" range, or -1 or -2, and is read again on every button
        /// press.
        /// </summary>
        UnityEngine.UI.InputField mIDInput;
        /// <summary>
        /// Amount sent as itemNum, exp or money, depending on the id.
        /// </summary>
        UnityEngine.UI.InputField mNumInput;

        UnityEngine.UI.Button mCommitBtn;
        UnityEngine.UI.Button mCloseBtn;
        Button mUseBtn;

        protected override void AwakeCallback()
        {
            base.SetUILayer(EUIlayer.Top);
            var Prefab = Resources.Load("TestUI/Jinshouzhi");

            mUIRoot = GameObject.Instantiate(Prefab) as GameObject;

            // Parenting must happen before FindObj, whose lookups start from this component's
            // gameObject and only reach the prefab's children once they are attached.
            mUIRoot.transform.SetParent(transform, false);
            FindObj();
        }

        protected override void OnOpenUI()
        {

        }
        void FindObj()
        {
            mIDInput = PGetChild(gameObject, "IDInput").GetComponent<InputField>();
            mNumInput = PGetChild(gameObject, "NumInput").GetComponent<InputField>();

            mCommitBtn = PGetChild(gameObject, "Commit").GetComponent<Button>();
            mCloseBtn = PGetChild(gameObject, "Close").GetComponent<Button>();
            mUseBtn = PGetChild(gameObject, "Use").GetComponent<Button>();

            mCommitBtn.onClick.AddListener(OnCommitBtnClk);
            mCloseBtn.onClick.AddListener(OnCloseBtnClk);
            mUseBtn.onClick.AddListener(OnUseBtnClk);

        }

        

        /// <summary>
        /// "start|count" grants count consecutive ids beginning at start. -1 grants exp, -2 grants
        /// money, and any other id must be a known item or equip.
        /// </summary>
        public void OnCommitBtnClk()
        {
            bool isItem = false;

            // A "|" switches to range mode, e.g. "1001|3" sends one request each for ids 1001,
            // 1002 and 1003.
            if (mIDInput.text.Contains("|"))
            {
                // A single JsonData is reused for every request in the loop; each id overwrites
                // its fields.
                JsonData data = new JsonData();
                // Only the second part is read as the count, so anything after a second "|" is
                // ignored.
                int toNum = PStringExtend.ToInt(mIDInput.text.Split('|')[1]);
                for (int i =0;i<toNum; i++)
                {
                    // int.Parse throws on a non-numeric start, unlike ToInt.
                    int tempID = int.Parse(mIDInput.text.Split('|')[0]) + i;

                    // Items are looked up before equips, but both branches send the same request
                    // 68 with the same fields.
                    if (ItemManager.Instance.GetItem(tempID) != null)
                    {

                        data["itemId"] = tempID;
                        data["itemNum"] = PStringExtend.ToInt(mNumInput.text);
                        PCompSingleTon<GameClient>.GetIns.SendHttpReq(68, data);
                    }
                    else if (EquipManager.Instance.GetItem(tempID) != null)
                    {
                        data["itemId"] = tempID;
                        data["itemNum"] = PStringExtend.ToInt(mNumInput.text);
                        PCompSingleTon<GameClient>.GetIns.SendHttpReq(68, data);
                    }
                    else
                    {

                        // Unknown ids in the range are skipped without stopping the loop.
                        Debug.Log("Input Error!  " + tempID);
                        continue;
                    }


                }
                // Returning here keeps range mode away from the exp and money branches, so -1 and
                // -2 inside a range are only looked up as items or equips.
                return;
            }
            int tempId = PStringExtend.ToInt(mIDInput.text);
            if (ItemManager.Instance.GetItem(tempId) != null)
            {
                isItem = true;
            }
            else if (EquipManager.Instance.GetItem(tempId) != null)
            {
                isItem = true;
            }
 
               
            
        
            // The exp and money ids are checked before isItem, so they take effect even if a table
            // lookup for -1 or -2 succeeds.
            if (tempId == -1)
            {
                JsonData data = new JsonData();
                data["exp"] = PStringExtend.ToInt(mNumInput.text);
                Debuger.Log(data.ToJson());
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(122, data);
            }
            else if (tempId == -2)
            {
                JsonData data = new JsonData();
                data["money"] = PStringExtend.ToInt(mNumInput.text);
                Debuger.Log(data.ToJson());
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(123, data);
            }
            else if (isItem)
            {
                JsonData data = new JsonData();
                // Parses the text again instead of reusing tempId, and both give the same number.
                data["itemId"] = PStringExtend.ToInt(mIDInput.text);
                data["itemNum"] = PStringExtend.ToInt(mNumInput.text);
                Debuger.Log(data.ToJson());
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(68, data);
            }
            else
            {
                // Only single-id mode shows this message, while range mode just logs the ids it
                // skips.
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("Input Error!");
            }
        }

        /// <summary>
        /// Sends only the id, with no table check and no count, so the number field is ignored.
        /// </summary>
        public void OnUseBtnClk()
        {
            JsonData data = new JsonData();
            data["itemId"] = PStringExtend.ToInt(mIDInput.text);
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(73, data);
        }

        /// <summary>
        /// Closing the panel also sends request 17 with an empty body.
        /// </summary>
        public void OnCloseBtnClk()
        {
            CloseUI();
            JsonData data = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, data);
        }
    }

}
