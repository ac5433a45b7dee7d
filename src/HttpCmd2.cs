/*
 * Defines the message shapes the server sends to the client and one handler that decodes a pushed
 * player entry. A push arrives wrapped in Response; GameClient registers PushHandler.OnPlayerEntry
 * under id 100, and that method calls Response.Parse, which picks JSON or protobuf decoding from
 * msgType and fills the requested type. Each class below has a public parameterless constructor
 * and numbered ProtoMember properties, so either decoder can create an empty instance and then
 * fill it. Several classes share the same field numbers and types, so their bytes decode
 * interchangeably and only the handler that receives them tells them apart.
 */
using ProtoBuf;
using System.IO;

/// <summary>
/// Handles messages the server pushes without a request. It is registered by message id in
/// GameClient.AwakeCallback.
/// </summary>
public class PushHandler : PCompSingleTon<PushHandler>
{

    /// <summary>
    /// PushHandler has no fields, so each push method works only from the Response it is given.
    /// </summary>
    public PushHandler()
    {
    }   
    /// <summary>
    /// This logs the decoded player as JSON and changes no game state.
    /// </summary>
    public void OnPlayerEntry(string err, Response response)
    {
        // The same call handles both wire formats. With msgType 0, dataStr such as
        // {"entityId":7,"level":3} fills those two properties by name; with any other msgType,
        // dataBuffer is read by field number, so field 1 becomes entityId and field 5 becomes
        // level.
        LocalPlayerInfo info = response.Parse<LocalPlayerInfo>();
        // Serializing the decoded object back to JSON makes the log line look the same whichever
        // wire format the push used.
        string infoStr = LitJson.JsonMapper.ToJson(info);
        Debuger.Log("OnPlayerEntry -> " + infoStr);
    }
    
}


/// <summary>
/// Wraps every reply. msgType selects which payload field holds the data: dataStr or dataBuffer.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class Response : ICommand
{
    /// <summary>
    /// Both protobuf-net and LitJson create the object through this constructor before setting any
    /// property, so removing it breaks both decode paths.
    /// </summary>
    public Response()
    {
    }
    /// <summary>
    /// A field the sender leaves out keeps its default, so error, dataStr and dataBuffer are null
    /// when absent.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1)]
    public string error { get; set; }
    [ProtoBuf.ProtoMemberAttribute(2)]
    public string dataStr { get; set; }
    /// <summary>
    /// Only read when msgType is nonzero; a JSON reply leaves it unused.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(3)]
    public byte[] dataBuffer { get; set; }
    [ProtoBuf.ProtoMemberAttribute(4)]
    public int id { get; set; }
    /// <summary>
    /// An int that is absent on the wire stays 0, so a Response that never sets msgType is treated
    /// as JSON and decoded from dataStr.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(5)]
    public int msgType { get; set; }

    /// <summary>
    /// msgType 0 means the payload is JSON in dataStr. Any other value means protobuf bytes in
    /// dataBuffer, decoded as T.
    /// </summary>
    public T Parse<T>()
    {
        // Example: msgType 0 takes the JSON branch, while 1, 2 or -1 all take the protobuf branch,
        // because only 0 is tested.
        if (msgType == 0)
        {
            // LitJson matches JSON keys to member names, not to ProtoMember numbers, so the JSON
            // sender must use names like entityId and currentExperience as written here.
            return LitJson.JsonMapper.ToObject<T>(dataStr);
        }
        else
        {
            // If dataBuffer is null, the MemoryStream constructor throws ArgumentNullException, so
            // a non-JSON reply must carry bytes.
            var dataAsMemory = new MemoryStream(dataBuffer);
            // Deserialize reads the buffer to its end. Fields missing from the bytes keep their
            // defaults: a buffer that holds only field 2 yields a name with entityId, x, y, level
            // and currentExperience all 0.
            T data = ProtoBuf.Serializer.Deserialize<T>(dataAsMemory);
            return data;
        }
    }
}

/// <summary>
/// The type OnPlayerEntry decodes. Its position is the integer pair x and y, unlike the float
/// latitude and longitude used by the move, area and fortress messages below.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class LocalPlayerInfo : ICommand
{
    public LocalPlayerInfo()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int entityId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string name { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int x { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public int y { get; set; }

    [ProtoBuf.ProtoMemberAttribute(5)]
    public int level { get; set; }

    /// <summary>
    /// Field numbers 1 to 6 run in declaration order, so a new field needs number 7 or higher to
    /// leave older senders readable.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(6)]
    public int currentExperience { get; set; }
}

/// <summary>
/// PublicChatInfo and PrivateChatInfo number their fields differently: playerId is 2 here and 1
/// there, and message is 5 here and 6 there. Bytes of one type cannot be decoded as the other.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class PublicChatInfo : ICommand
{
    public PublicChatInfo()
    {
    }

    /// <summary>
    /// channel is only present in the public message; PrivateChatInfo has no channel field.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1)]
    public int channel { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public string playerName { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public int camp { get; set; }

    [ProtoBuf.ProtoMemberAttribute(5)]
    public string message { get; set; }

    [ProtoBuf.ProtoMemberAttribute(6)]
    public int timeStamp { get; set; }

}

/// <summary>
/// One private message names both ends: playerId and playerName for one side and receivePlayerId
/// for the other.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class PrivateChatInfo : ICommand
{
    public PrivateChatInfo()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string playerName { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int receivePlayerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public int camp { get; set; }

    /// <summary>
    /// The private message calls its time msgTime at field 5, while the public one uses timeStamp
    /// at field 6.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(5)]
    public int msgTime { get; set; }

    [ProtoBuf.ProtoMemberAttribute(6)]
    public string message { get; set; }

}


/// <summary>
/// PlayerMovePushMsg and PlayerInAreaMsg have the same six field numbers and types, so identical
/// bytes decode as either; the receiving handler decides which one it is.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class PlayerMovePushMsg : ICommand
{
    public PlayerMovePushMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string playerHeadImage { get; set; }

    /// <summary>
    /// Position is sent as float latitude and longitude. That gives about seven significant digits,
    /// so the far decimal places are lost.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(3)]
    public float latitude { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public float longitude { get; set; }

    [ProtoBuf.ProtoMemberAttribute(5)]
    public int camp { get; set; }

    /// <summary>
    /// headImageVersion comes with playerHeadImage, so a receiver can tell a changed image under
    /// the same value.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(6)]
    public int headImageVersion { get; set; }
    
}

[ProtoBuf.ProtoContractAttribute()]
public class PlayerInAreaMsg : ICommand
{
    public PlayerInAreaMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string playerHeadImage { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public float latitude { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public float longitude { get; set; }

    [ProtoBuf.ProtoMemberAttribute(5)]
    public int camp { get; set; }

    [ProtoBuf.ProtoMemberAttribute(6)]
    public int headImageVersion { get; set; }

}

/// <summary>
/// Carries only the player id, with no position or image.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class PlayerRemoveAreaMsg : ICommand
{
    public PlayerRemoveAreaMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerId { get; set; }
}


/// <summary>
/// SendBattleReportMsg, AddFortressCoreChangeLevelgGuildMsg and NpcFortressEnergyLess10Msg share
/// one layout: a string at field 1 and a long at field 2.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class SendBattleReportMsg : ICommand
{
    public SendBattleReportMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public string msg { get; set; }  
   
    /// <summary>
    /// uid is a long, unlike the int player ids, so it needs the wider range.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(2)]
    public long uid { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class FortressLinkLineLessMsg : ICommand
{
    public FortressLinkLineLessMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int fortressId { get; set; }
}

/// <summary>
/// TranOpenMsg, TranCloseMsg, TranConfirmMsg and TranSuccessMsg each hold only playerAId at 1 and
/// playerBId at 2, so their encoded bytes are alike and only the handler they reach tells them
/// apart.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class TranOpenMsg : ICommand
{
    public TranOpenMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerAId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int playerBId { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class TranCloseMsg : ICommand
{
    public TranCloseMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerAId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int playerBId { get; set; }
}

/// <summary>
/// A trade request names one player only, with name and level, instead of the A and B pair used by
/// the other Tran messages.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class TranRequestMsg : ICommand
{
    public TranRequestMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string playerName { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int Level { get; set; }
}

/// <summary>
/// One element of TranLockMsg.items; each entry is a nested message with its own field numbers 1
/// and 2.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class TranLockItemInfo : ICommand
{
    public TranLockItemInfo()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int id { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int num { get; set; }
}

/// <summary>
/// One element of TranLockMsg.fortressKeys. Its numbering starts again at 1 because it is a nested
/// message.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class TranLockFortressKeyInfo : ICommand
{
    public TranLockFortressKeyInfo()
    {
    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public int fortressId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string fortressName { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int num { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class TranLockMsg : ICommand
{
    public TranLockMsg()
    {
    }
    /// <summary>
    /// playerAId and playerBId name the two sides of one trade. The Tran* messages below repeat the
    /// pair for the same exchange.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerAId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int playerBId { get; set; }

    /// <summary>
    /// A single int amount sits beside the item and key lists in the same lock message.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(3)]
    public int money { get; set; }

    /// <summary>
    /// items and fortressKeys are repeated fields. If none are sent, protobuf-net may leave them
    /// null rather than empty.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(4)]
    public TranLockItemInfo[] items { get; set; }

    [ProtoBuf.ProtoMemberAttribute(5)]
    public TranLockFortressKeyInfo[] fortressKeys { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class TranConfirmMsg : ICommand
{
    public TranConfirmMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerAId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int playerBId { get; set; }
}

/// <summary>
/// Carries both type and id for the new fortress, along with its position, image, camp and the
/// creating player.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class PlayerCreateFortressMsg : ICommand
{
    public PlayerCreateFortressMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int type { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int id { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public float latitude { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public float longitude { get; set; }

    [ProtoBuf.ProtoMemberAttribute(5)]
    public string fortressImage { get; set; }

    [ProtoBuf.ProtoMemberAttribute(6)]
    public int camp { get; set; }

    [ProtoBuf.ProtoMemberAttribute(7)]
    public int playerId { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class PlayerLinkLineMsg : ICommand
{
    public PlayerLinkLineMsg()
    {
    }

    /// <summary>
    /// sFortress and eFortress are the two ends of the link. areas lists the triangles it closes,
    /// each made of three fortresses.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1)]
    public FortressInfo sFortress { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public FortressInfo eFortress { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public AreaInfo[] areas { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(5)]
    public int camp { get; set; }
}

/// <summary>
/// Each corner is a nested FortressInfo. A corner missing from the bytes stays null, so code that
/// reads one, two or three must allow for that.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class AreaInfo : ICommand
{
    public AreaInfo()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public FortressInfo one { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public FortressInfo two { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public FortressInfo three { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public int camp { get; set; }
}

/// <summary>
/// Shared by PlayerLinkLineMsg and AreaInfo, so changing its numbering changes the decoding of
/// both.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class FortressInfo : ICommand
{
    public FortressInfo()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int fortressId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public float latitude { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public float longitude { get; set; }
}

/// <summary>
/// FortressCampChangeMsg and OccupationFortressMsg share the same three int fields at the same
/// numbers.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class FortressCampChangeMsg : ICommand
{
    public FortressCampChangeMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int fortressId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int camp { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int playerId { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class OccupationFortressMsg : ICommand
{
    public OccupationFortressMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int fortressId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int camp { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int playerId { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class PlayerUpdateCampMsg : ICommand
{
    public PlayerUpdateCampMsg()
    {
    }

    /// <summary>
    /// One message can move several fortresses to the new camp at once.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1)]
    public int[] fortressIds { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int camp { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int playerId { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class TranSuccessMsg : ICommand
{
    public TranSuccessMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerAId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public int playerBId { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class RefuseTranMsg : ICommand
{
    public RefuseTranMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public string playerName { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class PlayerChannelNameMsg : ICommand
{
    public PlayerChannelNameMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string playerName { get; set; }

}

/// <summary>
/// Sends the same image and version pair as the move and area messages, without a position.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class PlayerUpdateHeadImageMsg : ICommand
{
    public PlayerUpdateHeadImageMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string playerHeadImage { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int headImageVersion { get; set; }
}

/// <summary>
/// Holds only the applying player's id and name.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class ApplyPlayerFriendMsg : ICommand
{
    public ApplyPlayerFriendMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public int playerId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string playerName { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class KickOffPlayerMsg : ICommand
{
    public KickOffPlayerMsg()
    {
    }

    /// <summary>
    /// time arrives as a string, not a number, so callers parse or show it as text.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1)]
    public string time { get; set; }
}

/// <summary>
/// Names both a source and a target fortress id together with a title, content text and a camp.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class PlayerActionMsg : ICommand
{
    public PlayerActionMsg()
    {
    }

    [ProtoBuf.ProtoMemberAttribute(1)]
    public string msgTitle { get; set; }

    [ProtoBuf.ProtoMemberAttribute(2)]
    public string msgContent { get; set; }

    [ProtoBuf.ProtoMemberAttribute(3)]
    public int toPlayerCamp { get; set; }

    [ProtoBuf.ProtoMemberAttribute(4)]
    public int fromFortressId { get; set; }

    [ProtoBuf.ProtoMemberAttribute(5)]
    public int toFortressId { get; set; }
}


/// <summary>
/// Carries the fortress, its new level and a player id, all as int.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class AddFortressCoreChangeLevelMsg : ICommand
{
    public AddFortressCoreChangeLevelMsg()
    {
    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public int fortressId { get; set; }
    [ProtoBuf.ProtoMemberAttribute(2)]
    public int fortressLevel { get; set; }
    [ProtoBuf.ProtoMemberAttribute(3)]
    public int playerId { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class AddFortressCoreChangeLevelgGuildMsg:ICommand
{
    public AddFortressCoreChangeLevelgGuildMsg()
    {

    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public string msg { get; set; }
    [ProtoBuf.ProtoMemberAttribute(2)]
    public long uid { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class NpcFortressEnergyLess10Msg : ICommand
{
    public NpcFortressEnergyLess10Msg()
    {

    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public string msg { get; set; }
    [ProtoBuf.ProtoMemberAttribute(2)]
    public long uid { get; set; }
}

/// <summary>
/// Unlike the other msg and uid messages, this one puts playerId at field 2, which moves uid to
/// field 3, so it cannot be decoded with their layout.
/// </summary>
[ProtoBuf.ProtoContractAttribute()]
public class ApplyFortressGuidMsg:ICommand
{
    public ApplyFortressGuidMsg()
    {

    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public string msg { get; set; }
    [ProtoBuf.ProtoMemberAttribute(2)]
    public int playerId { get; set; }
    [ProtoBuf.ProtoMemberAttribute(3)]
    public long uid { get; set; }

    /// <summary>
    /// timeStamp is an int, while uid here is a long.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(4)]
    public int timeStamp { get; set; }  
}
