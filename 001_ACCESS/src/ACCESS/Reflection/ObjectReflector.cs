/*
 * Builds and caches, per type, lookup tables of the public methods, fields and settable properties
 * that reflection finds, plus helpers that turn parameter lists into short C#-style text.
 * CreateReflector is the entry point: it reflects a type once and then serves the same instance
 * from a static pool. Overloaded methods share one name entry, and callers pick one by its index
 * within that entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ACCESS.Reflection {
    public class ObjectReflector {
        public const BindingFlags FullBinding = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private Dictionary<string, List<MethodInfo>> reflectedMethods = new Dictionary<string, List<MethodInfo>>();
        private Dictionary<string, FieldInfo> reflectedFields = new Dictionary<string, FieldInfo>();
        private Dictionary<string, PropertyInfo> reflectedProps = new Dictionary<string, PropertyInfo>();

        /// <summary>
        /// Static and shared by every caller; a type is reflected only on its first request.
        /// </summary>
        private static Dictionary<Type, ObjectReflector> reflectorPool = new Dictionary<Type, ObjectReflector>();
        public static ObjectReflector CreateReflector(object obj) {
            if (obj == null) {
                return null;
            }
            // Passing a Type reflects that type itself, so CreateReflector(typeof(Foo)) and
            // CreateReflector(new Foo()) share one reflector.
            Type objType = obj is Type ? (Type)obj : obj.GetType();
            ObjectReflector reflector = null;
            if (!reflectorPool.TryGetValue(objType, out reflector)) {
                reflector = new ObjectReflector();
                reflector.Reflect(objType);
                reflectorPool.Add(objType, reflector);
            }
            return reflector;
        }

        /// <summary>
        /// Plain substring replacement in this order, so "System.Int32" becomes "int" and
        /// "UnityEngine.Vector3" becomes "Vector3". Matches are replaced anywhere in the name, so
        /// "Int32[]" becomes "int[]".
        /// </summary>
        public static string ValidateTypeName(string typeName) {
            typeName = typeName.Replace("Void", "void");
            typeName = typeName.Replace("System.", String.Empty);
            typeName = typeName.Replace("UnityEngine.", String.Empty);
            typeName = typeName.Replace("Int32", "int");
            typeName = typeName.Replace("Single", "float");
            typeName = typeName.Replace("Boolean", "bool");
            return typeName;
        }

        public static string GetArgumentString(ParameterInfo[] parameters) {
            string results = String.Empty;
            for (int p = 0, pLen = parameters.Length; p < pLen; ++p) {
                // For (Int32 count, String name) this yields "int count, String name". No comma
                // follows the last parameter, and an empty array gives an empty string.
                results += ValidateTypeName(parameters[p].ParameterType.Name) + " " + parameters[p].Name + (p < pLen - 1 ? ", " : String.Empty);
            }
            return results;
        }

        public List<MethodInfo> GetAllReflectedMethods() {
            List<MethodInfo> methods = new List<MethodInfo>();
            foreach (List<MethodInfo> list in reflectedMethods.Values) {
                methods.AddRange(list);
            }
            return methods;
        }

        public List<FieldInfo> GetAllReflectedFields() {
            List<FieldInfo> fields = new List<FieldInfo>();
            fields.AddRange(reflectedFields.Values.ToArray());
            return fields;
        }

        public List<PropertyInfo> GetAllReflectedProperties() {
            List<PropertyInfo> props = new List<PropertyInfo>();
            props.AddRange(reflectedProps.Values.ToArray());
            return props;
        }

        /// <summary>
        /// The number indexes the overloads in the order GetMethods returned them. An unknown name
        /// gives null, while an index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        public MethodInfo GetMethodByNameAndNumber(string name, int number) {
            List<MethodInfo> mis;
            if (reflectedMethods.TryGetValue(name, out mis)) {
                return mis[number];
            }
            return null;
        }

        private bool IsAnyParameterRefOrOut(MethodInfo mi) {
            ParameterInfo[] parameters = mi.GetParameters();
            for (int p = 0, pLen = parameters.Length; p < pLen; ++p) {
                // A method with any out, by-reference or object-typed parameter is left out of the
                // method table.
                if (parameters[p].IsOut || parameters[p].ParameterType.IsByRef || parameters[p].ParameterType == typeof(object)) {
                    return true;
                }
            }
            return false;
        }

        private void Reflect(Type objType) {
            // Public members only, both instance and static; FlattenHierarchy adds the public
            // static members of base classes.
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

            reflectedMethods.Clear();
            List<MethodInfo> methods = new List<MethodInfo>();
            methods.AddRange(objType.GetMethods(flags));
            for (int m = 0, mLen = methods.Count; m < mLen; ++m) {
                MethodInfo mi = methods[m];
                // IsSpecialName drops property and event accessors and operator methods, leaving
                // ordinary methods.
                if (!mi.IsSpecialName && !IsAnyParameterRefOrOut(mi)) {
                    List<MethodInfo> mis;
                    if (!reflectedMethods.TryGetValue(mi.Name, out mis)) {
                        reflectedMethods.Add(mi.Name, mis = new List<MethodInfo>());
                    }
                    mis.Add(mi);
                }
            }

            reflectedFields.Clear();
            FieldInfo[] fields = objType.GetFields(flags);
            for (int f = 0, fLen = fields.Length; f < fLen; ++f) {
                FieldInfo fi = fields[f];
                // The first field returned under a name is kept, and any later one with that name
                // is skipped.
                if (!reflectedFields.ContainsKey(fi.Name)) {
                    reflectedFields.Add(fi.Name, fi);
                }
            }

            reflectedProps.Clear();
            PropertyInfo[] props = objType.GetProperties(flags);
            for (int p = 0, pLen = props.Length; p < pLen; ++p) {
                PropertyInfo pi = props[p];
                // GetSetMethod(true) also returns non-public setters, so the IsPublic check is
                // what drops properties whose setter is not public.
                if (!pi.CanWrite ||
                    !pi.GetSetMethod(true).IsPublic) {
                    continue;
                }
                if (!reflectedProps.ContainsKey(pi.Name)) {
                    reflectedProps.Add(pi.Name, pi);
                }
            }
        }
    }
}
