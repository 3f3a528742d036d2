/*
 * Checks that every command value type in the GServer assembly survives encoding and decoding, in
 * the binary form and, for the ComShared and ComSocket commands, in the WebSocket form; it also
 * checks the JSON text forms and the lookups in ComCommandList. The test cases come from Samples,
 * which lists types by reflection, fills each one with distinct values and compares the decoded
 * copy field by field. RoundTrip drives both theories: it builds a filled command, stamps a fresh
 * CommandToID, encodes it with the given builder, decodes it through the type's static
 * Decode(byte[]) and compares the two.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GCL;
using GServer;
using Xunit;

// L1: commands on the wire and in text.
public class CommandTests
{
    /// <summary>
    /// Each row is a one-element array holding the type's simple name, which Samples.Named turns
    /// back into a Type.
    /// </summary>
    public static IEnumerable<object[]> Commands = Samples.Types(t => t.IsValueType && typeof(IGCommand).IsAssignableFrom(t));
    /// <summary>
    /// Keeps only the rows whose type name starts with ComShared or ComSocket, so only those
    /// commands are tried in the WebSocket form.
    /// </summary>
    public static IEnumerable<object[]> WebSocketCommands = Commands.Where(c => ((string)c[0]).StartsWith("ComShared") || ((string)c[0]).StartsWith("ComSocket"));

    /// <summary>
    /// prepare runs after the sample fill and before encoding, so it can change fields that the
    /// chosen form does not carry; the comparison then sees the change on both sides. Returns the
    /// decoded command.
    /// </summary>
    static object RoundTrip(string name, Func<IGCommand, byte[]> build, Action<IGCommand> prepare = null)
    {
        Type t = Samples.Named(name);
        IGCommand com = (IGCommand)Samples.Value(t);
        // CommandToID is an interface property, not a public field, so Samples.Same never sees it;
        // it is set here and asserted on its own at the end.
        com.CommandToID = UIN.NewUin;
        if (prepare != null) prepare(com);
        byte[] data = build(com);
        // Each command type has its own static Decode(byte[]), so it is found and invoked by
        // reflection on the concrete type.
        IGCommand back = (IGCommand)t.GetMethod("Decode", new[] { typeof(byte[]) }).Invoke(null, new object[] { data });
        Samples.Same(com, back, name);
        Assert.Equal(com.CommandToID, back.CommandToID);
        return back;
    }

    [Theory]
    [MemberData(nameof(Commands))]
    public void BinaryFormRoundTrips(string name)
    {
        RoundTrip(name, c => c.Build());
    }

    [Theory]
    [MemberData(nameof(WebSocketCommands))]
    public void WebSocketFormRoundTrips(string name)
    {
        // ProjectName travels only in the binary form; file data may be any bytes.
        RoundTrip(name, c =>
        {
            byte[] data = c.Build(GProtocolType.WebSocket);
            // The WebSocket form must end with the first character of
            // GWebSocketProtocol.COM_CHAR_END, which is checked against the last byte.
            Assert.Equal((byte)GWebSocketProtocol.COM_CHAR_END[0], data[data.Length - 1]);
            return data;
        }, c =>
        {
            // GetField returns null on types without the field, and ?. then skips the set.
            // FileData gets a zero byte plus 0x80 and 0xFF, which are not valid UTF-8 on their
            // own.
            c.GetType().GetField("ProjectName")?.SetValue(c, null);
            c.GetType().GetField("FileData")?.SetValue(c, new byte[] { 0, 0x80, 0xFF });
        });
    }

    [Fact]
    public void TruncatedDataNamesTheField()
    {
        byte[] data = new ComLogin { login = "a", pwd = "b", accID = UIN.NewUin }.Build();
        // Dropping the last byte cuts into accID, the last field in the name list. Decode must
        // throw EndOfStreamException with a message that names the type and the field.
        Exception ex = Assert.Throws<EndOfStreamException>(() => ComLogin.Decode(data.Take(data.Length - 1).ToArray()));
        Assert.Contains("ComLogin.accID", ex.Message);
    }

    [Fact]
    public void TextForms()
    {
        // The text key is "accid" while the field is accID. The missing pwd comes out as an empty
        // string, and the hex id prints back as sixteen upper-case digits.
        IGCommand com = new ComLogin().FillCommand(new Dictionary<string, string> { { "login", "bob" }, { "accid", "00000000000000ab" } });
        Assert.Equal("{\"login\":\"bob\",\"pwd\":\"\",\"accid\":\"00000000000000AB\"}", com.BuildToString());
        // The name list has a null slot between pwd and accID, and GetFieldValueList keeps that
        // slot null. This lets the value array be fed straight back to FillCommand(string[])
        // position by position.
        Assert.Equal(new[] { "login", "pwd", null, "accID" }, com.GetFieldNameList());
        string[] values = com.GetFieldValueList("1", "0");
        Assert.Equal(new[] { "bob", "", null, "00000000000000AB" }, values);
        Assert.Equal(com.BuildToString(), ((ComLogin)com).FillCommand(values).BuildToString());

        ComSharedSetFile file = new ComSharedSetFile { FileData = new byte[] { 1, 2, 255 } };
        // A null first entry leaves FileName empty, and "7" becomes client id 0000000000000007.
        // "AQL/" is the same text that GetFieldValueList gives below for the bytes 1, 2, 255.
        Assert.Equal("{\"filename\":\"\",\"filedata\":\"AQL/\",\"clientid\":\"0000000000000007\"}",
            ((ComSharedSetFile)file.FillCommand(new[] { null, "AQL/", "7" })).BuildToString());
        // Skip(1) drops the file-name entry. The client id is listed as empty text, while
        // BuildToString prints it as sixteen zeros.
        Assert.Equal(new[] { "AQL/", "" }, file.GetFieldValueList("1", "0").Skip(1));
        // Default commands still print every field, with each UIN as sixteen zero digits.
        Assert.Equal("{\"filename\":\"\",\"filedata\":\"\",\"clientid\":\"0000000000000000\"}", new ComSharedSetFile().BuildToString());
        Assert.Equal("{\"connectionid\":\"0000000000000000\"}", new ComSocketConnect().BuildToString());
    }

    [Fact]
    public void CommandListFindsByNameAndId()
    {
        // Every NameList entry must lead back to itself through the text of its CommandID in
        // IDList. The key is compared with the lower-cased CommandName, so the NameList keys are
        // expected in lower case.
        foreach (KeyValuePair<string, IGCommand> e in ComCommandList.NameList)
            Assert.Equal(e.Key, ComCommandList.IDList[UIN.LoadFromString(e.Value.CommandID.ToString())].CommandName.ToLower());
        // Pins one fixed id text to the ComGetTableRangeByIndex type.
        Assert.IsType<ComGetTableRangeByIndex>(ComCommandList.IDList[UIN.LoadFromString("A77AFD714FF94901")]);
    }
}
