// Stand-in for JSONObject (Defective Studios): a JSON value tree with a parser and a printer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public long i;
    public bool useInt;
    public bool b;

    public static JSONObject nullJO => new JSONObject();

    public static JSONObject obj => new JSONObject { type = Type.OBJECT, list = new List<JSONObject>(), keys = new List<string>() };

    public JSONObject()
    {
    }

    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        str = str.Trim();
        if (strict && str[0] != '[' && str[0] != '{')
        {
            Debug.LogWarning("Improper (strict) JSON formatting.  First character must be [ or {");
            return;
        }
        try
        {
            var parser = new Parser(str);
            parser.ReadInto(this, maxDepth, storeExcessLevels);
            parser.SkipSpace();
            if (parser.pos < str.Length)
            {
                throw new FormatException("unexpected text after the value at " + parser.pos);
            }
        }
        catch (FormatException e)
        {
            Debug.LogWarning("Improper JSON formatting: " + e.Message);
            type = Type.NULL;
            list = null;
            keys = null;
        }
    }

    public int Count => list == null ? -1 : list.Count;

    public JSONObject this[int index] => list != null && index >= 0 && index < list.Count ? list[index] : null;

    public JSONObject this[string index] => GetField(index);

    public JSONObject GetField(string name)
    {
        if (type == Type.OBJECT)
        {
            for (int k = 0; k < keys.Count; k++)
            {
                if (keys[k] == name)
                {
                    return list[k];
                }
            }
        }
        return null;
    }

    public void Add(JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            if (list == null)
            {
                list = new List<JSONObject>();
            }
        }
        list.Add(obj);
    }

    public void AddField(string name, string val) => AddField(name, new JSONObject { type = Type.STRING, str = val });

    public void AddField(string name, float val) => AddField(name, new JSONObject { type = Type.NUMBER, n = val, i = (long)val });

    public void AddField(string name, JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (type != Type.OBJECT)
        {
            if (keys == null)
            {
                keys = new List<string>();
            }
            if (type == Type.ARRAY)
            {
                for (int k = 0; k < list.Count; k++)
                {
                    keys.Add(k.ToString());
                }
            }
            else if (list == null)
            {
                list = new List<JSONObject>();
            }
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    public string Print(bool pretty = false)
    {
        var builder = new StringBuilder();
        Print(builder, 0, pretty);
        return builder.ToString();
    }

    public override string ToString() => Print();

    private void Print(StringBuilder builder, int depth, bool pretty)
    {
        switch (type)
        {
            case Type.BAKED:
                builder.Append(str);
                break;
            case Type.STRING:
                PrintString(builder, str);
                break;
            case Type.NUMBER:
                builder.Append(useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString(CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                builder.Append(b ? "true" : "false");
                break;
            case Type.NULL:
                builder.Append("null");
                break;
            case Type.OBJECT:
            case Type.ARRAY:
                bool isObject = type == Type.OBJECT;
                builder.Append(isObject ? '{' : '[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0)
                    {
                        builder.Append(',');
                    }
                    if (pretty)
                    {
                        builder.Append('\n').Append('\t', depth + 1);
                    }
                    if (isObject)
                    {
                        PrintString(builder, keys[k]);
                        builder.Append(pretty ? " : " : ":");
                    }
                    list[k].Print(builder, depth + 1, pretty);
                }
                if (pretty && list.Count > 0)
                {
                    builder.Append('\n').Append('\t', depth);
                }
                builder.Append(isObject ? '}' : ']');
                break;
        }
    }

    private static void PrintString(StringBuilder builder, string s)
    {
        builder.Append('"');
        foreach (char c in s ?? string.Empty)
        {
            switch (c)
            {
                case '"': builder.Append("\\\""); break;
                case '\\': builder.Append("\\\\"); break;
                case '\n': builder.Append("\\n"); break;
                case '\r': builder.Append("\\r"); break;
                case '\t': builder.Append("\\t"); break;
                case '\b': builder.Append("\\b"); break;
                case '\f': builder.Append("\\f"); break;
                default:
                    if (c < ' ')
                    {
                        builder.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
            }
        }
        builder.Append('"');
    }

    private class Parser
    {
        private readonly string text;
        public int pos;

        public Parser(string text)
        {
            this.text = text;
        }

        public void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }

        private char Peek()
        {
            SkipSpace();
            if (pos >= text.Length)
            {
                throw new FormatException("unexpected end of text");
            }
            return text[pos];
        }

        private void Expect(char c)
        {
            if (Peek() != c)
            {
                throw new FormatException("'" + c + "' expected at " + pos);
            }
            pos++;
        }

        public void ReadInto(JSONObject target, int maxDepth, bool storeExcessLevels)
        {
            char c = Peek();
            if (maxDepth == 0 && (c == '{' || c == '['))
            {
                int start = pos;
                ReadInto(new JSONObject(), -1, false);
                if (storeExcessLevels)
                {
                    target.type = Type.BAKED;
                    target.str = text.Substring(start, pos - start);
                }
                return;
            }
            if (c == '{' || c == '[')
            {
                bool isObject = c == '{';
                char close = isObject ? '}' : ']';
                pos++;
                target.type = isObject ? Type.OBJECT : Type.ARRAY;
                target.list = new List<JSONObject>();
                if (isObject)
                {
                    target.keys = new List<string>();
                }
                if (Peek() == close)
                {
                    pos++;
                    return;
                }
                while (true)
                {
                    if (isObject)
                    {
                        if (Peek() != '"')
                        {
                            throw new FormatException("key expected at " + pos);
                        }
                        target.keys.Add(ReadString());
                        Expect(':');
                    }
                    var child = new JSONObject();
                    ReadInto(child, maxDepth - 1, storeExcessLevels);
                    target.list.Add(child);
                    char next = Peek();
                    pos++;
                    if (next == close)
                    {
                        return;
                    }
                    if (next != ',')
                    {
                        throw new FormatException("',' or '" + close + "' expected at " + (pos - 1));
                    }
                }
            }
            if (c == '"')
            {
                target.type = Type.STRING;
                target.str = ReadString();
                return;
            }
            int begin = pos;
            while (pos < text.Length && ",]}".IndexOf(text[pos]) < 0 && !char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
            string word = text.Substring(begin, pos - begin);
            if (word == "true" || word == "false")
            {
                target.type = Type.BOOL;
                target.b = word == "true";
            }
            else if (word == "null")
            {
                target.type = Type.NULL;
            }
            else if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                target.type = Type.NUMBER;
                target.n = (float)number;
                target.useInt = word.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out target.i);
                if (!target.useInt)
                {
                    target.i = (long)number;
                }
            }
            else
            {
                throw new FormatException("unknown value '" + word + "' at " + begin);
            }
        }

        private string ReadString()
        {
            var builder = new StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= text.Length)
                {
                    throw new FormatException("unterminated string");
                }
                char c = text[pos++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                if (pos >= text.Length)
                {
                    throw new FormatException("unterminated string");
                }
                char e = text[pos++];
                switch (e)
                {
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
                        {
                            throw new FormatException("bad \\u escape at " + pos);
                        }
                        builder.Append((char)code);
                        pos += 4;
                        break;
                    default: builder.Append(e); break;
                }
            }
        }
    }
}
