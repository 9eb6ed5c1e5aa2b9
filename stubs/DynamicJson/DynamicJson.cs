// Stand-in for the public library DynamicJson (Codeplex.Data.DynamicJson), which no registry here serves.
// Only Parse is given. It hands the parsing on to Newtonsoft.Json and gives the result as a dynamic object:
// members of a JSON object are read by name, numbers come back as double, strings as string, and an array
// converts to object[].
using System;
using System.Dynamic;
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
    public class DynamicJson : DynamicObject
    {
        private readonly JToken token;

        private DynamicJson(JToken token)
        {
            this.token = token;
        }

        public static dynamic Parse(string json)
        {
            return ToValue(JToken.Parse(json));
        }

        private static object ToValue(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                case JTokenType.Array:
                    return new DynamicJson(t);
                case JTokenType.Integer:
                case JTokenType.Float:
                    return t.Value<double>();
                case JTokenType.Boolean:
                    return t.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return t.ToString();
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            JObject obj = token as JObject;
            JToken value;
            if (obj == null || !obj.TryGetValue(binder.Name, out value))
            {
                result = null;
                return false;
            }
            result = ToValue(value);
            return true;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            JArray array = token as JArray;
            if (array == null || !binder.Type.IsAssignableFrom(typeof(object[])))
            {
                result = null;
                return false;
            }
            object[] items = new object[array.Count];
            for (int i = 0; i < array.Count; i++)
            {
                items[i] = ToValue(array[i]);
            }
            result = items;
            return true;
        }
    }
}
