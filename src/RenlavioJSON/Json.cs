/*
 * Converts objects to and from JSON text with System.Text.Json, using one options object built
 * once. A resolver modifier decides which members take part: get-only properties and any member
 * typed to hold Unity objects are dropped, and private [SerializeField] fields are added. Members
 * typed object go through a converter that hands parsed JSON to MiniJSON and writes values by
 * their runtime type. Every enum goes through a converter that writes numbers.
 */
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace RenlavioJSON
{
    /// <summary>
    /// Typed JSON: public fields and read/write properties map to keys of the same name. A member
    /// typed object reads back as Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double,
    /// string, bool or null, as MiniJSON gives them.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Built once and shared by every call; System.Text.Json locks options after first use, so
        /// any new setting belongs in CreateOptions.
        /// </summary>
        private static readonly JsonSerializerOptions options = CreateOptions();

        private static JsonSerializerOptions CreateOptions()
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(SkipReadOnlyProperties);

            JsonSerializerOptions o = new JsonSerializerOptions();
            o.IncludeFields = true;
            o.AllowTrailingCommas = true;
            o.ReadCommentHandling = JsonCommentHandling.Skip;
            // Quoted numbers are accepted, so "12" reads into an int member as 12, and "NaN" or
            // "Infinity" read into float and double members.
            o.NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals;
            o.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            o.TypeInfoResolver = resolver;
            o.Converters.Add(new PlainObjectConverter());
            o.Converters.Add(new EnumConverterFactory());
            return o;
        }

        // Computed getters (Vector2.normalized and the like) and links to scene objects
        // (Block, Tile...) are neither saved nor read.
        private static void SkipReadOnlyProperties(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            // Walks backwards so RemoveAt does not shift the next entry past the check. The setter
            // test applies only to members backed by PropertyInfo, so fields without a setter are
            // not removed by it.
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                JsonPropertyInfo p = info.Properties[i];
                if ((p.Set == null && p.AttributeProvider is System.Reflection.PropertyInfo) || HoldsSceneObject(p.PropertyType))
                {
                    info.Properties.RemoveAt(i);
                }
            }
            // Private fields marked [SerializeField] are kept too, as Unity's serializer keeps them
            // (MessageData holds its type only there).
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                // DeclaredOnly together with the BaseType loop visits each class of the hierarchy
                // once, so a private field of a base class is found at its own level. The key is
                // the field's own name, and the value is read and written by reflection.
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(UnityEngine.SerializeField), false) && !HoldsSceneObject(f.FieldType))
                    {
                        System.Reflection.FieldInfo field = f;
                        JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = o => field.GetValue(o);
                        p.Set = (o, v) => field.SetValue(o, v);
                        info.Properties.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Looks through array elements and generic arguments at any depth: List&lt;Block&gt; and
        /// Dictionary&lt;string, Tile[]&gt; give true, List&lt;int&gt; gives false.
        /// </summary>
        private static bool HoldsSceneObject(Type type)
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return HoldsSceneObject(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (HoldsSceneObject(arg))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static string Serialize(object obj)
        {
            if (obj == null)
            {
                return "null";
            }
            // The runtime type is used, so an object passed through a base-typed reference still
            // writes all its own members.
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        /// <summary>
        /// json is JSON text, or a value already parsed (MiniJSON objects, lists and numbers).
        /// </summary>
        public static T Deserialize<T>(object json)
        {
            // Any string is taken as JSON text, so a plain string value must be passed quoted.
            // Other values make a round trip through text with the same options.
            if (json == null)
            {
                return default(T);
            }
            string text = json as string;
            if (text == null)
            {
                text = JsonSerializer.Serialize(json, json.GetType(), options);
            }
            return JsonSerializer.Deserialize<T>(text, options);
        }

        private class PlainObjectConverter : JsonConverter<object>
        {
            public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions o)
            {
                // Used for every member declared object: the whole value is parsed, then
                // MiniJSON's ToObject builds the result.
                using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
                {
                    return Facebook.MiniJSON.Json.ToObject(doc.RootElement);
                }
            }

            public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions o)
            {
                // A bare object instance is written as {}, since serializing it by its own type
                // would pick this converter again without end.
                if (value == null || value.GetType() == typeof(object))
                {
                    writer.WriteStartObject();
                    writer.WriteEndObject();
                    return;
                }
                JsonSerializer.Serialize(writer, value, value.GetType(), o);
            }
        }

        // Enums are written as numbers and read from numbers or names.
        private class EnumConverterFactory : JsonConverterFactory
        {
            public override bool CanConvert(Type typeToConvert)
            {
                return typeToConvert.IsEnum;
            }

            public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions o)
            {
                // One converter per enum type, made by reflection because EnumConverter is generic
                // over the enum.
                return (JsonConverter)Activator.CreateInstance(typeof(EnumConverter<>).MakeGenericType(typeToConvert));
            }
        }

        private class EnumConverter<E> : JsonConverter<E> where E : struct, Enum
        {
            public override E Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions o)
            {
                if (reader.TokenType == JsonTokenType.String)
                {
                    string s = reader.GetString();
                    E named;
                    // Names match ignoring case. Enum.TryParse also takes digit text, so "3" gives
                    // the member with value 3.
                    if (Enum.TryParse<E>(s, true, out named))
                    {
                        return named;
                    }
                    throw new JsonException("Unknown " + typeof(E).Name + " value: " + s);
                }
                // No defined-value check: 99 gives (E)99 even when no member has that value. A
                // fractional number makes GetInt64 throw.
                return (E)Enum.ToObject(typeof(E), reader.GetInt64());
            }

            public override void Write(Utf8JsonWriter writer, E value, JsonSerializerOptions o)
            {
                // The underlying number is written, so renaming a member keeps saved data
                // readable, while renumbering it does not.
                writer.WriteNumberValue(Convert.ToInt64(value));
            }

            public override E ReadAsPropertyName(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions o)
            {
                // Dictionary keys go out as digit strings, which TryParse accepts, so a key of
                // value 3 is written "3" and read back as the same member. Names also work.
                string s = reader.GetString();
                E named;
                if (Enum.TryParse<E>(s, true, out named))
                {
                    return named;
                }
                throw new JsonException("Unknown " + typeof(E).Name + " key: " + s);
            }

            public override void WriteAsPropertyName(Utf8JsonWriter writer, E value, JsonSerializerOptions o)
            {
                writer.WritePropertyName(Convert.ToInt64(value).ToString());
            }
        }
    }
}
