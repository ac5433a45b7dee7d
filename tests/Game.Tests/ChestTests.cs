using System.Linq;

using GameServer;
using Table;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChestTests
{
    [Fact]
    public void Explore()
    {
        Play.EnterGame();
        string log = "cam " + CameraCtrl.GetIns.mDefaultViewRadius + " max " + CameraCtrl.GetIns.mMaxViewRadius + " vr " + DATA_PlayerInfo.GetIns.mTBattleInfo.ViewRadius + " fwd " + MainRole.GetIns.transform.forward + "\n";
        for (int k = 0; k < 12; k++)
        {
            Play.Frames(10);
            log += Time.time + ": " + string.Join(" ", MapCopyCtrl.GetIns.mMapNPCList.Where(m => m != null).Select(m => (m.transform.position - MainRole.GetIns.transform.position).ToString() + (m.mIsDeath ? "D" : "") + (m.mAI != null && m.mAI.mTarget != null ? "T" : ""))) + " chests " + MapCopyCtrl.GetIns.mMapChestList.Count + " money " + DATA_PlayerInfo.GetIns.Attrib.money + "\n";
        }
        Assert.Fail(log);
    }
}
