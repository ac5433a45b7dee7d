/*
 * Defines the command messages sent through PClient. RequestCmd carries an Id and a response
 * callback, and the ProtoContract subclasses add the fields that protobuf-net serializes.
 * Subclasses without members send an empty body.
 */
using UnityEngine;


public class RequestCmd  : ICommand
{
    /// <summary>
    /// Neither Id nor CallBack has a ProtoMember attribute, so neither is part of any serialized
    /// payload.
    /// </summary>
    public ushort Id { get; set; }
    public PClient.OnResponse CallBack { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public    class EnterGameCmd : RequestCmd
{
    public EnterGameCmd()
    {
    }
    public EnterGameCmd(string _user)
    {
        this.user   = _user;
    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public string user { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class PathInfo : ICommand
{
    public PathInfo()
    {
    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public int x { get; set; }
    [ProtoBuf.ProtoMemberAttribute(2)]
    public int y { get; set; }
}


[ProtoBuf.ProtoContractAttribute()]
public class MoveCmd : RequestCmd
{
    public MoveCmd(int x1,int y1,int x2,int y2)
    {
        // Always exactly two points: slot 0 holds the first coordinate pair and slot 1 the second.
        paths = new PathInfo[2];
        paths[0] = new PathInfo();
        paths[1] = new PathInfo();
        paths[0].x = x1;
        paths[0].y = y1;
        paths[1].x = x2;
        paths[1].y = y2;
    }

    public MoveCmd()
    {
        // Both slots start null, so AddPaht can fill them in order.
        paths = new PathInfo[2];
    }
    /// <summary>
    /// The constructor already allocates two null slots, so OverwriteList makes deserialized paths
    /// replace that array instead of being appended to it.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1, OverwriteList = true)]
    public PathInfo[] paths { get; set; }

    public void AddPaht(PathInfo path)
    {

        // The first call fills slot 0, and every later call overwrites slot 1. For example, three
        // calls leave the first and the third path.
        if (paths[0] == null)
        {
            paths[0] = path;
        }
        else
        {
            paths[1] = path;
        }
    }
}


[ProtoBuf.ProtoContractAttribute()]
public class LeaveBattleCmd : RequestCmd
{
    public LeaveBattleCmd()
    {
    }
}

[ProtoBuf.ProtoContractAttribute()]
public class AttackCmd : RequestCmd
{
    public AttackCmd()
    {
    }
    public AttackCmd(int targetId)
    {
        this.targetId = targetId;
    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public int targetId { get; set; }
}

[ProtoBuf.ProtoContractAttribute()]
public class InArModelCmd : RequestCmd
{
    public InArModelCmd()
    {

    }
}

[ProtoBuf.ProtoContractAttribute()]
public class RetirementARModelCmd : RequestCmd
{
    public RetirementARModelCmd()
    {

    }
}


[ProtoBuf.ProtoContractAttribute()]
public class PlayerChangeAreaCmd : RequestCmd
{
    public PlayerChangeAreaCmd()
    {
    }
    [ProtoBuf.ProtoMemberAttribute(1)]
    public int areaId { get; set; }
}


[ProtoBuf.ProtoContractAttribute()]
public class TickOutPlayerCmd : RequestCmd
{
    public TickOutPlayerCmd()
    {

    }
}
