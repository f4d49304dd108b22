/*
 * Static helpers that convert strings and JSON into C# values and pack up to sixteen optional
 * booleans into bit flags. They also find or create a hidden GameObject that persists across scene
 * loads to host a marshaling component. The string parsers return false or zero instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VALVATOR
{
    public static class VALVATORTypesMarshaling
    {
        public const string EMPTY_JSON_ARRAY = "[]";
        public const string EMPTY_JSON_OBJECT = "{}";

        public static bool ToBoolean(string str)
        {
            bool value;
            // Null is replaced with empty text, which TryParse rejects. Null, "yes" or malformed
            // text therefore give false, while "true" and "True" give true.
            return bool.TryParse(str ?? string.Empty, out value) && value;
        }

        public static int ToInt(string str)
        {
            int value;
            // When parsing fails, TryParse leaves value at 0. So "abc", null and an overflowing
            // "99999999999" all return 0.
            int.TryParse(str ?? string.Empty, out value);
            return value;
        }

        public static List<T> ToList<T>(string jsonArray)
        {
            // JsonUtility cannot parse a top-level array, so the array is wrapped in an object
            // first. For example, "[1,2]" becomes {"list":[1,2]}. The doubled braces are format
            // escapes.
            string newJson = string.Format("{{\"list\":{0}}}", jsonArray);
            return JsonUtility.FromJson<JsonWrapper<T>>(newJson).list;
        }

        [Serializable] 
        private struct JsonWrapper<T>
        {
            public List<T> list;
        }

        public static string ToStringOrNull<T>(this Nullable<T> nullable) where T : struct
        {
            // Returns null for an empty nullable, otherwise the value's ToString text; for
            // example, 5 gives "5".
            return nullable.HasValue ? nullable.ToString() : null;
        }

        public static T GetMarshalingComponent<T>(string gameObjectName) where T : MonoBehaviour
        {
            // An object with this name is reused if found, so repeated calls with the same name
            // share one GameObject.
            GameObject go = GameObject.Find(gameObjectName);
            if (go == null)
            {
                // create empty useless game object for our marshaling
                go = new GameObject(gameObjectName);
                // invisible for the API users
                go.hideFlags = HideFlags.HideInHierarchy;
                // able to call native methods even if current scene changes
                UnityEngine.Object.DontDestroyOnLoad(go);
            }

            // A component is added only when none of type T exists, so repeated calls return the
            // same instance.
            T comp = go.GetComponent<T>();
            if (comp == null)
            {
                comp = go.AddComponent<T>();
            }

            return comp;
        }

        public static ulong ToNullableFlags(bool? p0 = default(bool?), bool? p1 = default(bool?), bool? p2 = default(bool?), 
            bool? p3 = default(bool?), bool? p4 = default(bool?), bool? p5 = default(bool?), bool? p6 = default(bool?), 
            bool? p7 = default(bool?), bool? p8 = default(bool?), bool? p9 = default(bool?), bool? p10 = default(bool?), 
            bool? p11 = default(bool?), bool? p12 = default(bool?), bool? p13 = default(bool?), bool? p14 = default(bool?), 
            bool? p15 = default(bool?))
        {
            // Argument pN sets bit N (value 2^N) only when it equals true; false and null both
            // leave the bit clear. For example, p0=true, p3=true and p5=null give 1|8 = 9. Only
            // the low 16 bits can ever be set.
            ulong result = 0;
            result |= (uint)(p0 == true ? 1 : 0);
            result |= (uint)(p1 == true ? 2 : 0);
            result |= (uint)(p2 == true ? 4 : 0);
            result |= (uint)(p3 == true ? 8 : 0);
            result |= (uint)(p4 == true ? 16 : 0);
            result |= (uint)(p5 == true ? 32 : 0);
            result |= (uint)(p6 == true ? 64 : 0);
            result |= (uint)(p7 == true ? 128 : 0);
            result |= (uint)(p8 == true ? 256 : 0);
            result |= (uint)(p9 == true ? 512 : 0);
            result |= (uint)(p10 == true ? 1024 : 0);
            result |= (uint)(p11 == true ? 2048 : 0);
            result |= (uint)(p12 == true ? 4096 : 0);
            result |= (uint)(p13 == true ? 8192 : 0);
            result |= (uint)(p14 == true ? 16384 : 0);
            result |= (uint)(p15 == true ? 32768 : 0);
            return result;
        }
    }
}
