/*
 * Holds two names, a camp and an index as a protobuf-contract command.
 */
using ProtoBuf;

[ProtoContract]
public class EpicItem : ICommand
{
    public string nameA;
    public string nameB;
    public int camp;
    public int index;
}
