using ProtoBuf;

/// <summary>
/// Rows of the *BaseManager tables and of CloseupManager ("CloseUpClip"). No code reads these
/// tables; each row carries only the ID its key needs.
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
public class UnitBase : ITableItem
{
    public int ID;
    public int Key() { return ID; }
}

[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
public class SkillBase : ITableItem
{
    public int ID;
    public int Key() { return ID; }
}

[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
public class BuffBase : ITableItem
{
    public int ID;
    public int Key() { return ID; }
}

[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
public class ItemBase : ITableItem
{
    public int ID;
    public int Key() { return ID; }
}

[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
public class PropsBase : ITableItem
{
    public int ID;
    public int Key() { return ID; }
}

[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
public class RuneBase : ITableItem
{
    public int ID;
    public int Key() { return ID; }
}

[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
public class CloseupBase : ITableItem
{
    public int ID;
    public int Key() { return ID; }
}
