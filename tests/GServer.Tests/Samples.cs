/*
 * Builds test data for the GServer round-trip tests by reflection and compares the results. Value
 * returns a value for a type, recursing into public instance fields and generic list elements. A
 * static counter makes each call's numbers and strings differ, so two swapped fields show up as a
 * mismatch in Same. Same walks two objects the same way, asserts equality at the leaves and names
 * the field path of the first mismatch. Types and Named list and resolve the types of the assembly
 * that holds IGCommand by their simple names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using GServer;
using Xunit;

// Test data: fills any command or table with distinct values by reflection, and compares two
// objects field by field.
static class Samples
{
    /// <summary>
    /// Shared by all calls and never reset, so a value depends on call order, not on which field
    /// asks for it.
    /// </summary>
    static int n;

    public static object Value(Type t)
    {
        n++;
        // Mixes a double quote, a non-ASCII letter and two control characters with the counter;
        // for n = 4 the string ends in "4".
        if (t == typeof(string)) return "s\"\u00e9\u0003\u001b" + n;
        // Alternates the sign: n = 3 gives 3000 and n = 4 gives -4000.
        if (t == typeof(int)) return n % 2 == 0 ? -1000 * n : 1000 * n;
        // The fractions .5 and .25 are exact in binary, so decoded values compare equal with
        // Equals.
        if (t == typeof(float)) return n + 0.5f;
        if (t == typeof(double)) return n + 0.25;
        if (t == typeof(bool)) return true;
        if (t == typeof(UIN)) return UIN.NewUin;
        if (t == typeof(byte[])) return Encoding.UTF8.GetBytes("data\u0002" + n);
        if (t.IsEnum)
        {
            Array values = Enum.GetValues(t);
            // Enum.GetValues sorts by underlying value, so this is the member with the largest
            // value.
            return values.GetValue(values.Length - 1);
        }
        object o = Activator.CreateInstance(t);
        // Activator needs a parameterless constructor. A list is filled by the type of its first
        // generic argument, so only generic lists work here.
        if (o is IList list)
        {
            // One filled entry and one null slot.
            list.Add(Value(t.GetGenericArguments()[0]));
            list.Add(null);
            return list;
        }
        // Any other type gets each public instance field filled recursively; properties and
        // non-public fields keep their defaults.
        foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            f.SetValue(o, Value(f.FieldType));
        return o;
    }

    public static void Same(object a, object b, string path)
    {
        // Leaves are compared with object.Equals. A null on either side also ends here, so a null
        // list slot must read back as null.
        if (a == null || b == null || a is string || a is UIN || a.GetType().IsPrimitive || a.GetType().IsEnum)
        {
            Assert.True(Equals(a, b), path + ": " + a + " != " + b);
            return;
        }
        if (a is IList la)
        {
            IList lb = (IList)b;
            // Counts are checked first so the element loop cannot index past the end of lb.
            Assert.True(la.Count == lb.Count, path + " count");
            for (int i = 0; i < la.Count; i++) Same(la[i], lb[i], path + "[" + i + "]");
            return;
        }
        // Compares the public instance fields declared on a's type, reading the same fields from
        // b.
        foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            Same(f.GetValue(a), f.GetValue(b), path + "." + f.Name);
    }

    public static IEnumerable<object[]> Types(Func<Type, bool> which)
    {
        foreach (Type t in typeof(IGCommand).Assembly.GetTypes())
            if (which(t)) yield return new object[] { t.Name };
    }

    public static Type Named(string name)
    {
        // Only types in the GServer namespace resolve; any other name gives null.
        return typeof(IGCommand).Assembly.GetType("GServer." + name);
    }
}
