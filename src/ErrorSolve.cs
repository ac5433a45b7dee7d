/*
 * Handles server error replies: reads the integer status and, for message id 1 with status 10,
 * opens the login window.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 错误解决类
/// </summary>
public class ErrorSolve : PCompSingleTon<ErrorSolve>
{
    /// <summary>
    /// 消息收到处理
    /// </summary>
    /// <param name="cmid"></param>
    /// <param name="jsonData"></param>
    public void OnMsgErrSolve(int cmid, JsonData jsonData)
    {
        var status = jsonData["status"].ToInt();
        // 登录超时
        if (cmid == 1)
        {
            // Any other cmid or status value is ignored.
            if (status == 10)
            {
                OpenLoginWindow();
                return;
            }
        }
    }

    private void OpenLoginWindow()
    {
        PUISingleTon<UI_LoginWindow>.GetIns.OpenUI();
    }
}
