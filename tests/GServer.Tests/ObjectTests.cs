/*
 * Checks that every class implementing IGSerialize reads back from its own bytes both through
 * GObjectManager.Deserialize and through the class's static Deserialize. It also checks that an
 * object already registered under a key is refilled in place rather than replaced. Sample values
 * and field-by-field comparisons come from Samples.
 */
using System;
using System.Collections.Generic;
using GServer;
using Xunit;

// L2: tables and objects through GObjectManager.
public class ObjectTests
{
    public static IEnumerable<object[]> Classes = Samples.Types(t => t.IsClass && typeof(IGSerialize).IsAssignableFrom(t));

    [Theory]
    [MemberData(nameof(Classes))]
    public void ClassRoundTrips(string name)
    {
        Type t = Samples.Named(name);
        object o = Samples.Value(t);
        // Serialize is found by reflection as a public parameterless instance method on the
        // concrete class.
        byte[] data = (byte[])t.GetMethod("Serialize", Type.EmptyTypes).Invoke(o, null);
        Samples.Same(o, GObjectManager.Deserialize(data), name);
        // The class's own reader takes the same bytes, and an unregistered object keeps its key.
        IGSerialize back = (IGSerialize)t.GetMethod("Deserialize", new[] { typeof(byte[]) }).Invoke(null, new object[] { data });
        Samples.Same(o, back, name);
        Assert.Equal(((IGSerialize)o).ObjectKeyID, back.ObjectKeyID);
    }

    [Fact]
    public void RegisteredObjectIsRefilledInPlace()
    {
        StringList live = new StringList { Items = { "old", "older" } };
        // Registering live under its key means bytes that carry that key are read into this very
        // instance.
        GObjectManager.SetObject(live.ObjectKeyID, live);
        try
        {
            StringList sent = new StringList { ObjectKeyID = live.ObjectKeyID, Items = { "new" } };
            Assert.Same(live, GObjectManager.Deserialize(sent.Serialize()));
            // The refill replaces the list's contents, so both old entries are gone.
            Assert.Equal(new[] { "new" }, live.Items);
            Assert.Null(GObjectManager.Deserialize(new byte[8]));
        }
        finally
        {
            // Unregisters in finally so the shared manager does not keep live for other tests.
            GObjectManager.DelObject(live.ObjectKeyID);
        }
    }
}
