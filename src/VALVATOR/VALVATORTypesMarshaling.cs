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
            // Null or unparsable text gives false; only text parsing as true gives true.
            bool value;
            return bool.TryParse(str ?? string.Empty, out value) && value;
        }

        public static int ToInt(string str)
        {
            int value;
            // On failure TryParse leaves value at zero, so null, empty or overflowing text returns
            // 0.
            int.TryParse(str ?? string.Empty, out value);
            return value;
        }

        public static List<T> ToList<T>(string jsonArray)
        {
            // Unity's JsonUtility cannot parse a top-level array, so it is wrapped as the "list"
            // field, e.g. "[1,2]" becomes {"list":[1,2]}.
            string newJson = string.Format("{{\"list\":{0}}}", jsonArray);
            return JsonUtility.FromJson<JsonWrapper<T>>(newJson).list;
        }

        /// <summary>
        /// Field name must stay "list" to match the wrapper text built in ToList.
        /// </summary>
        [Serializable] 
        private struct JsonWrapper<T>
        {
            public List<T> list;
        }

        public static string ToStringOrNull<T>(this Nullable<T> nullable) where T : struct
        {
            // Yields null rather than an empty string when no value is present.
            return nullable.HasValue ? nullable.ToString() : null;
        }

        public static T GetMarshalingComponent<T>(string gameObjectName) where T : MonoBehaviour
        {
            // Reuses an existing object by name, so repeated calls share one marshaling object.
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

            // Adds the component only once, so handlers are not duplicated on repeated calls.
            T comp = go.GetComponent<T>();
            if (comp == null)
            {
                comp = go.AddComponent<T>();
            }

            return comp;
        }

        /// <summary>
        /// Bit n is set only when pn is true; false and null both leave it clear, e.g. p0 true and
        /// p3 true give 9.
        /// </summary>
        public static ulong ToNullableFlags(bool? p0 = default(bool?), bool? p1 = default(bool?), bool? p2 = default(bool?), 
            bool? p3 = default(bool?), bool? p4 = default(bool?), bool? p5 = default(bool?), bool? p6 = default(bool?), 
            bool? p7 = default(bool?), bool? p8 = default(bool?), bool? p9 = default(bool?), bool? p10 = default(bool?), 
            bool? p11 = default(bool?), bool? p12 = default(bool?), bool? p13 = default(bool?), bool? p14 = default(bool?), 
            bool? p15 = default(bool?))
        {
            // Comparing a bool? with true is already false for null; the HasValue test changes
            // nothing.
            var ip = true;
            var result = (ulong)0;
            result |= (uint)(p0 == ip && (p0.HasValue) ? 1 : 0);
            result |= (uint)(p1 == ip && (p1.HasValue) ? 2 : 0);
            result |= (uint)(p2 == ip && (p2.HasValue) ? 4 : 0);
            result |= (uint)(p3 == ip && (p3.HasValue) ? 8 : 0);
            result |= (uint)(p4 == ip && (p4.HasValue) ? 16 : 0);
            result |= (uint)(p5 == ip && (p5.HasValue) ? 32 : 0);
            result |= (uint)(p6 == ip && (p6.HasValue) ? 64 : 0);
            result |= (uint)(p7 == ip && (p7.HasValue) ? 128 : 0);
            result |= (uint)(p8 == ip && (p8.HasValue) ? 256 : 0);
            result |= (uint)(p9 == ip && (p9.HasValue) ? 512 : 0);
            result |= (uint)(p10 == ip && (p10.HasValue) ? 1024 : 0);
            result |= (uint)(p11 == ip && (p11.HasValue) ? 2048 : 0);
            result |= (uint)(p12 == ip && (p12.HasValue) ? 4096 : 0);
            result |= (uint)(p13 == ip && (p13.HasValue) ? 8192 : 0);
            result |= (uint)(p14 == ip && (p14.HasValue) ? 16384 : 0);
            result |= (uint)(p15 == ip && (p15.HasValue) ? 32768 : 0);
            return result;
        }
    }
}
