/*
 * Checks that shipped table rows load through the item and terminal managers after engine and
 * config setup. It also checks that MainAttrib's SmartInt-typed fields serialise as plain numbers
 * through protobuf-net and LitJson and read back equal.
 */
using System.IO;

using LitJson;
using ProtoBuf;
using Table;
using Xunit;

public class TableTests
{
    [Fact]
    public void ItemManagerReadsAShippedRowById()
    {
        // Each test repeats both inits itself rather than relying on another test having run them
        // first.
        Engine.Init();
        PSysConfig.GetIns.Init();

        Item core = ItemManager.Instance.GetItem(7131);

        Assert.Equal(ETableItemKind.Build, core.Kind);
        Assert.Equal(13, core.KindValue);
        // An id with no row gives null rather than throwing.
        Assert.Null(ItemManager.Instance.GetItem(123456));
    }

    [Fact]
    public void TerminalManagerFindsARowByIdAndLevel()
    {
        Engine.Init();
        PSysConfig.GetIns.Init();

        Terminal terminal = TerminalManager.Instance.GetItem(1, 3);

        Assert.Equal(1, terminal.ID);
        Assert.Equal(3, terminal.Level);
        Assert.Equal(10, TerminalManager.Instance.GetAllItem().Length);
    }

    [Fact]
    public void SmartIntFieldRoundTripsThroughProtobufAsAnInt()
    {
        MainAttrib attrib = new MainAttrib { name = "hunter", level = 7, money = 123456, currentExperience = 5,
            experience = 100, camp = 2, campStatus = 1 };

        MemoryStream stream = new MemoryStream();
        Serializer.Serialize(stream, attrib);
        // Rewinds so Deserialize starts at the beginning; ToArray below still returns the whole
        // buffer whatever the Position.
        stream.Position = 0;
        MainAttrib copy = Serializer.Deserialize<MainAttrib>(stream);

        // The SmartInt fields 2-5, 7 and 8 are written as int varints.
        Assert.Equal(new byte[] { 0x0A, 6, (byte)'h', (byte)'u', (byte)'n', (byte)'t', (byte)'e', (byte)'r',
            0x10, 7, 0x18, 0xC0, 0xC4, 0x07, 0x20, 5, 0x28, 100, 0x38, 2, 0x40, 1 }, stream.ToArray());
        Assert.Equal(7, copy.level.ToInt());
        Assert.Equal(123456, (int)copy.money);
        // camp was assigned from the int 2 and is compared here as ECampType, so the test relies
        // on conversions in both directions.
        Assert.True(copy.camp == ECampType.CampBlue);
    }

    [Fact]
    public void SmartIntFieldRoundTripsThroughLitJsonAsANumber()
    {
        MainAttrib attrib = new MainAttrib { name = "hunter", level = 7, money = 123456, camp = 1 };

        string json = JsonMapper.ToJson(attrib);
        MainAttrib copy = JsonMapper.ToObject<MainAttrib>(json);

        // The JSON carries money as a bare number, not as a nested object or a string.
        Assert.Contains("\"money\":123456", json);
        Assert.Equal(123456, copy.money.ToInt());
        Assert.Equal(ECampType.CampGreen, (ECampType)copy.camp);
    }
}
